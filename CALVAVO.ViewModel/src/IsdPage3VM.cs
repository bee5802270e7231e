/*
 * Backs a page that shows two ISD device chains side by side, each slot bound to a project channel
 * index or left empty by a negative index. At construction the 32 fixed items per slot are filled
 * from the project's configured inputs, and the project's IsdChanged event keeps them in step
 * afterwards. Once SetLiveModeService supplies a LiveMonitorService, messenger messages arrive for
 * channel status, chain layout and one device's details: ChannelsChanged decodes status words into
 * slot flags and item bits, ChainChanged updates item types, and DeviceChanged fills the
 * device-info strings. Selecting an item tells the service which device to report, and the request
 * and close commands switch which panel is visible.
 */
using System;
using System.Globalization;
using System.Linq;
using GalaSoft.MvvmLight;
using CALVAVO.Model;
using CALVAVO.Device;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;

namespace CALVAVO.ViewModel
{
    /// <summary>
    /// Derives from MVVM Light's ViewModelBase, so properties use Set, which stores a value and
    /// raises PropertyChanged only when it differs, and messages arrive through MessengerInstance.
    /// </summary>
    public class IsdPage3VM : ViewModelBase
    {
        /// <summary>
        /// Source of the configured inputs, device names, AutoConfig and ReversedOrder flags read
        /// throughout the page.
        /// </summary>
        private Model.Project _project;
        /// <summary>
        /// Null until SetLiveModeService runs; SetSeriesStatus and the read-chain commands use it
        /// without a null check, so live messages and those commands depend on that call.
        /// </summary>
        private LiveMonitorService _liveMonitorService;
        private IsdVM _parent;

        /// <summary>
        /// Project channel indexes shown in the two slots; a negative value leaves the slot empty,
        /// and the constructor and ChannelsChanged test for that before indexing project or message
        /// data.
        /// </summary>
        private int _channelindex0, _channelindex1;
        private Boolean _Channel0Visible, _Channel1Visible;
        /// <summary>
        /// Each slot owns exactly 32 items created once in InitCollection; items are updated in
        /// place and never replaced, so bindings to Channel0 and Channel1 stay attached to the same
        /// objects.
        /// </summary>
        IsdItem3[] _Channel0 = new IsdItem3[32];
        IsdItem3[] _Channel1 = new IsdItem3[32];
        /// <summary>
        /// Last decoded channel info, index 0 for the first slot and 1 for the second; a message
        /// that does not cover a slot leaves its previous copy in place.
        /// </summary>
        IsdChannelInfo[] _ChannelInfos = new IsdChannelInfo[2];
        string _Channel0Name = string.Empty;
        string _Channel1Name = string.Empty;

        /// <summary>
        /// Count status updates since a count change was first reported for each slot;
        /// SetSeriesStatus uses them to hold the CountChangedDetected flags.
        /// </summary>
        int timeCount0, timeCount1;

        private Boolean _DeviceInfoVisible;
        private Boolean _SeriesVisible0, _SeriesVisible1;
        private StandardCommand _GetSeriesStatus0Command;
        private StandardCommand _GetSeriesStatus1Command;
        /// <summary>
        /// A value of -1 means nothing is selected in that slot; the setters keep at most one of
        /// the two slots selected.
        /// </summary>
        private int _CurrentIndexChannel0 = -1;
        private int _CurrentIndexChannel1 = -1;
        private Boolean _PressedSeries0;
        private Boolean _PressedSeries1;

        #region Series Status
        /// <summary>
        /// Slot-level summaries set by ChannelsChanged: true when the matching status word of the
        /// slot is non-zero.
        /// </summary>
        private Boolean _Channel0Reset, _Channel1Reset;
        private Boolean _Channel0Marginal, _Channel1Marginal;
        private Boolean _Channel0Warning, _Channel1Warning;
        private Boolean _Channel0Fault, _Channel1Fault;

        /// <summary>
        /// Localized text built by UpdateSeries from the series status word.
        /// </summary>
        private string _SeriesStatus0, _SeriesStatus1;

        /// <summary>
        /// Decoded from the series status word by UpdateSeries, which writes these fields through
        /// out parameters rather than through the property setters.
        /// </summary>
        private bool _DeviceCountMismatch0;
        private bool _DeviceOrderMismatch0;
        private bool _NoDiagnosticData0;
        private bool _IncompatibleDevice0;
        private bool _TerminatorMissing0;
        private bool _ActuatorNotTaught0;
        private bool _WrongActuator0;
        private bool _InternalSrfError0;
        private bool _OutputFaultDetected0;
        private bool _ChainChangedDetected0;
        private bool _CountChangedDetected0;

        private bool _DeviceCountMismatch1;
        private bool _DeviceOrderMismatch1;
        private bool _NoDiagnosticData1;
        private bool _ChainChangedDetected1;
        private bool _CountChangedDetected1;
        private bool _IncompatibleDevice1;
        private bool _TerminatorMissing1;
        private bool _ActuatorNotTaught1;
        private bool _WrongActuator1;
        private bool _InternalSrfError1;
        private bool _OutputFaultDetected1;

        /// <summary>
        /// Start true so the OSSD indicators read true until the first status message arrives.
        /// </summary>
        private Boolean _SeriesOssdStatus0=true, _SeriesOssdStatus1=true;
        #endregion


        #region Device Info
        /// <summary>
        /// Stored zero-based as received; the DeviceChannel and DeviceOffset getters add one for
        /// display.
        /// </summary>
        private uint _deviceChannel;
        private uint _deviceOffset;
        /// <summary>
        /// Display strings for the selected device, filled by DeviceChanged; fields that one device
        /// kind does not fill hold a dash.
        /// </summary>
        private string _EF;
        private string _RES;
        private string _BE;
        private string _CE;
        private string _FB;
        private string _BB;
        private string _FB_Label;
        private string _BB_Label;
        private string _RB;
        private string _QS;
        private string _E2;
        private string _E1;
        private string _LS;
        private string _UW;
        private string _UF;
        private string _Q2;
        private string _Q1;
        private string _MF;
        private string _MQ;
        private string _MS;
        private string _RS;
        private string _HC;
        private string _RemTeach;
        private string _DeviceID;
        private string _CounterBB;
        private string _CounterQ;
        private string _CounterVu;
        private string _ADC_Temp;
        private string _ADC_Dist;
        private string _ADC_Supply;
        private string _CompanyExp;
        private string _CompanyRec;
        private string _RFIDExp;
        private string _RFIDRec;
        private string _SRFErrorA;
        private string _SRFErrorB;
        #endregion

        /// <summary>
        /// Gates RequestSeries0 and RequestSeries1 and the forwarding of selections to the live
        /// service.
        /// </summary>
        private Boolean _LiveModeOn;
        
        private int _pageNumber;

        /// <summary>
        /// Builds both slots from the project before any live data exists; a slot with a negative
        /// index stays hidden with an empty name. Live monitoring is off here and begins only after
        /// SetLiveModeService. PowerupAck is copied once from the project and not tracked
        /// afterwards.
        /// </summary>
        public IsdPage3VM(Project project, IsdVM parent, int channelindex0, int channelindex1, int pagenumber)
        {
            _project = project;
            _parent = parent;
            _channelindex0 = channelindex0;
            _channelindex1 = channelindex1;
            _pageNumber = pagenumber;

            // Must run before UpdateInput, which writes into existing items rather than creating
            // them.
            InitCollection();

            if (channelindex0 >= 0)
            {
                UpdateInput(_Channel0, _channelindex0);
                // ISDDeviceNames is indexed by channel index, so it must hold an entry for every
                // non-negative index passed in.
                _Channel0Name = _project.ISDDeviceNames[_channelindex0];
                Channel0Visible = true;
            }
            if (channelindex1 >= 0)
            {
                UpdateInput(_Channel1, _channelindex1);
                _Channel1Name = _project.ISDDeviceNames[_channelindex1];
                Channel1Visible = true;
            }
            // Later edits to the project's ISD inputs reach this page through Project_IsdChanged.
            _project.IsdChanged += new EventHandler<IsdChangedEventArgs>(Project_IsdChanged);

            // Assigns the backing fields directly, so no change notifications are raised at
            // construction.
            _LiveModeOn = _DeviceInfoVisible = _SeriesVisible0 = _SeriesVisible1 = false;
            PowerupAck = project.PowerupAck;
        }

