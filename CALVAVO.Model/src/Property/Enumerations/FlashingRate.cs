/*
 * Choice-list property ENUMERATION_FLASHING_RATE with the options NONE, NORMAL and FAST,
 * defaulting to NONE. The static constructor fills the shared list before any instance is created.
 */
using System.Collections.Generic;
using CALVAVO.Model.Common;

namespace CALVAVO.Model.Property.Enumerations
{
    public class FlashingRate : ChoiceList<FlashingRateType>
    {
        public static List<FlashingRateType> _FlashingRateChoices;

        static FlashingRate()
        {
            _FlashingRateChoices = new List<FlashingRateType>();
            _FlashingRateChoices.Add(FlashingRateType.NONE);
            _FlashingRateChoices.Add(FlashingRateType.NORMAL);
            _FlashingRateChoices.Add(FlashingRateType.FAST);
        }

        public FlashingRate()
            : base(PropertyType.ENUMERATION_FLASHING_RATE, _FlashingRateChoices, FlashingRateType.NONE)
        {
        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            // Copies the current choice; the right-hand _Value is read from this instance.
            return new FlashingRate { _Value = _Value };
        }
    }
}
