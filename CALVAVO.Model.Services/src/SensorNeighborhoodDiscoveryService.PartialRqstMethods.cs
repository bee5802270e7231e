/*
 * Builds and broadcasts a request asking one sensor, picked by MAC address, to flash its LED. It
 * reuses the 24-byte header framing and the per-interface transmit sockets of the periodic
 * discovery broadcast. It also keeps a list of registered series IDs and a helper that turns text
 * into hex digits.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using CALVAVO.Model.ScopeServer;

namespace CALVAVO.Model.Services
{

    public partial class SensorNeighborhoodDiscoveryService
    {
        // begin Partial RQST Methods
        List<String> _bannerSeriesIDList = new List<String>();

        /// <summary>
        /// Appends without a duplicate check, so registering the same ID twice keeps two entries.
        /// </summary>
        public void RegisterSensorSeriesID(String seriesID)
        {
            _bannerSeriesIDList.Add(seriesID);
        }

        /// <summary>
        /// Each UTF-16 code unit becomes four uppercase hex digits, e.g. "AB" gives "00410042"; an
        /// empty source gives an empty string.
        /// </summary>
        private string EncodeToASCII(string source)
        {
            string encodedResult = "";
            foreach (char c in source)
            {
                ushort ch = (ushort)c;
                encodedResult += ch.ToString("X4");
            }
            return encodedResult;
        }

        List<String> _oldIVuDeviceList = new List<String>();

        /// <summary>
        /// The ID is incremented before the body is built, so the ctag in the body equals the ID in
        /// the header. The header type is RQST and the flash command travels only in the body; with
        /// no transmit sockets nothing is sent, though the ID has already advanced.
        /// </summary>
        public void SendFlashLed(String MACAddress)
        {
            _PacketUniqueID++;

            ushort write = 0x0001;
            ushort read = 0x0000;

            string body = GetFlashLedPacketBody(MACAddress);                    // packet body
            int packetLength = _NumDiscoverySendByte + body.Length;             // get packet size  
            byte[] packetBytes = new byte[packetLength];                        // Allocate Memory
            BinaryWriter packetWriter = new BinaryWriter(new MemoryStream(packetBytes, 0, packetLength));  // Output mem stream

            if (_TransmitSockets.Count <= 0)
            {
                return;
            }

            Byte[] txPacketBodyBytes = Encoding.GetEncoding(@"UTF-8").GetBytes(body);     // Packet Body

            packetWriter.Write(_ProtocolIdBytes);           // 0x00
            packetWriter.Write((UInt32)DiscoveryMsgType.DMT_RQST);// 0x04
            packetWriter.Write(write);                      // 0x08
            packetWriter.Write(read);                       // 0x0A
            packetWriter.Write(_PacketUniqueID);            // 0x0C

            packetWriter.Write(txPacketBodyBytes);          // 0x10

            // Every socket sends the same bytes; a failed send is ignored and the loop goes on to
            // the next socket.
            foreach (Socket socket in _TransmitSockets.ToArray())
            {
                try
                {
                    Log.DebugFormat("LedFlash.{0}", socket.LocalEndPoint);
                    _ChannelStatus?.SetTXStarted(packetBytes.Length, 0);
                    Scope.SensorNeighborhoodService.TX_UDP_Packet_Discovery.State = true;
                    int tramittedBytes = socket.SendTo(packetBytes, packetBytes.Length, SocketFlags.None, _BroadcastEndPointSend);
                    Scope.SensorNeighborhoodService.TX_UDP_Packet_Discovery.State = false;
                    _ChannelStatus?.SetTXCompleted();
                }
                catch (Exception )
                {
                }
            }         
        }
        // end Partial RQST methods
    }
}