        #region Edit Project Inputs
        /// <summary>
        /// Creates the 32 item objects per slot once; every other method only changes their
        /// properties.
        /// </summary>
        private void InitCollection()
        {
            for (int i = 0; i < 32; i++)
            {
                _Channel0[i] = new IsdItem3();
                _Channel1[i] = new IsdItem3();
            }
        }

        /// <summary>
        /// Copies names and types from the project's input list for the given channel index into
        /// arr and hides the remaining items. With AutoConfig the list comes from ISDInputsArr2 and
        /// an empty name becomes a one-based default, so a third input without a name shows as
        /// Device3; without AutoConfig ISDInputsArr is used and names are copied as they are. The
        /// list must hold at most 32 entries, the size of arr.
        /// </summary>
        private void UpdateInput(IsdItem3[] arr, int index)
        {
            if (_project.AutoConfig)
            {
                for (int i = 0; i < _project.ISDInputsArr2[index].Count; i++)
                {
                    Model.ISDInput input = _project.ISDInputsArr2[index].ElementAt(i);
                    arr[i].Name = input.NodeName == "" ? "Device" + (i + 1) : input.NodeName;
                    arr[i].Type = input.NodeType;
                    arr[i].Visible = true;

                }
                // Items past the configured count are hidden but keep their old name and type
                // until they are written again.
                for (int i = _project.ISDInputsArr2[index].Count; i < 32; i++)
                {
                    arr[i].Visible = false;
                }
            }
            else
            {
                for (int i = 0; i < _project.ISDInputsArr[index].Count; i++)
                {
                    Model.ISDInput input = _project.ISDInputsArr[index].ElementAt(i);
                    arr[i].Name = input.NodeName;
                    arr[i].Type = input.NodeType;
                    arr[i].Visible = true;

                }
                for (int i = _project.ISDInputsArr[index].Count; i < 32; i++)
                {
                    arr[i].Visible = false;
                }
            }
        }

        /// <summary>
        /// Refreshes only the slot whose channel index equals e.Index; because of the else branch,
        /// when both slots show the same index only the first slot is refreshed. Slot visibility is
        /// taken from the ISDInputsArr count, so an empty input list hides the slot.
        /// </summary>
        private void Project_IsdChanged(object sender, IsdChangedEventArgs e)
        {
            if (_channelindex0 == e.Index)
            {
                UpdateInput(_Channel0, _channelindex0);
                Channel0Visible = _project.ISDInputsArr[_channelindex0].Count > 0;

                // Channel0 returns the same array instance, so this explicit notification is what
                // makes bindings re-read the changed items.
                RaisePropertyChanged("Channel0");
                RaisePropertyChanged("Channel0Visible");
                RaisePropertyChanged("IsEnabledChannel0");
            }
            else
                if (_channelindex1 == e.Index)
                {
                    UpdateInput(_Channel1, _channelindex1);
                    Channel1Visible = _project.ISDInputsArr[_channelindex1].Count > 0;

                    RaisePropertyChanged("Channel1");
                    RaisePropertyChanged("Channel1Visible");
                    RaisePropertyChanged("IsEnabledChannel1");
                }
        }
        #endregion

        #region Live Mode
        /// <summary>
        /// Stores the service and starts listening at once; it has to precede live messages because
        /// SetSeriesStatus and the selection setters reach the service through the stored field.
        /// </summary>
        public void SetLiveModeService(LiveMonitorService service)
        {
            _liveMonitorService = service;
            StartListen();
        }

        private void StartListen()
        {
            // Handlers are registered against this instance, so StopListen removes all three by
            // recipient and message type.
            MessengerInstance.Register<StateChangedIsdChannels4EventArgs>(this, ChannelsChanged);
            MessengerInstance.Register<StateChangedIsdChainInfoEventArgs>(this, ChainChanged);
            MessengerInstance.Register<StateChangedIsdDeviceEventArgs>(this, DeviceChanged);

            // Clears panels and selections, switches LiveModeOn on and zeroes the count-change
            // hold counters.
            Resetselections(true);
        }

        /// <summary>
        /// Stops message handling and switches live mode off; the service reference is kept.
        /// </summary>
        public void StopListen()
        {
            MessengerInstance.Unregister<StateChangedIsdChannels4EventArgs>(this);
            MessengerInstance.Unregister<StateChangedIsdChainInfoEventArgs>(this);
            MessengerInstance.Unregister<StateChangedIsdDeviceEventArgs>(this);

            Resetselections(false);
        }

        /// <summary>
        /// ResetVisibility runs before LiveModeOn changes, so the selection setters it triggers see
        /// the previous live-mode value: on StopListen they still forward the cleared selection's
        /// channel index to the service, while on a first StartListen live mode is still off and
        /// nothing is forwarded. The CountChangedDetected flags themselves are left as they are;
        /// only their counters restart.
        /// </summary>
        private void Resetselections(bool onoff)
        {
            ResetVisibility();

            LiveModeOn = onoff;

            timeCount0 = timeCount1 = 0;
        }

        /// <summary>
        /// Hides the device-info and series panels and clears both selections. The chained
        /// assignment sets CurrentIndexChannel1 first and then CurrentIndexChannel0, each through
        /// its setter, so each also runs the live-service forwarding.
        /// </summary>
        public void ResetVisibility()
        {
            DeviceInfoVisible = false;
            SeriesVisible0 = SeriesVisible1 = false;
            PressedSeries0 = PressedSeries1 = false;
            CurrentIndexChannel0 = CurrentIndexChannel1 = -1;
        }
        
