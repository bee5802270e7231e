/*
 * Choice-list property ENUMERATION_OUTPUT_CONTROL with PRIMARY and SECONDARY options and PRIMARY
 * as the default. The static constructor builds the shared option list once.
 */
using System.Collections.Generic;
using CALVAVO.Model.Common;

namespace CALVAVO.Model.Property.Enumerations
{
    public class OutputControl : ChoiceList<OutputControlType>
    {
        public static List<OutputControlType>_OutputControlChoices;

        static OutputControl()
        {
            _OutputControlChoices = new List<OutputControlType>();
            _OutputControlChoices.Add(OutputControlType.PRIMARY);
            _OutputControlChoices.Add(OutputControlType.SECONDARY);

        }

        public OutputControl()
            : base(PropertyType.ENUMERATION_OUTPUT_CONTROL, _OutputControlChoices, OutputControlType.PRIMARY)
        {

        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            // The right-hand _Value is this instance's field, so the copy keeps the current
            // choice.
            return new OutputControl { _Value = _Value };
        }

    }
}
