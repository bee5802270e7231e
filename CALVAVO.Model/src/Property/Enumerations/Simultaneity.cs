using System.Collections.Generic;
using CALVAVO.Model.Common;

namespace CALVAVO.Model.Property.Enumerations
{
    public class Simultaneity : ChoiceList<SimultaneityType>
    {
        /// <summary>
        /// One list object shared by every instance; choices keep their Add order.
        /// </summary>
        public static List<SimultaneityType> _SimultaneityChoices;

        static Simultaneity()
        {
            _SimultaneityChoices = new List<SimultaneityType>();
            _SimultaneityChoices.Add(SimultaneityType.SIMULTANEOUS);
            _SimultaneityChoices.Add(SimultaneityType.CONCURRENT);
        }

        /// <summary>
        /// New instances start at SIMULTANEOUS.
        /// </summary>
        public Simultaneity()
            : base(PropertyType.ENUMERATION_SIMULTANEITY, _SimultaneityChoices, SimultaneityType.SIMULTANEOUS)
        {

        }

        override public CALVAVO.Model.Property.Base CreateCopy()
        {
            return new Simultaneity { _Value = _Value };
        }


    }
}