        /// <summary>
        /// Handles a channel status message whose form is chosen by ChannelReceived: 1 carries all
        /// channels indexed by channel index, 2 carries channels 0 to 3, and 3 carries channels 4
        /// to 7 at positions 0 to 3. Any other value changes nothing. For each slot covered, the
        /// info is stored, slot summaries and series flags are derived, and per-item bits are
        /// applied.
        /// </summary>
        private void ChannelsChanged(StateChangedIsdChannels4EventArgs args)
        {
            bool channel0Res = false, channel1Res = false;

            if (args.ChannelReceived == 1) // ALL Channels
            {
                if (_channelindex0 >= 0)
                {
                    // The entry is taken by channel index, so the list must hold at least
                    // _channelindex0 + 1 entries.
                    _ChannelInfos[0] = args.ChannelInfos.ElementAt(_channelindex0).CreateCopy();
                    channel0Res = true;
                }
                if (_channelindex1 >= 0)
                {
                    _ChannelInfos[1] = args.ChannelInfos.ElementAt(_channelindex1).CreateCopy();
                    channel1Res = true;
                }
            }

            if (args.ChannelReceived == 2) // Chain 1 to 4
            {
                if (_channelindex0 >= 0 && _channelindex0 < 4)
                {
                    _ChannelInfos[0] = args.ChannelInfos.ElementAt(_channelindex0).CreateCopy();
                    channel0Res = true;
                }
                if (_channelindex1 >= 0 && _channelindex1 < 4)
                {
                    _ChannelInfos[1] = args.ChannelInfos.ElementAt(_channelindex1).CreateCopy();
                    channel1Res = true;
                }
            }

            if (args.ChannelReceived == 3) // Chain 5 to 8
            {
                if (_channelindex0 >= 4 && _channelindex0 < 8)
                {
                    // Positions in this message restart at zero, so channel index 6 reads element
                    // 6 % 4 = 2.
                    _ChannelInfos[0] = args.ChannelInfos.ElementAt(_channelindex0 % 4).CreateCopy();
                    channel0Res = true;
                }
                if (_channelindex1 >= 4 && _channelindex1 < 8)
                {
                    _ChannelInfos[1] = args.ChannelInfos.ElementAt(_channelindex1 % 4).CreateCopy();
                    channel1Res = true;
                }
            }

            if (channel0Res)
            {
                // A non-zero word means at least one item reports that state; for example a
                // ResetStatus of 0x4 sets Channel0Reset.
                Channel0Reset = _ChannelInfos[0].ResetStatus != 0;
                Channel0Marginal = _ChannelInfos[0].MarginalStatus != 0;
                Channel0Warning = _ChannelInfos[0].AlertStatus != 0;

                // Must run before the fault summary and the mismatch test below, because it
                // updates the DeviceCountMismatch0, DeviceOrderMismatch0, NoDiagnosticData0 and
                // IncompatibleDevice0 fields they read.
                SetSeriesStatus(_ChannelInfos[0].SeriesStatus, 0);

                // The slot shows a fault for any item fault bit or for any of four series
                // conditions, even when FaultStatus is zero.
                Channel0Fault = _ChannelInfos[0].FaultStatus > 0 || DeviceCountMismatch0 || DeviceOrderMismatch0 || NoDiagnosticData0 || IncompatibleDevice0;

                // Per-item bits are applied only when the chain layout matches; on a count, order
                // or compatibility mismatch all item states are cleared instead and item
                // visibility is left as it was.
                if (!DeviceCountMismatch0 && !DeviceOrderMismatch0 && !IncompatibleDevice0)
                {
                    for (int i = 0; i < _ChannelInfos[0].Count; i++)
                    {
                        // Bit i of each status word belongs to item i, read through
                        // IsdPageVM.IsBitSet, so Count must not exceed the 32 items.
                        _Channel0[i].On = IsdPageVM.IsBitSet(_ChannelInfos[0].OnOffStatus, i);
                        _Channel0[i].Reset = IsdPageVM.IsBitSet(_ChannelInfos[0].ResetStatus, i);
                        _Channel0[i].Marginal = IsdPageVM.IsBitSet(_ChannelInfos[0].MarginalStatus, i);
                        _Channel0[i].Warning = IsdPageVM.IsBitSet(_ChannelInfos[0].AlertStatus, i);
                        _Channel0[i].Fault = IsdPageVM.IsBitSet(_ChannelInfos[0].FaultStatus, i);
                        _Channel0[i].ActuatorDetected = IsdPageVM.IsBitSet(_ChannelInfos[0].ActuatorRecognized, i);

                        _Channel0[i].Visible = true;
                    }
                    // Hides items past the reported or configured count, as worked out in
                    // SetItemInVisble.
                    SetItemInVisble(_Channel0, (int)_ChannelInfos[0].Count, _channelindex0);
                }
                else
                {
                    ResetChannel(_Channel0);
                }
            }

            if (channel1Res)
            {
                Channel1Reset = _ChannelInfos[1].ResetStatus != 0;
                Channel1Marginal = _ChannelInfos[1].MarginalStatus != 0;
                Channel1Warning = _ChannelInfos[1].AlertStatus != 0;

                SetSeriesStatus(_ChannelInfos[1].SeriesStatus, 1);

                Channel1Fault = _ChannelInfos[1].FaultStatus > 0 || DeviceCountMismatch1 || DeviceOrderMismatch1 || NoDiagnosticData1 || IncompatibleDevice1;

                if (!DeviceCountMismatch1 && !DeviceOrderMismatch1 && !IncompatibleDevice1)
                {
                    for (int i = 0; i < _ChannelInfos[1].Count; i++)
                    {
                        _Channel1[i].On = IsdPageVM.IsBitSet(_ChannelInfos[1].OnOffStatus, i);
                        _Channel1[i].Reset = IsdPageVM.IsBitSet(_ChannelInfos[1].ResetStatus, i);
                        _Channel1[i].Marginal = IsdPageVM.IsBitSet(_ChannelInfos[1].MarginalStatus, i);
                        _Channel1[i].Warning = IsdPageVM.IsBitSet(_ChannelInfos[1].AlertStatus, i);
                        _Channel1[i].Fault = IsdPageVM.IsBitSet(_ChannelInfos[1].FaultStatus, i);
                        _Channel1[i].ActuatorDetected = IsdPageVM.IsBitSet(_ChannelInfos[1].ActuatorRecognized, i);
                    }
                    SetItemInVisble(_Channel1, (int)_ChannelInfos[1].Count, _channelindex1);
                }
                else
                {
                    ResetChannel(_Channel1);
                }
            }

        }

        /// <summary>
        /// Hides items from a start position to the end of the array. With AutoConfig the start is
        /// the reported count; otherwise it is the larger of the reported count and the configured
        /// input count. Example without AutoConfig: 5 configured inputs and 3 reported devices
        /// start at 5, so items 3 and 4 keep their visibility; 7 reported devices start at 7.
        /// </summary>
        private void SetItemInVisble(IsdItem3[] chain, int initial, int index)
        {
            for (int i = _project.AutoConfig ? initial : (index >= 0 && initial >= _project.ISDInputsArr[index].Count) ? initial : _project.ISDInputsArr[index].Count; i < 32; i++)
            {
                chain[i].Visible = false;
            }
        }

        /// <summary>
        /// Clears every status flag on all 32 items without touching Name, Type or Visible.
        /// </summary>
        private void ResetChannel(IsdItem3[] channel)
        {
            for (int i = 0; i < 32; i++)
            {
                channel[i].On = false;
                channel[i].Reset = false;
                channel[i].Marginal = false;
                channel[i].Warning = false;
                channel[i].Fault = false;
                channel[i].ActuatorDetected = false;
            }
        }

