/*
 * Event data carrying one configuration CRC value, fixed at construction because the field is
 * readonly.
 */
using System;

namespace CALVAVO.Model.Services
{
    public class StateChangedConfigurationCRCEventArgs : EventArgs
    {
        #region public members

        public readonly uint ConfigurationCRC;

        #endregion


        #region public methods

        public StateChangedConfigurationCRCEventArgs(uint configurationCRC)
        {
            ConfigurationCRC = configurationCRC;
        }

        #endregion
    }
}
