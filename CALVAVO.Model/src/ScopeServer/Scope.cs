/*
 * Defines the scope trace layout: a space of up to 384 one-bit channel indexes split into named
 * groups laid back to back, a table-of-contents writer, and the single-channel and sentinel types.
 * The static constructor places each group right after the previous group's LastChannelIndex and
 * adds it to _Groups, whose order TableOfContentsToString then follows. A ScopeChannel turns its
 * index into a byte position and bit masks, and while enabled it reports each state change to
 * ScopeServer.AddEvent. ScopeSentinel drives one channel for the lifetime of a using block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using CALVAVO.Model.MemoryCore;

namespace CALVAVO.Model.ScopeServer
{
    public class Scope
    {
        /// <summary>
        /// Members start at 1, so the zero default of these enums is not a named member.
        /// </summary>
        public enum AccessType { SCOPE_ACCESS_PRIVATE = 1, SCOPE_ACCESS_PUBLIC = 2 };

        public enum ColorType { SCOPE_COLOR_BLACK = 1, SCOPE_COLOR_RED = 2, SCOPE_COLOR_GREEN = 3, SCOPE_COLOR_BLUE = 4, SCOPE_COLOR_PURPLE = 5 };

        public enum VisibilityType { SCOPE_ENTRY_VISIBLE = 1, SCOPE_ENTRY_COLLAPSED = 2 };

        /// <summary>
        /// Must stay declared before MAXIMUM_CHANNELS, because static field initializers run in
        /// text order; moving it below would make that product use 0.
        /// </summary>
        public static readonly int MAXIMUM_CHANNEL_BYTES = 48;

        /// <summary>
        /// 48 bytes of 8 bits give 384 channel indexes, 0 to 383.
        /// </summary>
        public static readonly int MAXIMUM_CHANNELS = MAXIMUM_CHANNEL_BYTES * 8;

        public static readonly RuntimeErrorChannels RuntimeErrors;
        public static readonly TimerChannels Timers;

        public static readonly SensorNeighborhoodServiceChannels SensorNeighborhoodService;
        public static readonly SensorScreenVMChannels SensorScreenVM;
        public static readonly SensorSessionServiceChannels SensorSessionService;

        public static readonly ServiceChannels RequestHandlerService;
        public static readonly CommandChannelScopeEntries CommandChannel;

        public static readonly ServiceChannels SynchService;
        public static readonly PublishChannelScopeEntries SynchChannel;

        public static readonly ServiceChannels SystemLogService;
        public static readonly PublishACKChannelScopeEntries SystemLogChannel;

        public static readonly ServiceChannels RemoteGUIService;
        public static readonly PublishACKChannelScopeEntries RemoteGUIChannel;

        public static readonly ServiceChannels InspectionLogsService;
        public static readonly PublishACKChannelScopeEntries InspectionLogsChannel;

        public static readonly ServiceChannels DeviceStatusService;
        public static readonly PublishChannelScopeEntries DeviceStatusChannel;

        public static readonly ServiceChannels BackgroundInspectionsService;
        public static readonly PublishACKChannelScopeEntries BackgroundInspectionsChannel;

        public static readonly CommandPortChannels MaintenanceChannel;
        /// <summary>
        /// Both fields are declared in one statement and assigned at the end of the static
        /// constructor.
        /// </summary>
        public static readonly SensorScreenVMChannels InspectionLogsScreenVM, DummyScreenVM;


        /// <summary>
        /// The field initializer runs before the static constructor body, so the Add calls below
        /// find an existing list.
        /// </summary>
        private static readonly List<ScopeChannels> _Groups = new List<ScopeChannels>();

        static Scope()
        {
            // Index 0 starts the layout, and every later group begins at the previous group's
            // LastChannelIndex + 1. Groups must therefore be created in this order, and inserting
            // one shifts every index after it.
            RuntimeErrors = new RuntimeErrorChannels(0, "RT Errors", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(RuntimeErrors);

            Timers = new TimerChannels(RuntimeErrors.LastChannelIndex + 1, "Timers", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(Timers);

            SensorNeighborhoodService = new SensorNeighborhoodServiceChannels(Timers.LastChannelIndex + 1, "SensNbhd SV", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(SensorNeighborhoodService);

            SensorScreenVM  = new SensorScreenVMChannels(SensorNeighborhoodService.LastChannelIndex + 1, "SensScreen VM", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(SensorScreenVM);

            SensorSessionService = new SensorSessionServiceChannels(SensorScreenVM.LastChannelIndex + 1, "SensSess SV", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(SensorSessionService);

            RequestHandlerService = new ServiceChannels(SensorSessionService.LastChannelIndex + 1, "ReqHndlr SV", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(RequestHandlerService);

            CommandChannel = new CommandChannelScopeEntries(RequestHandlerService.LastChannelIndex + 1, "CMD CH", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(CommandChannel);

            SynchService = new ServiceChannels(CommandChannel.LastChannelIndex + 1, "Synch SV", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(SynchService);

             SynchChannel = new PublishChannelScopeEntries(SynchService.LastChannelIndex + 1, "Synch CH", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
             _Groups.Add(SynchChannel);

            SystemLogService = new ServiceChannels(SynchChannel.LastChannelIndex + 1, "SysLogs SV", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(SystemLogService);

            SystemLogChannel = new PublishACKChannelScopeEntries(SystemLogService.LastChannelIndex + 1, "SysLogs CH", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(SystemLogChannel);

            RemoteGUIService = new ServiceChannels(SystemLogChannel.LastChannelIndex + 1, "LiveInsp SV", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(RemoteGUIService);

            RemoteGUIChannel = new PublishACKChannelScopeEntries(RemoteGUIService.LastChannelIndex + 1, "LiveInsp CH", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(RemoteGUIChannel);

            InspectionLogsService = new ServiceChannels(RemoteGUIChannel.LastChannelIndex + 1, "InspLogs SV", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(InspectionLogsService);

            InspectionLogsChannel = new PublishACKChannelScopeEntries(InspectionLogsService.LastChannelIndex + 1, "InspLogs CH", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(InspectionLogsChannel);

            // Status SV is one of the groups created collapsed, along with BackInsp SV and the two
            // trailing screen VM groups.
            DeviceStatusService = new ServiceChannels(InspectionLogsChannel.LastChannelIndex + 1, "Status SV", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_COLLAPSED);
            _Groups.Add(DeviceStatusService);

            DeviceStatusChannel = new PublishChannelScopeEntries(DeviceStatusService.LastChannelIndex+1, "Status CH", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(DeviceStatusChannel);

            BackgroundInspectionsService = new ServiceChannels(DeviceStatusChannel.LastChannelIndex + 1, "BackInsp SV", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_COLLAPSED);
            _Groups.Add(BackgroundInspectionsService);

            BackgroundInspectionsChannel = new PublishACKChannelScopeEntries(BackgroundInspectionsService.LastChannelIndex + 1, "BackInsp CH", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(BackgroundInspectionsChannel);

            MaintenanceChannel = new CommandPortChannels(BackgroundInspectionsChannel.LastChannelIndex+1, "Maint CH", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_VISIBLE);
            _Groups.Add(MaintenanceChannel);

            InspectionLogsScreenVM = new SensorScreenVMChannels(MaintenanceChannel.LastChannelIndex + 1, "InspLogsScreen VM", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_COLLAPSED);
            _Groups.Add(InspectionLogsScreenVM);

            // DummyScreen VM is the last group; its LastChannelIndex marks the end of the used
            // channel range.
            DummyScreenVM = new SensorScreenVMChannels(InspectionLogsScreenVM.LastChannelIndex + 1, "DummyScreen VM", AccessType.SCOPE_ACCESS_PUBLIC, VisibilityType.SCOPE_ENTRY_COLLAPSED);
            _Groups.Add(DummyScreenVM);
        }
        

        /// <summary>
        /// Writes a standard export header and then the table of contents to writer. Any exception
        /// returns false, for example an OverflowException from Convert on a negative
        /// ticksPerSecond, or an I/O failure. Whatever was already written stays in the stream.
        /// </summary>
        public static bool TableOfContentsToString(BinaryWriter writer, long ticksPerSecond)
        {
            try
            {
                // standard export header
                UInt32 totalPayloadBytes = 16;
                // The 16 bytes counted so far match the three fixed fields written after the
                // header: a UInt32 version, a UInt64 tick rate and a UInt32 group count, 4 + 8 + 4
                // bytes. Each group then adds its own info size.
                for (int i = 0; i < _Groups.Count; i++)
                {
                    totalPayloadBytes += Convert.ToUInt32(_Groups[i].GroupInfoPayloadSizeBytes);
                }

                // The header receives the channel byte count and the payload total from the loop
                // above; the other numeric arguments are passed as they stand.
                StandardExportHeader header = new StandardExportHeader(
                                                        1,
                    44,
                    1,
                    StandardExportHeader.PAYLOAD_TYPE_SCOPE_TOC,
                    Convert.ToUInt32(MAXIMUM_CHANNEL_BYTES),
                    0,
                    totalPayloadBytes);

                header.ToStream(writer);

                // scope toc elements writing
                writer.Write(Convert.ToUInt32(1));  // toc major version
                writer.Write(Convert.ToUInt64(ticksPerSecond));
                // The group count precedes the group records, which are written in the same
                // _Groups order used for the size total.
                writer.Write(Convert.ToUInt32(_Groups.Count));
                for (int i = 0; i < _Groups.Count; i++)
                {

                    _Groups[i].InfoToStream(writer);
                }

            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

    }

    /// <summary>
    /// One trace bit: its index fixes where it sits in the channel bytes, and State changes are
    /// reported to ScopeServer.AddEvent while IsEnabled is true.
    /// </summary>
    public class ScopeChannel
    {

        public readonly int Index;
        public readonly string Name;

        public readonly Scope.AccessType AccessLevel;
        public readonly Scope.ColorType Color;
        public readonly Scope.VisibilityType Visibility;

        public readonly int ByteIndex;
        public readonly byte BitMaskOR;
        public readonly byte BitMaskAND;

        /// <summary>
        /// A new channel reads low and is enabled.
        /// </summary>
        private bool _State = false;
        private bool _IsEnabled = true;

        public ScopeChannel(int index, string name, Scope.AccessType accessLevel, Scope.ColorType color, Scope.VisibilityType visibility)
        {
            this.Index = index;
            this.Name = name;
            this.AccessLevel = accessLevel;
            this.Color = color;
            this.Visibility = visibility;

            // calculated once only
            ByteIndex = index / 8;
            // For index 13, ByteIndex is 1 and the bit is 13 % 8 = 5, so BitMaskOR is 0x20 and
            // BitMaskAND is 0xDF. The shift never exceeds 1 << 7 = 128, so Convert.ToByte cannot
            // overflow here.
            BitMaskOR = Convert.ToByte(1 << (index % 8)); // one
            // The ~ operator on the 32-bit value also sets the upper 24 bits; masking with 0xff
            // keeps only the low byte, so Convert.ToByte accepts it.
            BitMaskAND = Convert.ToByte((~Convert.ToUInt32(BitMaskOR)) & 0xff); // zeros
        }

        public bool IsEnabled
        {
            get { return _IsEnabled; }
            // Only toggles recording: enabling does not emit an event for the current state, so
            // transitions made while disabled are not replayed.
            set
            {
                if (_IsEnabled != value)
                {
                    _IsEnabled = value;
                }
            }

        }

        public bool State
        {
            get { return _State; }

            set
            {
                // Setting the state it already holds is ignored, so only real transitions become
                // events.
                if (_State != value)
                {
                    // _State is updated first, so the channel already holds the new state when it
                    // is passed to AddEvent.
                    _State = value;
                    if (_IsEnabled)
                    {
                        // only record the event for this channel if it is enabled - the setter can be accessed regardless
                        ScopeServer.AddEvent(this);
                    }
                }
            }
        }

        /// <summary>
        /// Pulses the channel High for the specified number of times (one pulse by default), leaving it at "low" afterwards.
        /// </summary>
        /// <param name="pulseCount">The number of pulses - 1, by default - to be applied.</param>
        public void PulseHigh(int pulseCount = 1)
        {
            // Starting low with pulseCount 2 records four transitions. Starting high, the first
            // State = true is ignored, so one pulse records only the falling edge. A pulseCount of
            // 0 or less leaves State unchanged.
            for (int i = 0; i < pulseCount; i++) { State = true; State = false; }
        }


        /// <summary>
        /// Pulses the channel Low for the specified number of times (one pulse by default), leaving it at "high" afterwards.
        /// </summary>
        /// <param name="pulseCount"> The number of pulses - 1, by default - to be applied.</param>
        public void PulseLow(int pulseCount = 1)
        {
            // Mirror of PulseHigh: a channel that is already low skips its first falling edge, and
            // the channel ends high whenever pulseCount is at least 1.
            for (int i = 0; i < pulseCount; i++) { State = false; State = true; }
        }

    }

    /// <summary>
    /// Provides a mechanism to "pulse" a ScopeChannel for a duration between the instantiation and the 
    /// disposal of this instance.
    /// 
    /// The idea of this class is to precisely define where the Scope channel transistion should start and end,
    /// and also make it obvious who should be the owner of the instance.
    /// </summary>
    public class ScopeSentinel : IDisposable
    {
        /// <summary>
        /// The channel that will be pulsed.
        /// </summary>
        private readonly ScopeChannel _Channel;
        /// <summary>
        /// The state that the channel will start at, the opposite is the state should be when the channel
        /// disposed of the ScopeSentinel instance.
        /// </summary>
        private readonly bool _InitialState;

        /// <summary>
        /// With the default true, the channel goes high now and low on Dispose; a null channel
        /// makes both steps no-ops. If the channel already holds the initial state, no start event
        /// is recorded.
        /// </summary>
        public ScopeSentinel(ScopeChannel channel, bool initialState = true)
        {
            _Channel = channel;
            _InitialState = initialState;
            if (_Channel != null)
                _Channel.State = _InitialState;
        }

        public void Dispose()
        {
            // Sets the opposite of the initial state rather than restoring what the channel held
            // before construction. A second Dispose changes nothing because State ignores repeated
            // values.
            if (_Channel != null)
                _Channel.State = !_InitialState;
        }
    }

}