        /// <summary>
        /// Decodes the series word into the fields of slot 0, or of slot 1 for any other channel
        /// value, raises notifications, and holds the count-changed flag. Trace: update 1 with the
        /// change bit sets CountChangedDetected and the counter to 1; updates 2, 3 and 4 raise the
        /// counter to 4 while the flag stays set; update 5 clears it and sets it again at once if
        /// the bit is still reported. While the flag is set and RootVM.IsSC10 is false, each update
        /// sends a chain request to the live service.
        /// </summary>
        private void SetSeriesStatus(uint status, int channel)
        {
            if (channel == 0)
            {
                bool changed0;
                // The out arguments write the backing fields directly, bypassing Set, so the
                // notifications below are raised by hand; the change bit goes to a local because
                // the property is driven by the hold counter instead.
                UpdateSeries(status, out _SeriesStatus0, out _DeviceCountMismatch0, out _DeviceOrderMismatch0, out _NoDiagnosticData0, out _IncompatibleDevice0, 
                    out _TerminatorMissing0, out _ActuatorNotTaught0, out _WrongActuator0, out _InternalSrfError0, out _OutputFaultDetected0, out _ChainChangedDetected0, out changed0, out _SeriesOssdStatus0);

                RaisePropertyChanged("IsEnabledChannel0");

                RaisePropertyChanged("NoDiagnosticData0");
                RaisePropertyChanged("CountChangedDetected0");
                RaisePropertyChanged("ChainChangedDetected0");
                RaisePropertyChanged("DeviceCountMismatch0");
                RaisePropertyChanged("DeviceOrderMismatch0");
                RaisePropertyChanged("IncompatibleDevice0");
                RaisePropertyChanged("TerminatorMissing0");
                RaisePropertyChanged("ActuatorNotTaught0");
                RaisePropertyChanged("WrongActuator0");
                RaisePropertyChanged("InternalSrfError0");
                RaisePropertyChanged("OutputFaultDetected0");
                RaisePropertyChanged("SeriesOssdStatus0");
                
                
                // Change bits arriving while the counter is between 1 and 3 are ignored; the flag
                // can restart only once the counter is back at zero.
                if (timeCount0 >= 4)
                {
                    CountChangedDetected0 = false;
                    timeCount0 = 0;
                }
                else if (timeCount0 > 0 && timeCount0 < 4)
                    timeCount0 ++;

                if (timeCount0 == 0 && changed0)
                {
                    CountChangedDetected0 = changed0;
                    timeCount0 ++;
                }
                
                // Reads the backing field, so the request repeats on every status update for as
                // long as the flag holds.
                if (_CountChangedDetected0 && !RootVM.IsSC10)
                {
                    // LiveChain receives the slot's channel index and the code 5;
                    // ReadChain0Command sends 4 for the same channel.
                    _liveMonitorService.ChainRequest = new LiveChain(_channelindex0, 5);
                }
            }
            else
            {
                // Mirrors the slot-0 branch with the second slot's fields, counter and channel
                // index.
                bool changed1;
                UpdateSeries(status, out _SeriesStatus1, out _DeviceCountMismatch1, out _DeviceOrderMismatch1, out _NoDiagnosticData1, out _IncompatibleDevice1,
                    out _TerminatorMissing1, out _ActuatorNotTaught1, out _WrongActuator1, out _InternalSrfError1, out _OutputFaultDetected1, out _ChainChangedDetected1, out changed1, out _SeriesOssdStatus1);

                RaisePropertyChanged("IsEnabledChannel1");

                RaisePropertyChanged("NoDiagnosticData1");
                RaisePropertyChanged("CountChangedDetected1");
                RaisePropertyChanged("ChainChangedDetected1");
                RaisePropertyChanged("DeviceCountMismatch1");
                RaisePropertyChanged("DeviceOrderMismatch1");
                RaisePropertyChanged("IncompatibleDevice1");
                RaisePropertyChanged("TerminatorMissing1");
                RaisePropertyChanged("ActuatorNotTaught1");
                RaisePropertyChanged("WrongActuator1");
                RaisePropertyChanged("InternalSrfError1");
                RaisePropertyChanged("OutputFaultDetected1");
                RaisePropertyChanged("SeriesOssdStatus1");

                if (timeCount1 >= 4)
                {
                    CountChangedDetected1 = false;
                    timeCount1 = 0;
                }
                else if (timeCount1 > 0 && timeCount1 < 4)
                    timeCount1 ++;

                if (timeCount1 == 0 && changed1)
                {
                    CountChangedDetected1 = changed1;
                    timeCount1 ++;
                }

                if (_CountChangedDetected1 && !RootVM.IsSC10)
                {
                    _liveMonitorService.ChainRequest = new LiveChain(_channelindex1, 5);
                }
            }
        }
        
        /// <summary>
        /// Splits the series status word by bit position: 0 count mismatch, 1 order mismatch, 2 no
        /// diagnostic data, 4 incompatible device, 5 terminator missing, 6 actuator not taught, 7
        /// wrong actuator, 8 internal SRF error, 9 output fault, 10 chain changed, 11 count
        /// changed, 12 OSSD status. Bit 3 is not read. A localized message is then built by
        /// concatenating the texts of the set flags without separators.
        /// </summary>
        private void UpdateSeries(uint status,
                                  out string statusstr,
                                  out bool DeviceCountMismatch, 
                                  out bool DeviceOrderMismatch,
                                  out bool NoDiagnosticData,
                                  out bool IncompatibleDevice,
                                  out bool TerminatorMissing,
                                  out bool ActuatorNotTaught,
                                  out bool WrongActuator,
                                  out bool InternalSrfError,
                                  out bool OutputFaultDetcted,
                                  out bool ChainChangedDetected, 
                                  out bool CountChangedDetected,
                                  out bool SeriesOssdStatus)
        {
            DeviceCountMismatch = IsdPageVM.IsBitSet(status, 0);

            DeviceOrderMismatch = IsdPageVM.IsBitSet(status, 1);

            NoDiagnosticData = IsdPageVM.IsBitSet(status, 2);

            IncompatibleDevice = IsdPageVM.IsBitSet(status, 4);

            TerminatorMissing = IsdPageVM.IsBitSet(status, 5);

            ActuatorNotTaught = IsdPageVM.IsBitSet(status, 6);

            WrongActuator = IsdPageVM.IsBitSet(status, 7);

            InternalSrfError = IsdPageVM.IsBitSet(status, 8);

            OutputFaultDetcted = IsdPageVM.IsBitSet(status, 9);

            ChainChangedDetected = IsdPageVM.IsBitSet(status, 10);

            CountChangedDetected = IsdPageVM.IsBitSet(status, 11);

	        SeriesOssdStatus = IsdPageVM.IsBitSet(status, 12);

            // Text order differs from bit order: with bits 0 and 2 set the string is the
            // no-diagnostic-data text followed by the count-mismatch text. The OSSD bit adds no
            // text, and a word with none of the listed bits gives an empty string.
            CultureInfo culture = RootVM.CurrentLanguage;
            statusstr = "";
            statusstr += NoDiagnosticData ? (string)Language.Translations.Current[culture][Language.TextKey.NoDiagnosticData] : "";
            statusstr += CountChangedDetected ? (string)Language.Translations.Current[culture][Language.TextKey.CountChangedDetected] : "";
            statusstr += ChainChangedDetected ? (string)Language.Translations.Current[culture][Language.TextKey.ChainChangedDetected] : "";
            statusstr += DeviceCountMismatch ? (string)Language.Translations.Current[culture][Language.TextKey.DeviceCountMismatch] : "";
            statusstr += DeviceOrderMismatch ? (string)Language.Translations.Current[culture][Language.TextKey.DeviceOrderMismatch] : "";
            statusstr += TerminatorMissing ? (string)Language.Translations.Current[culture][Language.TextKey.TerminatorMissing] : "";
            statusstr += ActuatorNotTaught ? (string)Language.Translations.Current[culture][Language.TextKey.ActuatorNotTaught] : "";
            statusstr += WrongActuator ? (string)Language.Translations.Current[culture][Language.TextKey.WrongActuator] : "";
            statusstr += InternalSrfError ? (string)Language.Translations.Current[culture][Language.TextKey.InternalSrfError] : "";
            statusstr += OutputFaultDetcted ? (string)Language.Translations.Current[culture][Language.TextKey.OutputFaultDetected] : "";
        }

        /// <summary>
        /// Sets every device-info string to a dash, the same placeholder DeviceChanged uses and the
        /// DeviceID getter passes through unchanged.
        /// </summary>
        private void ResetAdvanceData()
        {
            BE = CE = RES = EF = DeviceID =  RFIDExp = RFIDRec = ADC_Dist = CompanyRec = RB = BB = FB = QS = E2 = E1 = LS = UW = UF = Q2 = Q1 = MF = MQ = MS = RS = HC = RemTeach = CounterQ = CounterVu = CounterBB = ADC_Temp = ADC_Supply = CompanyExp = SRFErrorA = SRFErrorB = "―";
        }

