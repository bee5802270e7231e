/*
 * Defines ladder output elements whose displayed text is a name plus an optional suffix in
 * parentheses. The safety output contact classes take the name from the output's FullName, while
 * CoilRelay uses the text as given and never adds a suffix.
 */
using CALVAVO.Model.Element;

namespace CALVAVO.Model.LadderLogic
{
    public abstract class OutputElement : Element
    {
        /// <param name="textID">The text displayed in the ladder logic diagram</param>
        /// <param name="parent">the corresponding base element to which the output element applies</param>
        public OutputElement(string textID, Base parent, string suffix=null)
            : base(parent)
        {
            // For example, textID "K1" with suffix "A" gives "K1(A)"; a null or empty suffix
            // leaves "K1" unchanged.
            _TextID = textID + (string.IsNullOrEmpty(suffix) ? string.Empty : "(" + suffix + ")");
        }
    }
    public class CoilRelay : OutputElement
    {
        public CoilRelay(string textID, Base element) : base(textID, element, null)
        {
        }
    }
    public class SafetyOutputContact : OutputElement
    {
        /// <summary>
        /// FullName is read from safetyOutput before the base constructor runs, so a null
        /// safetyOutput throws NullReferenceException here.
        /// </summary>
        public SafetyOutputContact(SafetyOutput safetyOutput, string suffix = null)
            : base(safetyOutput.FullName, safetyOutput, suffix)
        {
        }
    }
    public class SafetyOutputAContact : OutputElement
    {
        public SafetyOutputAContact(SafetyOutput safetyOutput, string suffix = null)
            : base(safetyOutput.FullName, safetyOutput, suffix)
        {
        }
    }
    public class SafetyOutputBContact : OutputElement
    {
        public SafetyOutputBContact(SafetyOutput safetyOutput, string suffix = null)
            : base(safetyOutput.FullName, safetyOutput, suffix)
        {
        }
    }
}
