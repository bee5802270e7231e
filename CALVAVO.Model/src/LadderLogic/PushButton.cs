using CALVAVO.Model.Element;
using CALVAVO.Model.FunctionBlock;

namespace CALVAVO.Model.LadderLogic
{
    public class PushButton:Element
    {
        /// <param name="element">Base XS model element, usually either an input or a start button function block</param>
        public PushButton(Base element) : base(element)
        {
            // The diagram label is the wrapped element's full name, so renaming the element
            // changes what the diagram shows.
            _TextID = element.FullName;
        }
    }
}