        /// <summary>
        /// Chooses the labels for the FB and BB rows: two specific texts in the door-switch case,
        /// otherwise the protective-device text with " 1" or " 2" appended.
        /// </summary>
        private void SetFBandBB_Labels(Boolean isDoorSwitch)
        {
            CultureInfo culture = RootVM.CurrentLanguage;

            if (isDoorSwitch)
            {
                FB_Label = (string)Language.Translations.Current[culture][Language.TextKey.DS_ss];
                BB_Label = (string)Language.Translations.Current[culture][Language.TextKey.ResetButtonEDM];
            }
            else
            {
                FB_Label = Language.Translations.Current[culture][Language.TextKey.ProtectiveDevice] + " 1";
                BB_Label = Language.Translations.Current[culture][Language.TextKey.ProtectiveDevice] + " 2";
            }
        }

        /// <summary>
        /// Fills the device-info panel from a device message. Channel and offset are stored
        /// zero-based and read one-based, so channel 0 displays as 1. DeviceID is stored as decimal
        /// text and turned into a device label by its getter.
        /// </summary>
        private void DeviceChanged(StateChangedIsdDeviceEventArgs args)
        {
            IsdDeviceInfo _DeviceInfo = args.DeviceInfo;

            DeviceChannel = _DeviceInfo.Channel;
            DeviceOffset = _DeviceInfo.DeviceOffset;
            DeviceID = _DeviceInfo.DeviceId.ToString();
            // Only ID 1 takes the door-switch path, which fills RB, distance and the company and
            // RFID fields; any other ID shows a dash in those fields.
            Boolean isDoorSwitch = (_DeviceInfo.DeviceId == 0x01) ? true : false;

            EF = _DeviceInfo.EF.ToString();
            RES = _DeviceInfo.RES.ToString();
            BE = _DeviceInfo.BE.ToString();
            CE = _DeviceInfo.CE.ToString();
            SetFBandBB_Labels(isDoorSwitch);

            if (isDoorSwitch)
            {
                FB = _DeviceInfo.FB.ToString();
                BB = _DeviceInfo.BB.ToString();
                RB = _DeviceInfo.RB.ToString();
                // The converted distance gets a millimetre suffix.
                ADC_Dist = IsdPageVM.ConvertDistance(_DeviceInfo.ADC_Dist) + " mm";
                // X4 gives four uppercase hex digits with leading zeros, so 42 becomes 002A.
                CompanyRec = _DeviceInfo.CompanyRec.ToString("X4");
                RFIDExp = _DeviceInfo.RFIDExp.ToString("X4");
                RFIDRec = _DeviceInfo.RFIDRec.ToString("X4");
            }
            else
            {
                FB = _DeviceInfo.FB.ToString();
                BB = _DeviceInfo.BB.ToString();
                RB = ADC_Dist = CompanyRec = RFIDExp = RFIDRec = "―";
            }
            QS = _DeviceInfo.QS.ToString();
            E2 = _DeviceInfo.E2.ToString();
            E1 = _DeviceInfo.E1.ToString();
            LS = _DeviceInfo.LS.ToString();
            UW = _DeviceInfo.UW.ToString();
            UF = _DeviceInfo.UF.ToString();
            Q2 = _DeviceInfo.Q2.ToString();
            Q1 = _DeviceInfo.Q1.ToString();
            MF = _DeviceInfo.MF.ToString();
            MQ = _DeviceInfo.MQ.ToString();
            MS = _DeviceInfo.MS.ToString();
            RS = _DeviceInfo.RS.ToString();
            HC = _DeviceInfo.HC.ToString();
            RemTeach = _DeviceInfo.RemTeach.ToString();
            CounterBB = _DeviceInfo.CounterBB.ToString();
            CultureInfo culture = RootVM.CurrentLanguage;
            string labelUnset = (string)Language.Translations.Current[culture][Language.TextKey.Unset];
            // Values above 20 show the localized Unset text; for example 5 shows "5 min." and 21
            // shows the Unset text.
            CounterQ = _DeviceInfo.CounterQ > 20 ? labelUnset : _DeviceInfo.CounterQ.ToString() + " min.";
            CounterVu = _DeviceInfo.CounterVu.ToString();
            // The raw temperature is multiplied by four before IsdPageVM.ConvertTemp, and " C" is
            // appended.
            ADC_Temp = IsdPageVM.ConvertTemp(_DeviceInfo.ADC_Temp * 4) + " C";
            // The supply reading is multiplied by 0.1835 and shown with one decimal in the current
            // culture, so a reading of 130 gives 23.855 and displays as 23.9 V.
            ADC_Supply = String.Format("{0:0.0} V", 0.1835 * _DeviceInfo.ADC_Supply);
            CompanyExp = _DeviceInfo.CompanyExp.ToString("X4");
            SRFErrorA = _DeviceInfo.SRFErrorA.ToString("X4");
            SRFErrorB = _DeviceInfo.SRFErrorB.ToString("X4");
        }

