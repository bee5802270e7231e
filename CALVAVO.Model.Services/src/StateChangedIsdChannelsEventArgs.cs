/*
 * Event data holding channel information copied from an array into its own list at construction.
 * The list is new, but the element objects are shared with the caller.
 */
using System;
using System.Collections.Generic;
using CALVAVO.Device;

namespace CALVAVO.Model.Services
{

    public class StateChangedIsdChannelsEventArgs : EventArgs
    {
        #region public members

        public readonly List<IsdChannelInfo> ChannelInfos = new List<IsdChannelInfo>();

        #endregion


        #region public methods
        public StateChangedIsdChannelsEventArgs(IsdChannelInfo[] infos)
        {
            ChannelInfos.AddRange(infos);
        
        }
        #endregion
    
    }

}
