/*
 * Parses discovery datagrams into packet objects and keeps per-controller reply state.
 * ParseDiscoveryPacket checks a 24-byte header (a 12-byte protocol id, a four-character type, a
 * version, an ignored length and a big-endian unique id). For DISC it returns a
 * DiscoveryBroadcastPacket; for RPLY it passes the null-terminated text body to
 * ParseDiscoveryReplyPacket, which fills ControllerDiscoverInfo field by field through
 * ParsePacketField. The caller keeps a DiscoveryReplyPacket and refreshes it with
 * UpdateDiscoveryInfo on each new reply, and CheckForNotFound marks it Not_Found when replies stop
 * arriving; both raise PropertyChanged.
 */
using System;
using System.Linq;

namespace CALVAVO.Model
{
    public class DiscoveryPacket: System.ComponentModel.INotifyPropertyChanged
    {
        #region Startup
        /// <summary>
        /// One static logger for the declaring type, shared by all packets.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(
                       System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
        /// <summary>
        /// Defines maximum version packet that this package can parse.
        /// </summary> 
        private static readonly int _MAX_PACKET_VERSION = 1;
        /// <summary>
        /// Set only in the constructor, so a packet's type never changes after creation.
        /// </summary>
        private readonly PacketType _PacketType;
        protected uint _PacketUniqueID;
        /// <summary>
        /// Protected so that DiscoveryReplyPacket can expose it through its settable PacketVersion
        /// property.
        /// </summary>
        protected int _PacketVersion;

        /// <summary>
        /// Public mutable field that every packet starts with empty; the reply parser fills it in
        /// place, and UpdateDiscoveryInfo copies another packet's info into it through Clone.
        /// </summary>
        public ControllerDiscoverInfo ContDiscoverInfo = new ControllerDiscoverInfo();

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        // Invoke the Changed event; called whenever list changes
        protected void NotifyPropertyChanged(string propertyID)
        {
            // When no handler is attached, nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyID));
        }

        protected DiscoveryPacket(
            PacketType packetType,
            uint packetUniqueID,
            int packetVersion
        )
        {
            _PacketType = packetType;
            _PacketUniqueID = packetUniqueID;
            _PacketVersion = packetVersion;
        }

        public PacketType PacketType
        {
            get
            {
                return _PacketType;
            }
        }

        public uint PacketUniqueID
        {
            get
            {
                return _PacketUniqueID;
            }
            set
            {
                _PacketUniqueID = value;
            }
        }

        private static string ParsePacketField(
            string packetData,
            string fieldID
        )
        {
            // The upper-cased copy is used only for the search; positions found in it are applied
            // to the original text.
            string packetDataUpper = packetData.ToUpper();
            string result = "";
            int packetPos = 0;

            packetPos = packetDataUpper.IndexOf("," + fieldID.ToUpper() + "=", StringComparison.Ordinal);

            if (packetPos != -1)
            {
                // The +2 skips the comma before the key and the '=' after it.
                result = packetData.Substring(packetPos + fieldID.Length + 2);

                // Without a following comma, the value runs to the end of the data.
                if (result.Contains(','))
                {
                    packetPos = result.IndexOf(',');
                    result = result.Substring(0, packetPos);
                }

            }

            return result;
        }