        /// <summary>
        /// Applies a chain layout message to the slot whose channel index equals ChainIndex; if
        /// both slots show that index the second slot wins, and messages for other chains are
        /// ignored. Types go through ConvertType, existing names are kept and a null name becomes a
        /// one-based default such as Device4 for position 3. Items past the count are then hidden.
        /// </summary>
        private void ChainChanged(StateChangedIsdChainInfoEventArgs e)
        {
            IsdItem3[] chain = null;
            if (e.ChainInfo.ChainIndex == _channelindex0)
            {
                chain = _Channel0;
            }
            if (e.ChainInfo.ChainIndex == _channelindex1)
            {
                chain = _Channel1;
            }
            if (chain != null)
            {
                for(int i = 0; i < e.ChainInfo.Count; i++)
                {
                    chain[i].Type = ConvertType(e.ChainInfo.Types[i]);
                    chain[i].Name = chain[i].Name == null ? "Device" + (i+1) : chain[i].Name;
                    chain[i].Visible = true;
                }
                SetItemInVisble(chain, (int)e.ChainInfo.Count, e.ChainInfo.ChainIndex);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Read from the project on each access; nothing here raises a change notification for it.
        /// </summary>
        public bool ReversedOrder
        {
            get
            {
                return _project.ReversedOrder;
            }
        }

        /// <summary>
        /// Return the arrays themselves, so binders see in-place item changes only after a
        /// notification for Channel0 or Channel1.
        /// </summary>
        public IsdItem3[] Channel0
        {
            get { return _Channel0; }
        }
        public IsdItem3[] Channel1
        {
            get { return _Channel1; }
        }

        public Boolean Channel0Visible
        {
            get { return _Channel0Visible; }
            set { Set(() => Channel0Visible, ref _Channel0Visible, value); }
        }
        public Boolean Channel1Visible
        {
            get { return _Channel1Visible; }
            set { Set(() => Channel1Visible, ref _Channel1Visible, value); }
        }

        public String Channel0Name
        {
            get { return _Channel0Name; }
            set { Set(() => Channel0Name, ref _Channel0Name, value); }
        }
        public String Channel1Name
        {
            get { return _Channel1Name; }
            set { Set(() => Channel1Name, ref _Channel1Name, value); }
        }

        //Live Mode

        public Boolean DeviceInfoVisible
        {
            get { return _DeviceInfoVisible; }
            set { Set(() => DeviceInfoVisible, ref _DeviceInfoVisible, value); }
        }

        public Boolean SeriesVisible0
        {
            get { return _SeriesVisible0; }
            set { Set(() => SeriesVisible0, ref _SeriesVisible0, value); }
        }
        public Boolean SeriesVisible1
        {
            get { return _SeriesVisible1; }
            set { Set(() => SeriesVisible1, ref _SeriesVisible1, value); }
        }

        /// <summary>
        /// Created on first access and returned on later ones.
        /// </summary>
        public StandardCommand GetSeriesStatus0Command
        {
            get
            {
                if (_GetSeriesStatus0Command == null)
                    _GetSeriesStatus0Command = new StandardCommand(RequestSeries0);
                return _GetSeriesStatus0Command;
            }
        }
        public StandardCommand GetSeriesStatus1Command
        {
            get
            {
                if (_GetSeriesStatus1Command != null)
                    return _GetSeriesStatus1Command;
                return new StandardCommand(RequestSeries1);
            }
        }

        /// <summary>
        /// Opens the first slot's series panel and closes the others, only while live mode is on.
        /// Setting CurrentIndexChannel0 to -1 also clears the second slot's selection and, in live
        /// mode, sends the first slot's channel index to the service; since -1 does not open device
        /// info, the series panel stays visible.
        /// </summary>
        private void RequestSeries0()
        {
            if (!_LiveModeOn)
                return;

            DeviceInfoVisible = false;

            SeriesVisible1 = false;
            SeriesVisible0 = true;

            PressedSeries0 = true;
            PressedSeries1 = false;

            CurrentIndexChannel0 = -1;
        }
        /// <summary>
        /// Counterpart for the second slot, clearing its own selection through
        /// CurrentIndexChannel1.
        /// </summary>
        private void RequestSeries1()
        {
            if (!_LiveModeOn)
                return;

            DeviceInfoVisible = false;

            SeriesVisible1 = true;
            SeriesVisible0 = false;
    
            PressedSeries0 = false;
            PressedSeries1 = true;

            CurrentIndexChannel1 = -1;
        }

        /// <summary>
        /// A new command is created on every read; it hides all three panels but leaves selections
        /// and pressed states as they are.
        /// </summary>
        public StandardCommand CloseSeriesStatusCommand
        {
            get
            {
                return new StandardCommand(() =>
                {
                    DeviceInfoVisible = false;
                    SeriesVisible0 = false;
                    SeriesVisible1 = false;
                });
            }
        }
        public StandardCommand CloseDeviceInfoCommand
        {
            get
            {
                return new StandardCommand(() =>
                {
                    DeviceInfoVisible = false;
                });
            }
        }

        /// <summary>
        /// One-based channel number for display; an empty slot's -1 shows as 0.
        /// </summary>
        public int Channelindex0
        {
            get
            {
                return (_channelindex0 + 1);
            }
        }
        public int Channelindex1
        {
            get
            {
                return (_channelindex1 + 1);
            }
        }
        /// <summary>
        /// Selecting an item in the first slot clears the second slot's selection, opens device
        /// info for a value of zero or more, and in live mode points the service at this slot's
        /// channel and, for a non-negative value, at the selected device. Every assignment
        /// notifies, even when the value is unchanged.
        /// </summary>
        public int CurrentIndexChannel0
        {
            get { return _CurrentIndexChannel0; }
            set
            {
                _CurrentIndexChannel0 = value;
                RaisePropertyChanged("CurrentIndexChannel0");
                if (_CurrentIndexChannel1 != -1)
                {
                    _CurrentIndexChannel1 = -1;
                    RaisePropertyChanged("CurrentIndexChannel1");
                }

                CurrentIndexLiveOnAction(value);

                if (_liveMonitorService != null && LiveModeOn)
                {
                    _liveMonitorService.IsdChannelIndex = (uint)_channelindex0;
                    if (_CurrentIndexChannel0 >= 0)
                    {
                        _liveMonitorService.IsdDeviceIndex = (uint)_CurrentIndexChannel0;
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as CurrentIndexChannel0 with the slots swapped.
        /// </summary>
        public int CurrentIndexChannel1
        {
            get { return _CurrentIndexChannel1; }
            set
            {
                _CurrentIndexChannel1 = value;
                RaisePropertyChanged("CurrentIndexChannel1");
                if (_CurrentIndexChannel0 != -1)
                {
                    _CurrentIndexChannel0 = -1;
                    RaisePropertyChanged("CurrentIndexChannel0");
                }

                CurrentIndexLiveOnAction(value);

                if (_liveMonitorService != null && LiveModeOn)
                {
                    _liveMonitorService.IsdChannelIndex = (uint)_channelindex1;
                    if (_CurrentIndexChannel1 >= 0)
                    {
                        _liveMonitorService.IsdDeviceIndex = (uint)_CurrentIndexChannel1;
                    }
                }
            }
        }

        /// <summary>
        /// For a selection of zero or more shows device info and closes both series panels and
        /// pressed states; -1 changes nothing, so clearing a selection leaves device info open.
        /// </summary>
        private void CurrentIndexLiveOnAction(int v)
        {
            if (v >= 0)
            {
                DeviceInfoVisible = true;

                SeriesVisible0 = false;
                SeriesVisible1 = false;

                PressedSeries0 = false;
                PressedSeries1 = false;
            }
        }

        public Boolean PressedSeries0
        {
            get { return _PressedSeries0; }
            set { Set(() => PressedSeries0, ref _PressedSeries0, value); }
        }
        public Boolean PressedSeries1
        {
            get { return _PressedSeries1; }
            set { Set(() => PressedSeries1, ref _PressedSeries1, value); }
        }

        #region Series Status
        /// <summary>
        /// Also notifies under the name Channel0OnOffReset whenever it is assigned.
        /// </summary>
        public Boolean Channel0Reset
        {
            get { return _Channel0Reset; }
            set
            {
                Set(() => Channel0Reset, ref _Channel0Reset, value);
                RaisePropertyChanged("Channel0OnOffReset");
            }
        }
        public Boolean Channel1Reset
        {
            get { return _Channel1Reset; }
            set
            {
                Set(() => Channel1Reset, ref _Channel1Reset, value);
                RaisePropertyChanged("Channel1OnOffReset");
            }
        }
        public Boolean Channel0Marginal
        {
            get { return _Channel0Marginal; }
            set { Set(() => Channel0Marginal, ref _Channel0Marginal, value); }
        }
        public Boolean Channel1Marginal
        {
            get { return _Channel1Marginal; }
            set { Set(() => Channel1Marginal, ref _Channel1Marginal, value); }
        }
        public Boolean Channel0Warning
        {
            get { return _Channel0Warning;}
            set { Set(() => Channel0Warning, ref _Channel0Warning, value); }
        }
        public Boolean Channel1Warning
        {
            get { return _Channel1Warning; }
            set { Set(() => Channel1Warning, ref _Channel1Warning, value); }
        }
        public Boolean Channel0Fault
        {
            get { return _Channel0Fault; }
            set { Set(() => Channel0Fault, ref _Channel0Fault, value); }
        }
        public Boolean Channel1Fault
        {
            get { return _Channel1Fault; }
            set { Set(() => Channel1Fault, ref _Channel1Fault, value); }
        }

        public String SeriesStatus0
        {
            get { return _SeriesStatus0;}
            set { Set(() => SeriesStatus0, ref _SeriesStatus0, value); }
        }
        public String SeriesStatus1
        {
            get { return _SeriesStatus1; }
            set { Set(() => SeriesStatus1, ref _SeriesStatus1, value); }
        }

        public bool DeviceCountMismatch0
        {
            get { return _DeviceCountMismatch0; }
            set { Set(() => DeviceCountMismatch0, ref _DeviceCountMismatch0, value); }
        }
        /// <summary>
        /// Text form of the flag, computed on each read.
        /// </summary>
        public string DeviceCountMismatch0String
        {
            get { return _DeviceCountMismatch0.ToString(); }
        }
        public bool DeviceOrderMismatch0
        {
            get { return _DeviceOrderMismatch0; }
            set { Set(() => DeviceOrderMismatch0, ref _DeviceOrderMismatch0, value); }
        }
        public string DeviceOrderMismatch0String
        {
            get { return _DeviceOrderMismatch0.ToString(); }
        }
        public bool NoDiagnosticData0
        {
            get { return _NoDiagnosticData0; }
            set { Set(() => NoDiagnosticData0, ref _NoDiagnosticData0, value); }
        }

        public bool IncompatibleDevice0
        {
            get { return _IncompatibleDevice0; }
            set { Set(() => IncompatibleDevice0, ref _IncompatibleDevice0, value); }
        }
        public bool TerminatorMissing0
        {
            get { return _TerminatorMissing0; }
            set { Set(() => TerminatorMissing0, ref _TerminatorMissing0, value); }
        }
        public string TerminatorMissing0String
        {
            get { return _TerminatorMissing0.ToString(); }
        }
        public bool ActuatorNotTaught0
        {
            get { return _ActuatorNotTaught0; }
            set { Set(() => ActuatorNotTaught0, ref _ActuatorNotTaught0, value); }
        }
        public string ActuatorNotTaught0String
        {
            get { return _ActuatorNotTaught0.ToString(); }
        }
        public bool WrongActuator0
        {
            get { return _WrongActuator0; }
            set { Set(() => WrongActuator0, ref _WrongActuator0, value); }
        }
        public string WrongActuator0String
        {
            get { return _WrongActuator0.ToString(); }
        }
        public bool InternalSrfError0
        {
            get { return _InternalSrfError0; }
            set { Set(() => InternalSrfError0, ref _InternalSrfError0, value); }
        }
        public string InternalSrfError0String
        {
            get { return _InternalSrfError0.ToString(); }
        }
        public bool OutputFaultDetected0
        {
            get { return _OutputFaultDetected0; }
            set { Set(() => OutputFaultDetected0, ref _OutputFaultDetected0, value); }
        }
        public string OutputFaultDetcted0String
        {
            get { return _OutputFaultDetected0.ToString(); }
        }
        public bool ChainChangedDetected0
        {
            get { return _ChainChangedDetected0; }
            set { Set(() => ChainChangedDetected0, ref _ChainChangedDetected0, value); }
        }
        public bool CountChangedDetected0
        {
            get { return _CountChangedDetected0; }
            set { Set(() => CountChangedDetected0, ref _CountChangedDetected0, value); }
        }

        public bool SeriesOssdStatus0
        {
            get { return _SeriesOssdStatus0; }
            set { Set(() => SeriesOssdStatus0, ref _SeriesOssdStatus0, value); }
        }

        public string SeriesOssdStatus0String
        {
            get { return _SeriesOssdStatus0.ToString(); }
        }

        public bool DeviceCountMismatch1
        {
            get { return _DeviceCountMismatch1; }
            set { Set(() => DeviceCountMismatch1, ref _DeviceCountMismatch1, value); }
        }
        public string DeviceCountMismatch1String
        {
            get { return _DeviceCountMismatch1.ToString(); }
        }
        public bool DeviceOrderMismatch1
        {
            get { return _DeviceOrderMismatch1; }
            set { Set(() => DeviceOrderMismatch1, ref _DeviceOrderMismatch1, value); }
        }
        public string DeviceOrderMismatch1String
        {
            get { return _DeviceOrderMismatch1.ToString(); }
        }
        public bool NoDiagnosticData1
        {
            get { return _NoDiagnosticData1; }
            set { Set(() => NoDiagnosticData1, ref _NoDiagnosticData1, value); }
        }
        public bool ChainChangedDetected1
        {
            get { return _ChainChangedDetected1; }
            set { Set(() => ChainChangedDetected1, ref _ChainChangedDetected1, value); }
        }
        public bool CountChangedDetected1
        {
            get { return _CountChangedDetected1; }
            set { Set(() => CountChangedDetected1, ref _CountChangedDetected1, value); }
        }

        /// <summary>
        /// Read from the project on each access.
        /// </summary>
        public Boolean Autoconfig
        {
            get
            {
                return _project.AutoConfig;
            }
        }

        public bool IncompatibleDevice1
        {
            get { return _IncompatibleDevice1; }
            set { Set(() => IncompatibleDevice1, ref _IncompatibleDevice1, value); }
        }

        public bool TerminatorMissing1
        {
            get { return _TerminatorMissing1; }
            set { Set(() => TerminatorMissing1, ref _TerminatorMissing1, value); }
        }
        public string TerminatorMissing1String
        {
            get { return _TerminatorMissing1.ToString(); }
        }

        public bool ActuatorNotTaught1
        {
            get { return _ActuatorNotTaught1; }
            set { Set(() => ActuatorNotTaught1, ref _ActuatorNotTaught1, value); }
        }
        public string ActuatorNotTaught1String
        {
            get { return _ActuatorNotTaught1.ToString(); }
        }

        public bool WrongActuator1
        {
            get { return _WrongActuator1; }
            set { Set(() => WrongActuator1, ref _WrongActuator1, value); }
        }
        public string WrongActuator1String
        {
            get { return _WrongActuator1.ToString(); }
        }

        public bool InternalSrfError1
        {
            get { return _InternalSrfError1; }
            set { Set(() => InternalSrfError1, ref _InternalSrfError1, value); }
        }
        public string InternalSrfError1String
        {
            get { return _InternalSrfError1.ToString(); }
        }

        public bool OutputFaultDetected1
        {
            get { return _OutputFaultDetected1; }
            set { Set(() => OutputFaultDetected1, ref _OutputFaultDetected1, value); }
        }
        public string OutputFaultDetcted1String
        {
            get { return _OutputFaultDetected1.ToString(); }
        }

        public bool SeriesOssdStatus1
        {
            get { return _SeriesOssdStatus1; }
            set { Set(() => SeriesOssdStatus1, ref _SeriesOssdStatus1, value); }
        }

        public string SeriesOssdStatus1String
        {
            get { return _SeriesOssdStatus1.ToString(); }
        }


        #endregion

        #region Device Info
        /// <summary>
        /// Stores the zero-based value and returns it plus one, so channel 0 reads as 1; Set
        /// compares the incoming value with the stored zero-based field.
        /// </summary>
        public uint DeviceChannel
        {
            get { return _deviceChannel + 1; }
            set { Set(() => DeviceChannel, ref _deviceChannel, value); }
        }
        /// <summary>
        /// Same zero-based storage and one-based reading as DeviceChannel.
        /// </summary>
        public uint DeviceOffset
        {
            get { return _deviceOffset + 1; }
            set { Set(() => DeviceOffset, ref _deviceOffset, value); }
        }
        public string EF
        {
            get { return _EF; }
            set { Set(() => EF, ref _EF, value); }
        }
        public string RES
        {
            get { return _RES; }
            set { Set(() => RES, ref _RES, value); }
        }
        public string BE
        {
            get { return _BE; }
            set { Set(() => BE, ref _BE, value); }
        }
        public string CE
        {
            get { return _CE; }
            set { Set(() => CE, ref _CE, value); }
        }
        public string FB
        {
            get { return _FB; }
            set { Set(() => FB, ref _FB, value); }
        }
        public string BB
        {
            get { return _BB; }
            set { Set(() => BB, ref _BB, value); }
        }
        public string FB_Label
        {
            get { return _FB_Label; }
            set { Set(() => FB_Label, ref _FB_Label, value); }
        }
        public string BB_Label
        {
            get { return _BB_Label; }
            set { Set(() => BB_Label, ref _BB_Label, value); }
        }
        public string RB
        {
            get { return _RB; }
            set { Set(() => RB, ref _RB, value); }
        }

        public string QS
        {
            get { return _QS; }
            set { Set(() => QS, ref _QS, value); }
        }
        public string E2
        {
            get { return _E2; }
            set { Set(() => E2, ref _E2, value); }
        }
        public string E1
        {
            get { return _E1; }
            set { Set(() => E1, ref _E1, value); }
        }
        public string LS
        {
            get { return _LS; }
            set { Set(() => LS, ref _LS, value); }
        }
        public string UW
        {
            get { return _UW; }
            set { Set(() => UW, ref _UW, value); }
        }
        public string UF
        {
            get { return _UF; }
            set { Set(() => UF, ref _UF, value); }
        }
        public string Q2
        {
            get { return _Q2; }
            set { Set(() => Q2, ref _Q2, value); }
        }
        public string Q1
        {
            get { return _Q1; }
            set { Set(() => Q1, ref _Q1, value); }
        }
        public string MF
        {
            get { return _MF; }
            set { Set(() => MF, ref _MF, value); }
        }
        public string MQ
        {
            get { return _MQ; }
            set { Set(() => MQ, ref _MQ, value); }
        }
        public string MS
        {
            get { return _MS; }
            set { Set(() => MS, ref _MS, value); }
        }
        public string RS
        {
            get { return _RS; }
            set { Set(() => RS, ref _RS, value); }
        }
        public string HC
        {
            get { return _HC; }
            set { Set(() => HC, ref _HC, value); }
        }
        public string RemTeach
        {
            get { return _RemTeach; }
            set { Set(() => RemTeach, ref _RemTeach, value); }
        }
        /// <summary>
        /// Maps the stored decimal ID to a localized label: 1, 7 and 9 have texts, the dash
        /// placeholder is returned as is, and any other value, including null, gives Unknown.
        /// </summary>
        public string DeviceID
        {
            get 
            {
                switch (_DeviceID)
                {
                    case "1":
                     return (string)Language.Translations.Current[RootVM.CurrentLanguage][Language.TextKey.DoorSwitch];
                    case "7":
                        return (string)Language.Translations.Current[RootVM.CurrentLanguage][Language.TextKey.VerticalLightCurtain];
                    case "9":
                        return (string)Language.Translations.Current[RootVM.CurrentLanguage][Language.TextKey.GeneralDevice];
                    case "―":
                        return "―";
                    default:
                        return "Unknown";
                }
            }
            set { Set(() => DeviceID, ref _DeviceID, value); }
        }
        public string CounterBB
        {
            get { return _CounterBB; }
            set { Set(() => CounterBB, ref _CounterBB, value); }
        }
        public string CounterQ
        {
            get { return _CounterQ; }
            set { Set(() => CounterQ, ref _CounterQ, value); }
        }
        public string CounterVu
        {
            get { return _CounterVu; }
            set { Set(() => CounterVu, ref _CounterVu, value); }
        }
        public string ADC_Temp
        {
            get { return _ADC_Temp; }
            set { Set(() => ADC_Temp, ref _ADC_Temp, value); }
        }
        public string ADC_Dist
        {
            get { return _ADC_Dist; }
            set { Set(() => ADC_Dist, ref _ADC_Dist, value); }
        }
        public string ADC_Supply
        {
            get { return _ADC_Supply; }
            set { Set(() => ADC_Supply, ref _ADC_Supply, value); }
        }
        public string CompanyExp
        {
            get { return _CompanyExp; }
            set { Set(() => CompanyExp, ref _CompanyExp, value); }
        }
        public string CompanyRec
        {
            get { return _CompanyRec; }
            set { Set(() => CompanyRec, ref _CompanyRec, value); }
        }
        public string RFIDExp
        {
            get { return _RFIDExp; }
            set { Set(() => RFIDExp, ref _RFIDExp, value); }
        }
        public string RFIDRec
        {
            get { return _RFIDRec; }
            set { Set(() => RFIDRec, ref _RFIDRec, value); }
        }

        public string SRFErrorA
        {
            get { return _SRFErrorA; }
            set { Set(() => SRFErrorA, ref _SRFErrorA, value); }
        }
        public string SRFErrorB
        {
            get { return _SRFErrorB; }
            set { Set(() => SRFErrorB, ref _SRFErrorB, value); }
        }
        #endregion

        /// <summary>
        /// Switched on by StartListen and off by StopListen; while it is off RequestSeries0 and
        /// RequestSeries1 return early and selection changes are not forwarded to the service.
        /// </summary>
        public Boolean LiveModeOn
        {
            get { return _LiveModeOn; }
            set { Set(() => LiveModeOn, ref _LiveModeOn, value); }
        }
        public int PageNumber
        {
            get { return _pageNumber; }
            private set { Set(() => PageNumber, ref _pageNumber, value); }
        }

        /// <summary>
        /// Plain auto-property without notification, taken from the project at construction.
        /// </summary>
        public bool PowerupAck
        {
            get;
            set;
        }

        /// <summary>
        /// Each execution asks the live service for the first slot's chain with code 4, so
        /// SetLiveModeService must have run before it is used.
        /// </summary>
        public StandardCommand ReadChain0Command
        {
            get
            {
                if (_ReadChain0Command != null)
                    return _ReadChain0Command;
                return new StandardCommand(() =>
                {
                    _liveMonitorService.ChainRequest = new LiveChain(_channelindex0, 4);
                });
            }
        }

        public StandardCommand ReadChain1Command
        {
            get
            {
                if (_ReadChain1Command != null)
                    return _ReadChain1Command;
                return new StandardCommand(() =>
                {
                    _liveMonitorService.ChainRequest = new LiveChain(_channelindex1, 4);
                });
            }
        }

        /// <summary>
        /// A new command on every read, running ReadIsdChain.
        /// </summary>
        public StandardCommand ReadIsdChainCommand
        {
            get { return new StandardCommand(ReadIsdChain); }
        }

        StandardCommand _ReadChain0Command;
        StandardCommand _ReadChain1Command;

        /// <summary>
        /// Reads chain info from the connected device through RootVM.DeviceVM.Device with the
        /// argument 0x03 and, on success, applies the 32 returned types to the first slot's items.
        /// Names are not changed, and a failed read leaves the items as they were.
        /// </summary>
        private void ReadIsdChain()
        {
            Communication.ServiceResult<ReadIsdService> result = RootVM.DeviceVM.Device.ReadIsdChainInfo(0x03);

            if (result.Success)
            {
                for (int i = 0; i < 32; i++)
                {
                    if ((result.ReturnValue.IsdTypes[i]) == 0x00)      // no device connected
                    {
                        _Channel0[i].Visible = false;
                    }
                    else
                    {
                        _Channel0[i].Type = ConvertType(result.ReturnValue.IsdTypes[i]);
                        _Channel0[i].Visible = true;
                    }
                }
            }
        }


        /// <summary>
        /// Maps a raw type code to IsdNodeType: 1 to LightCurtain, 7 to Actuator and 9 to Other;
        /// any other code, including 0, falls back to LightCurtain.
        /// </summary>
        private static IsdNodeType ConvertType(int i)
        {
            switch (i)
            {
                case 1: return IsdNodeType.LightCurtain;
                case 7: return IsdNodeType.Actuator;
                case 9: return IsdNodeType.Other;
                default: return IsdNodeType.LightCurtain;
            }
        }
        #endregion

    }
}
