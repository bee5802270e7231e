/*
 * Event data holding channel infos together with the channel number received.
 */
using System;
using System.Collections.Generic;
using CALVAVO.Device;

namespace CALVAVO.Model.Services
{
    public class StateChangedIsdChannels4EventArgs: EventArgs
    {
        #region public members

        public readonly int ChannelReceived;
        public readonly List<IsdChannelInfo> ChannelInfos = new List<IsdChannelInfo>();

        #endregion


        #region public methods
        public StateChangedIsdChannels4EventArgs(IsdChannelInfo[] infos, int channelReceived)
        {
            // Copies the array's elements into a new list while sharing the IsdChannelInfo objects
            // themselves; a null array throws ArgumentNullException.
            ChannelInfos.AddRange(infos);
            ChannelReceived = channelReceived;

        }
        #endregion

    }
}