        /// <summary>
        /// Builds a reply packet and fills its ControllerDiscoverInfo from the key=value text. It
        /// returns null when MACAddress.FromString returns null for the MAC field, so the MAC is
        /// the only field the reply cannot do without; other absent fields keep the defaults of a
        /// new ControllerDiscoverInfo. Numeric fields go through uint.Parse, ushort.Parse or
        /// Convert.ToUInt32, which throw on malformed text instead of falling back.
        /// </summary>
        private static DiscoveryReplyPacket ParseDiscoveryReplyPacket(
            uint packetUniqueID,
            int packetVersion,
            string packetData
        )
        {
            DiscoveryReplyPacket replyPacket = new DiscoveryReplyPacket(packetUniqueID, packetVersion);

            ControllerDiscoverInfo repDescriptor = replyPacket.ContDiscoverInfo;
            string dataStr = null;
            uint uintVal = 0;

            Log.DebugFormat("ParseDiscoveryReply:{0}:{1}", packetUniqueID, packetData);

            // String fields such as cmd are assigned even when absent, which leaves them as empty
            // strings.
            repDescriptor.cmd = ParsePacketField(packetData, "cmd");

            dataStr = ParsePacketField(packetData, "ctag");
            if (dataStr != "")
            {
                repDescriptor.ctag = uint.Parse(dataStr);
            }

            dataStr = ParsePacketField(packetData, "MAC");
            // The MAC is parsed before any later field, so a reply without a usable MAC is dropped
            // before the remaining fields are read.
            repDescriptor.macAddress = Networking2.MACAddress.FromString(dataStr);
            if (repDescriptor.macAddress == null)
            {
                return null;
            }

            dataStr = ParsePacketField(packetData, "IP");
            if (dataStr != "")
            {
                repDescriptor.ipAddress.Text = dataStr;
            }

            dataStr = ParsePacketField(packetData, "NM");
            if (dataStr != "")
            {
                repDescriptor.subNetMask.Text = dataStr;
            }

            dataStr = ParsePacketField(packetData, "GW");
            if (dataStr != "")
            {
                repDescriptor.gateWay.Text = dataStr;
            }

            repDescriptor.deviceName = ParsePacketField(packetData, "DName");

            dataStr = ParsePacketField(packetData, "Model");
            // An absent field gives an empty string, which Enum.TryParse rejects, so a missing
            // Model also logs a warning and falls back to NO_MODULE_TYPE.
            if (Enum.TryParse(dataStr, out repDescriptor.model) == false)
            {
                Log.WarnFormat("unable to parse ({0}) model enum", dataStr);
                repDescriptor.model = SafetyControllerModel.NO_MODULE_TYPE;
            }

            repDescriptor.serialNum = ParsePacketField(packetData, "SN");

            repDescriptor.firmwareVerAB = ParsePacketField(packetData, "FW_AB");

            repDescriptor.firmwareVerC = ParsePacketField(packetData, "FW_C");

            repDescriptor.firmwareVerD = ParsePacketField(packetData, "FW_D");

            repDescriptor.features = ParsePacketField(packetData, "Features");

            dataStr = ParsePacketField(packetData, "ClkSet");
            if (dataStr != "")
            {
                // Any value other than "0" counts as true, so "1" and "yes" both set the flag; an
                // absent field leaves the default.
                repDescriptor.clickSet = dataStr != "0";
            }

            dataStr = ParsePacketField(packetData, "MID");
            if (dataStr != "")
            {
                repDescriptor.MID = ushort.Parse(dataStr);
            }

            dataStr = ParsePacketField(packetData, "FID");
            if (dataStr != "")
            {
                repDescriptor.FID = ushort.Parse(dataStr);
            }

            dataStr = ParsePacketField(packetData, "CID");
            if (dataStr != "")
            {
                repDescriptor.CID = ushort.Parse(dataStr);
            }

            repDescriptor.cfgName = ParsePacketField(packetData, "CfgName");

            repDescriptor.prjName = ParsePacketField(packetData, "PrjName");

            repDescriptor.cfgCrc = ParsePacketField(packetData, "CfgCRC");

            dataStr = ParsePacketField(packetData, "CVEen");
            if (dataStr != "")
            {
                repDescriptor.cveEnable = dataStr != "0";
            }

            dataStr = ParsePacketField(packetData, "LVEen");
            if (dataStr != "")
            {
                repDescriptor.lveEnable = dataStr != "0";
            }

            dataStr = ParsePacketField(packetData, "DDen");
            if (dataStr != "")
            {
                repDescriptor.directDownloadEnable = dataStr != "0";
            }

            dataStr = ParsePacketField(packetData, "SCrunMode");
            if (dataStr != "")
            {
                // Parsed as hexadecimal, so "1A" gives 26 before the cast; casting to
                // SafetyControllerState does not check that 26 is a defined member.
                uintVal = Convert.ToUInt32(dataStr, 16);
                repDescriptor.safetyControllerState = (SafetyControllerState)uintVal;
            }

            repDescriptor.faultCode = ParsePacketField(packetData, "FltCode");

            dataStr = ParsePacketField(packetData, "Fieldbus");
            if (Enum.TryParse(dataStr, out repDescriptor.ieProtocol) == false)
            {
                Log.WarnFormat("unable to parse ({0}) Fieldbus", dataStr);
                repDescriptor.ieProtocol = IeProtocol.Disabled;
            }

            dataStr = ParsePacketField(packetData, "FactDef");
            if (dataStr != "")
            {
                repDescriptor.factoryDefault = dataStr != "0";
            }

            dataStr = ParsePacketField(packetData, "CrunMode");
            if (dataStr != "")
            {
                // Same hexadecimal parse as SCrunMode, here cast to CommunicationStatus.
                uintVal = Convert.ToUInt32(dataStr, 16);
                repDescriptor.commState = (CommunicationStatus)uintVal;
            }

            dataStr = ParsePacketField(packetData, "PciCstate");
            if (Enum.TryParse(dataStr, out repDescriptor.pciConnectState) == false)
            {
                Log.WarnFormat("unable to parse ({0}) pciConnectState", dataStr);
                // An unparseable or absent PciCstate falls back to Available.
                repDescriptor.pciConnectState = PciConnectionState.Available;
            }

            dataStr = ParsePacketField(packetData, "PLCconn");
            if (dataStr != "")
            {
                repDescriptor.numPciConnecions = ushort.Parse(dataStr);
            }

            dataStr = ParsePacketField(packetData, "PciAddr");
            if (dataStr != "")
            {
                repDescriptor.pciConnectedIP.Text = dataStr;
            }

            dataStr = ParsePacketField(packetData, "XMcardState");
            if (Enum.TryParse(dataStr, out repDescriptor.xmState) == false)
            {
                Log.WarnFormat("unable to parse ({0}) xmState", dataStr);
                repDescriptor.xmState = XM_STATE.No_Info;
            }

            return replyPacket;
        }

