using System;
using System.Linq;

namespace CALVAVO.Model.Property.Enumerations
{
    /// <summary>
    /// Whether an input is a regular input or a reset input. New instances start at REGULAR.
    /// </summary>
    public class InputClass : ChoiceList<InputClassType>
    {
        public InputClass()
            : base(PropertyType.ENUMERATION_INPUT_CLASS, Enum.GetValues(typeof(InputClassType)).OfType<InputClassType>(), InputClassType.REGULAR)
        {
        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new InputClass { _Value = _Value };
        }
    }
}
