// Stand-in for the safety controller device: its answer to the UDP discovery request (see
// Controller.cs). A request is the 12-byte protocol ID, "RQST", write and read words, a packet ID
// and a body of ",key=value" fields; the reply is the protocol ID, "RPLY", version, body length,
// the packet ID (most significant byte first) and a body describing this device.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ControllerStandIn
{
    public partial class Controller
    {
        static readonly byte[] DISCOVERY_PROTOCOL_ID = Encoding.ASCII.GetBytes("XS26SC10+\0\0\0");

        void StartDiscovery()
        {
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.EnableBroadcast = true;
            socket.Bind(new IPEndPoint(BindAddress, DiscoveryPort));
            DiscoveryPort = ((IPEndPoint)socket.LocalEndPoint).Port;
            OnStop(socket.Close);
            Background(() =>
            {
                var buffer = new byte[2048];
                while (_Running)
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int n;
                    try
                    {
                        n = socket.ReceiveFrom(buffer, ref from);
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    byte[] reply = Discover(buffer, n, from.ToString());
                    if (reply != null)
                    {
                        try { socket.SendTo(reply, DiscoveryReplyTo); } catch (SocketException e) { Say("discovery reply: " + e.Message); }
                    }
                }
            });
        }

        static string Field(string body, string key)
        {
            int at = body.IndexOf("," + key + "=", StringComparison.OrdinalIgnoreCase);
            if (at < 0)
                return "";
            string rest = body.Substring(at + key.Length + 2);
            int end = rest.IndexOf(',');
            return end < 0 ? rest : rest.Substring(0, end);
        }

        /// <summary>
        /// The reply datagram to a discovery request, or null (not a request, or a LED flash).
        /// </summary>
        public byte[] Discover(byte[] packet, int length, string peer = "")
        {
            if (length < 24 || !packet.Take(12).SequenceEqual(DISCOVERY_PROTOCOL_ID) || Encoding.ASCII.GetString(packet, 12, 4) != "RQST")
                return null;
            uint packetId = BitConverter.ToUInt32(packet, 20);
            string body = Encoding.ASCII.GetString(packet, 24, length - 24).TrimEnd('\0');
            string cmd = Field(body, "cmd");
            string mac = string.Join(":", Device.Mac.Select(b => b.ToString("x2")));
            string text;
            lock (State)
            {
                if (cmd.Equals("FLSH", StringComparison.OrdinalIgnoreCase))
                {
                    if (Field(body, "MAC").Equals(mac, StringComparison.OrdinalIgnoreCase))
                    {
                        State.LedFlashUntil = DateTime.UtcNow.AddSeconds(5);
                        Say($"{peer}: discovery FLSH, LED flashing");
                    }
                    return null;
                }
                if (!cmd.Equals("IDNT", StringComparison.OrdinalIgnoreCase))
                    return null;
                byte[] n = State.Network;
                Func<int, string> ip = at => string.Join(".", n.Skip(at).Take(4));
                bool factoryDefault = State.Configuration == null;
                var peers = NetworkPeers();
                text = "BODY_BEGIN=1,cmd=IDNT,ctag=" + Field(body, "ctag")
                    + ",MAC=" + mac + ",IP=" + ip(0) + ",NM=" + ip(4) + ",GW=" + ip(8)
                    + ",DName=" + State.ControllerName.Replace(",", " ") + ",Model=" + Device.DiscoveryModel
                    + ",SN=" + Device.SerialNumber + ",FW_AB=" + Device.Firmware + ",FW_C=" + Device.MicroC + ",FW_D=" + Device.MicroD
                    + ",Features=0,ClkSet=0,MID=" + Device.MasterId + ",FID=" + (State.Configuration?.FormatId ?? Device.FormatId)
                    + ",CID=0,CfgName=" + State.ConfigurationName.Replace(",", " ") + ",PrjName=" + State.ProjectName.Replace(",", " ")
                    + ",CfgCRC=" + (State.Configuration?.Crc ?? 0).ToString("X8")
                    + ",CVEen=" + n[31] + ",LVEen=" + n[32] + ",DDen=" + n[33]
                    + ",SCrunMode=" + State.Mode.ToString("X") + ",FltCode=" + (State.LockoutLog.Count > 0 ? State.LockoutLog[0].FaultNumber : 0)
                    + ",Fieldbus=" + (n[22] != 0 ? "MB_EIP" : "Disabled") + ",FactDef=" + (factoryDefault ? 1 : 0)
                    + ",CrunMode=" + (State.ProgramMode ? 3 : 1) + ",PciCstate=" + (peers.Count == 0 ? "Available" : "Network")
                    + ",PLCconn=0,PciAddr=" + (peers.Count == 0 ? "0.0.0.0" : peers[0])
                    + ",XMcardState=Not_in_use,BODY_END=1";
            }
            byte[] bodyBytes = Encoding.ASCII.GetBytes(text + "\0");
            var reply = new byte[24 + bodyBytes.Length];
            DISCOVERY_PROTOCOL_ID.CopyTo(reply, 0);
            Encoding.ASCII.GetBytes("RPLY").CopyTo(reply, 12);
            BitConverter.GetBytes((short)1).CopyTo(reply, 16);
            BitConverter.GetBytes((short)bodyBytes.Length).CopyTo(reply, 18);
            reply[20] = (byte)(packetId >> 24);
            reply[21] = (byte)(packetId >> 16);
            reply[22] = (byte)(packetId >> 8);
            reply[23] = (byte)packetId;
            bodyBytes.CopyTo(reply, 24);
            Say($"{peer}: discovery IDNT, replied {reply.Length} bytes");
            return reply;
        }
    }
}
