/*
 * Choice-list property ENUMERATION_POWER_UP_MODE over automatic, manual and normal power-up. It
 * defaults to POWER_UP_NORMAL, the last of the three listed.
 */
using System.Collections.Generic;
using CALVAVO.Model.Common;

namespace CALVAVO.Model.Property.Enumerations
{
    public class PowerUpMode : ChoiceList<PowerUpType>
    {
        static public List<PowerUpType>_PowerUpChoices;

        static PowerUpMode()
        {
            _PowerUpChoices = new List<PowerUpType>();
            _PowerUpChoices.Add(PowerUpType.POWER_UP_AUTOMATIC);
            _PowerUpChoices.Add(PowerUpType.POWER_UP_MANUAL);
            _PowerUpChoices.Add(PowerUpType.POWER_UP_NORMAL);

        }

        public PowerUpMode()
            : base(PropertyType.ENUMERATION_POWER_UP_MODE, _PowerUpChoices, PowerUpType.POWER_UP_NORMAL)
        {

        }

        override public CALVAVO.Model.Property.Base CreateCopy()
        {
            // Reads this instance's _Value and stores it in the new object's field, so the copy
            // keeps the mode.
            return new PowerUpMode { _Value = _Value };
        }


    }
}