        /// <summary>
        /// Reads one datagram from packetReader, whose position must be at the start of the packet.
        /// It returns null when the packet is shorter than 24 bytes, when the first 12 bytes differ
        /// from protocolId, when the version is above _MAX_PACKET_VERSION, or when the type is
        /// neither DISC nor RPLY (compared case-insensitively).
        /// </summary>
        public static DiscoveryPacket ParseDiscoveryPacket(
            System.IO.BinaryReader packetReader,
            int packetLength,
            byte[] protocolId
        )
        {
            //Check for header length.  If there aren't enough bytes for the header, then packet invalid
            if (packetLength < 24)
            {
                return null;
            }

            string packetType = "";
            // The 12 bytes are consumed before the comparison, so the reader has moved on even
            // when null is returned.
            if (packetReader.ReadBytes(12).SequenceEqual(protocolId) == false)
            {
                return null;
            }
            packetType += packetReader.ReadChar().ToString();
            packetType += packetReader.ReadChar().ToString();
            packetType += packetReader.ReadChar().ToString();
            packetType += packetReader.ReadChar().ToString();

            // BinaryReader reads this value little-endian, whereas the unique id below is put
            // together big-endian.
            short packetVersion = packetReader.ReadInt16();
            if (packetVersion > _MAX_PACKET_VERSION)
            {
                // This packet is a newer generation that we can't parse, so we throw it away.
                return null;
            }

            // Read only to move past the two length bytes; the body length comes from packetLength
            // instead.
            packetReader.ReadInt16();  //lenght data that we don't use, so throw away  

            uint packetUniqueID;
            // Bytes are combined most-significant first, so 01 02 03 04 gives 0x01020304.
            packetUniqueID = Convert.ToUInt32(packetReader.ReadByte()) << 24;
            packetUniqueID += Convert.ToUInt32(packetReader.ReadByte()) << 16;
            packetUniqueID += Convert.ToUInt32(packetReader.ReadByte()) << 8;
            packetUniqueID += Convert.ToUInt32(packetReader.ReadByte()) << 0;

            if (packetType.ToUpper() == "DISC")
            {
                return new DiscoveryBroadcastPacket(packetUniqueID, packetVersion);
            }
            if (packetType.ToUpper() == "RPLY")
            {
                string packetData = "";
                // Reads at most packetLength - 24 body bytes and stops early at a zero byte; each
                // byte becomes one char, so the body is treated as single-byte text.
                for (int k = 0; k < packetLength - 24; k++)
                {
                    byte b = packetReader.ReadByte();
                    if (b == 0) break;
                    packetData += Convert.ToChar(b).ToString();
                }
                return ParseDiscoveryReplyPacket(packetUniqueID, packetVersion, packetData);
            }

            return null;
        }
    }

