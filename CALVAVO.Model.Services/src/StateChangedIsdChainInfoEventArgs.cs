/*
 * Event data carrying one chain info object.
 */
using System;
using CALVAVO.Device;

namespace CALVAVO.Model.Services
{
    public class StateChangedIsdChainInfoEventArgs : EventArgs
    {
        #region public members

        public readonly IsdChainInfo ChainInfo = new IsdChainInfo();

        #endregion


        #region public methods

        public StateChangedIsdChainInfoEventArgs(IsdChainInfo info)
        {
            // Replaces the instance created by the field initializer, so ChainInfo holds exactly
            // the caller's object, null included.
            ChainInfo = info;
        }

        #endregion

    }

}
