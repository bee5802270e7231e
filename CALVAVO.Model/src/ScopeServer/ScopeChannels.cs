using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CALVAVO.Model.ScopeServer
{
    /// <summary>
    /// A named group of scope channels with consecutive indices starting at the first index it
    /// is given. Derived groups create their channels in their constructors, in index order; a
    /// group that no code pulses yet holds no channels and takes no index.
    /// </summary>
    public abstract class ScopeChannels
    {
        /// <summary>
        /// Names are written as fixed-size ASCII fields, padded with zeros.
        /// </summary>
        private const int NAME_SIZE = 32;
        /// <summary>
        /// The group header holds the name plus four uints (access, visibility, first index,
        /// count): 32 + 16 = 48 bytes.
        /// </summary>
        private const int GROUP_FIXED_SIZE = NAME_SIZE + 4 * sizeof(uint);
        /// <summary>
        /// Each channel record holds the name plus four uints (index, color, access, visibility):
        /// 32 + 16 = 48 bytes.
        /// </summary>
        private const int CHANNEL_SIZE = NAME_SIZE + 4 * sizeof(uint);

        private readonly int _FirstChannelIndex;
        private readonly string _Name;
        private readonly Scope.AccessType _AccessLevel;
        private readonly Scope.VisibilityType _Visibility;
        private readonly List<ScopeChannel> _Channels = new List<ScopeChannel>();

        protected ScopeChannels(int firstChannelIndex, string name, Scope.AccessType accessLevel, Scope.VisibilityType visibility)
        {
            _FirstChannelIndex = firstChannelIndex;
            _Name = name;
            _AccessLevel = accessLevel;
            _Visibility = visibility;
        }

        /// <summary>
        /// The index is the first index plus the channels already added. For example, with first
        /// index 10 the channels get 10, 11 and 12, so the order of the AddChannel calls fixes each
        /// index.
        /// </summary>
        protected ScopeChannel AddChannel(string name, Scope.ColorType color = Scope.ColorType.SCOPE_COLOR_BLACK)
        {
            ScopeChannel channel = new ScopeChannel(_FirstChannelIndex + _Channels.Count, name, _AccessLevel, color, _Visibility);
            _Channels.Add(channel);
            return channel;
        }

        /// <summary>
        /// Index of the group's last channel; one below the first index for an empty group.
        /// </summary>
        public int LastChannelIndex
        {
            // For example, first index 10 with 5 channels gives 14; an empty group at 10 gives 9.
            get { return _FirstChannelIndex + _Channels.Count - 1; }
        }

        /// <summary>
        /// Number of bytes InfoToStream writes for this group.
        /// </summary>
        public int GroupInfoPayloadSizeBytes
        {
            // For example, 5 channels give 48 + 5 × 48 = 288 bytes; an empty group gives 48.
            get { return GROUP_FIXED_SIZE + _Channels.Count * CHANNEL_SIZE; }
        }

        public void InfoToStream(BinaryWriter writer)
        {
            WriteName(writer, _Name);
            // The order of writes must match GroupInfoPayloadSizeBytes and the reader.
            // Convert.ToUInt32 throws OverflowException for a negative index or enum value.
            writer.Write(Convert.ToUInt32(_AccessLevel));
            writer.Write(Convert.ToUInt32(_Visibility));
            writer.Write(Convert.ToUInt32(_FirstChannelIndex));
            writer.Write(Convert.ToUInt32(_Channels.Count));
            foreach (ScopeChannel channel in _Channels)
            {
                writer.Write(Convert.ToUInt32(channel.Index));
                WriteName(writer, channel.Name);
                writer.Write(Convert.ToUInt32(channel.Color));
                writer.Write(Convert.ToUInt32(channel.AccessLevel));
                writer.Write(Convert.ToUInt32(channel.Visibility));
            }
        }

        private static void WriteName(BinaryWriter writer, string name)
        {
            byte[] field = new byte[NAME_SIZE];
            // Characters outside ASCII become '?'. Names longer than 31 bytes are cut short.
            byte[] nameBytes = Encoding.ASCII.GetBytes(name ?? string.Empty);
            // The last byte stays zero as a terminator.
            Array.Copy(nameBytes, field, Math.Min(nameBytes.Length, NAME_SIZE - 1));
            writer.Write(field);
        }
    }

    public class RuntimeErrorChannels : ScopeChannels
    {
        public readonly ScopeChannel CreateError;
        public readonly ScopeChannel IgnoreError;
        public readonly ScopeChannel RegisterFirst;
        public readonly ScopeChannel FireEvent;
        public readonly ScopeChannel ClearErrors;

        /// <summary>
        /// The five channels take the first index through the first index plus 4, in the order
        /// added here. Reordering the calls renumbers them.
        /// </summary>
        public RuntimeErrorChannels(int firstChannelIndex, string name, Scope.AccessType accessLevel, Scope.VisibilityType visibility)
            : base(firstChannelIndex, name, accessLevel, visibility)
        {
            CreateError = AddChannel("Create", Scope.ColorType.SCOPE_COLOR_RED);
            IgnoreError = AddChannel("Ignore");
            RegisterFirst = AddChannel("Register", Scope.ColorType.SCOPE_COLOR_BLUE);
            FireEvent = AddChannel("Fire", Scope.ColorType.SCOPE_COLOR_PURPLE);
            ClearErrors = AddChannel("Clear", Scope.ColorType.SCOPE_COLOR_GREEN);
        }
    }

    public class TimerChannels : ScopeChannels
    {
        public readonly ScopeChannel NetworkNeighborhoodRefreshTimer;
        public readonly ScopeChannel SensorNeighborhoodRefreshTimer;

        public TimerChannels(int firstChannelIndex, string name, Scope.AccessType accessLevel, Scope.VisibilityType visibility)
            : base(firstChannelIndex, name, accessLevel, visibility)
        {
            // These names fit within the 31 bytes a name field can carry.
            NetworkNeighborhoodRefreshTimer = AddChannel("NetNbhd Refresh");
            SensorNeighborhoodRefreshTimer = AddChannel("SensNbhd Refresh");
        }
    }

    /// <summary>
    /// Start, stop and running state of a background service.
    /// </summary>
    public class ServiceChannels : ScopeChannels
    {
        public readonly ScopeChannel Start;
        public readonly ScopeChannel Stop;
        public readonly ScopeChannel Running;

        /// <summary>
        /// Start, Stop and Running always take the first three indices. Derived groups add theirs
        /// after these.
        /// </summary>
        public ServiceChannels(int firstChannelIndex, string name, Scope.AccessType accessLevel, Scope.VisibilityType visibility)
            : base(firstChannelIndex, name, accessLevel, visibility)
        {
            Start = AddChannel("Start", Scope.ColorType.SCOPE_COLOR_GREEN);
            Stop = AddChannel("Stop", Scope.ColorType.SCOPE_COLOR_RED);
            Running = AddChannel("Running", Scope.ColorType.SCOPE_COLOR_BLUE);
        }
    }

    public class SensorNeighborhoodServiceChannels : ServiceChannels
    {
        public readonly ScopeChannel RX_UDP_Packet_Raw;
        public readonly ScopeChannel Packet_Parse;
        public readonly ScopeChannel Packet_Reply_Discovery;
        public readonly ScopeChannel Descriptor_Add;
        public readonly ScopeChannel Descriptor_Update;
        public readonly ScopeChannel TX_UDP_Packet_Discovery;

        /// <summary>
        /// The base constructor has already added Start, Stop and Running. These six channels get
        /// the first index plus 3 through plus 8, for 9 channels in all.
        /// </summary>
        public SensorNeighborhoodServiceChannels(int firstChannelIndex, string name, Scope.AccessType accessLevel, Scope.VisibilityType visibility)
            : base(firstChannelIndex, name, accessLevel, visibility)
        {
            RX_UDP_Packet_Raw = AddChannel("RX UDP Raw");
            Packet_Parse = AddChannel("Parse");
            Packet_Reply_Discovery = AddChannel("Reply Discovery");
            Descriptor_Add = AddChannel("Descriptor Add", Scope.ColorType.SCOPE_COLOR_GREEN);
            Descriptor_Update = AddChannel("Descriptor Update", Scope.ColorType.SCOPE_COLOR_BLUE);
            TX_UDP_Packet_Discovery = AddChannel("TX UDP Discovery", Scope.ColorType.SCOPE_COLOR_PURPLE);
        }
    }

    /// <summary>
    /// This group holds only the three service channels.
    /// </summary>
    public class SensorSessionServiceChannels : ServiceChannels
    {
        public SensorSessionServiceChannels(int firstChannelIndex, string name, Scope.AccessType accessLevel, Scope.VisibilityType visibility)
            : base(firstChannelIndex, name, accessLevel, visibility)
        {
        }
    }

    public class SensorScreenVMChannels : ScopeChannels
    {
        public SensorScreenVMChannels(int firstChannelIndex, string name, Scope.AccessType accessLevel, Scope.VisibilityType visibility)
            : base(firstChannelIndex, name, accessLevel, visibility)
        {
        }
    }

    public class CommandChannelScopeEntries : ScopeChannels
    {
        public CommandChannelScopeEntries(int firstChannelIndex, string name, Scope.AccessType accessLevel, Scope.VisibilityType visibility)
            : base(firstChannelIndex, name, accessLevel, visibility)
        {
        }
    }

    public class PublishChannelScopeEntries : ScopeChannels
    {
        public PublishChannelScopeEntries(int firstChannelIndex, string name, Scope.AccessType accessLevel, Scope.VisibilityType visibility)
            : base(firstChannelIndex, name, accessLevel, visibility)
        {
        }
    }

    /// <summary>
    /// No channels are added here or in the base, so the group writes only its 48-byte header.
    /// </summary>
    public class PublishACKChannelScopeEntries : PublishChannelScopeEntries
    {
        public PublishACKChannelScopeEntries(int firstChannelIndex, string name, Scope.AccessType accessLevel, Scope.VisibilityType visibility)
            : base(firstChannelIndex, name, accessLevel, visibility)
        {
        }
    }

    public class CommandPortChannels : ScopeChannels
    {
        public CommandPortChannels(int firstChannelIndex, string name, Scope.AccessType accessLevel, Scope.VisibilityType visibility)
            : base(firstChannelIndex, name, accessLevel, visibility)
        {
        }
    }
}