    /// <summary>
    /// A discovery request ("DISC") sent by a program looking for controllers. It carries no
    /// payload.
    /// </summary>
    public class DiscoveryBroadcastPacket : DiscoveryPacket
    {
        /// <summary>
        /// Always tagged PacketType.REQUEST.
        /// </summary>
        public DiscoveryBroadcastPacket(
            uint packetUniqueID,
            int packetVersion
        )
            : base(
                PacketType.REQUEST,
                packetUniqueID,
                packetVersion
            )
        {
        }
    }

    /// <summary>
    /// A reply from one controller that the caller keeps and updates in place as later replies for
    /// the same MAC arrive.
    /// </summary>
    public class DiscoveryReplyPacket : DiscoveryPacket
    {
        /// <summary>
        /// Holds Environment.TickCount from the last UpdateDiscoveryInfo; before the first update
        /// it is 0, so CheckForNotFound measures elapsed time from tick zero.
        /// </summary>
        private int _LastDiscoveryPacketTickCount;
        private bool _IsSubnetMatch;

        public int PacketVersion
        {
            get
            {
                return _PacketVersion;
            }
            set
            {
                _PacketVersion = value;
            }
        }

        public DiscoveryReplyPacket(
            uint packetUniqueID,
            int packetVersion
        )
            : base(
                PacketType.REPLY,
                packetUniqueID,
                packetVersion
            )
        {
        }

        /// <summary>
        /// Copies a newer reply's version, unique id and controller info into this packet and
        /// records the time it arrived. It throws ArgumentNullException for a null reply, and an
        /// Exception when this packet already has a MAC that DoesMatch rejects for the new one. It
        /// returns true when the IP address differs, as judged by the != operator of the ipAddress
        /// type before the copy.
        /// </summary>
        public virtual bool UpdateDiscoveryInfo(DiscoveryReplyPacket replyPacket)
        {
            bool ipAddressChanged = false;
            if (replyPacket == null)
            {
                throw new ArgumentNullException("replyPacket");
            }

            // When this packet has no MAC yet, the check is skipped and any reply is accepted.
            if (ContDiscoverInfo.macAddress != null
                && !ContDiscoverInfo.macAddress.DoesMatch(replyPacket.ContDiscoverInfo.macAddress))
            {
                throw new Exception("Attempt to update descriptors with different MAC addresses");
            }

            PacketVersion = replyPacket.PacketVersion;
            _LastDiscoveryPacketTickCount = Environment.TickCount;
            PacketUniqueID = replyPacket.PacketUniqueID;
            // The comparison must come before Clone, which overwrites this packet's info with the
            // reply's.
            if (ContDiscoverInfo.ipAddress != replyPacket.ContDiscoverInfo.ipAddress)
            {
                ipAddressChanged = true;
            }
            ContDiscoverInfo.Clone(replyPacket.ContDiscoverInfo);
            // Raised after the copy, so handlers see the updated values.
            NotifyPropertyChanged("UpdateDiscoveryInfo");
            return ipAddressChanged;
        }

        public bool IsSubnetMatch
        {
            get
            {
                return _IsSubnetMatch;
            }
            set
            {
                // Only stores the new value; no PropertyChanged event is raised.
                if (value != _IsSubnetMatch)
                {
                    _IsSubnetMatch = value;
                }
            }
        }

        /// <summary>
        /// Check to see if this discovery has been updated frequently enough.
        /// If not, update this contoller's state to NOT_FOUND
        /// </summary>
        public void CheckForNotFound(TimeSpan timeout)
        {
            // TickCount is in milliseconds. Example: last update at 10000, now 16000, timeout 5 s;
            // 6000 ms exceeds 5 s, so the state becomes Not_Found. Once past the timeout, every
            // call sets the state and raises the event again until a new reply resets the tick.
            if (TimeSpan.FromMilliseconds(Environment.TickCount - _LastDiscoveryPacketTickCount) > timeout)
            {
                ContDiscoverInfo.pciConnectState = PciConnectionState.Not_Found;
                NotifyPropertyChanged("UpdateDiscoveryInfo");
            }
        }
    }
}
