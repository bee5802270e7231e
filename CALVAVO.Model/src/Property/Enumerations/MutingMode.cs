/*
 * Choice-list property ENUMERATION_MUTING_MODE over five MutingModeType options kept in one static
 * list. New instances start at ONE_PAIR, not at the first entry, EXIT.
 */
using System.Collections.Generic;
using CALVAVO.Model.Common;

namespace CALVAVO.Model.Property.Enumerations
{
    public class MutingMode : ChoiceList<MutingModeType>
    {
        static public List<MutingModeType> _MutingChoices;

        static MutingMode()
        {
            _MutingChoices = new List<MutingModeType>();
            _MutingChoices.Add(MutingModeType.EXIT);
            _MutingChoices.Add(MutingModeType.ONE_PAIR);
            _MutingChoices.Add(MutingModeType.TWO_PAIR);
            _MutingChoices.Add(MutingModeType.TWO_PAIR_DIRECTIONAL);
            _MutingChoices.Add(MutingModeType.ONE_PAIR_ROBOTICS);
        }

        public MutingMode()
            : base(PropertyType.ENUMERATION_MUTING_MODE, _MutingChoices, MutingModeType.ONE_PAIR)
        {
        }

        override public CALVAVO.Model.Property.Base CreateCopy()
        {
            // The initializer reads _Value from this instance and writes it into the new one,
            // keeping the selected mode.
            return new MutingMode { _Value = _Value };
        }
    }

}
