/*
 * Event data carrying device info. The constructor overwrites the initializer's instance, so
 * DeviceInfo is exactly the object passed, null included.
 */
using System;
using CALVAVO.Device;

namespace CALVAVO.Model.Services
{
    public class StateChangedIsdDeviceEventArgs : EventArgs
    {
        #region public members

        public readonly IsdDeviceInfo DeviceInfo = new IsdDeviceInfo();

        #endregion


        #region public methods

        public StateChangedIsdDeviceEventArgs(IsdDeviceInfo info)
        {
            DeviceInfo = info;
        }

        #endregion

    }

}
