/*
 * Presents one safety output on a functional page. Its input points are merged from one collection
 * per input-direction node. Its name, delay, circuit-derived channel flags, availability and link
 * state are refreshed from the model whenever the base class reports an element update. A nested
 * LiveElementStateVM carries live device bits, and a messenger subscription keeps IsSelectedItem
 * in step with the page selection. The edit and select commands send messages about this output;
 * when it is unavailable, they instead target the status output sharing its first circuit
 * terminal, if one exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using log4net;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Command;
using CALVAVO.Common.Collections;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Functional
{
    public class SafetyOutputVM : FunctionalElementVM
    {
        private readonly IBulkObservableCollection<InputPointVM> _inputPoints;
        private readonly LiveElementStateVM _liveElementState;
        private bool _isSelectedItem;

        private DelayType _delayType;

        private TextVM _delayLabel;
        private string _name;
        private bool _isEnabled;
        private bool _isRelay;
        
        private bool _isSingleChannel;
        private bool _isSingleChannelRelay;
        private bool _isThreeChannelRelay;
        private bool _isLinked;
        private ICommand _editCommand;
        private ICommand _selectCommand;

        public SafetyOutputVM(SafetyOutput safetyOutput, FunctionalPageVM parent) : base(parent, new PageEntry(safetyOutput))
        {
            var nodes = safetyOutput.Properties.InputNodes.Where(n => n.NodeDirection == NodeDirection.INPUT);
            var points = safetyOutput.Properties.InputNodes.Where(n => n.NodeDirection == NodeDirection.INPUT)
                .Select(np => new NodeToPoints(np, parent.Project, safetyOutput, parent));
            // Only input-direction nodes contribute. Each NodeToPoints is itself a collection of
            // input points, and the union presents them all as one flat collection.
            _inputPoints = new UnionBulkObservableCollection<InputPointVM>(new BulkObservableCollection<IBulkObservableCollection<InputPointVM>>(points));
            // Both Count() calls enumerate the deferred LINQ queries again rather than reading the
            // built collection.
            _log.DebugFormat("[SafetyOutputVM.Ctr : {0}] _x = {1}", Name, nodes.Count());
            _log.DebugFormat("[SafetyOutputVM.Ctr : {0}] x = {1}", Name, points.Count());
            var count = _inputPoints.Count();
            _log.DebugFormat("[SafetyOutputVM.Ctr : {0}] Input Point VM: {1}", Name, count);
            MessengerInstance.Register<SelectionChangedMessage>(this, OnSelectionChanged);
            // Built from the base class's element, so live messages about this output's model
            // reach LiveElementState.
            _liveElementState = new LiveElementStateVM(_element);
        }

        private void OnSelectionChanged(SelectionChangedMessage msg)
        {
            // True when the model object, not this view model, is among the selected items.
            IsSelectedItem = msg.SelectedItems.Contains(SafetyOutput);
        }

        protected override void Element_Updated(object sender, EventArgs e)
        {
            base.Element_Updated(sender, e);

            Name = SafetyOutput.FullName;
            DelayType = SafetyOutput.Properties.OutputDelay.DelayType;
            DelayLabel = new TimeSpanTextVM(SafetyOutput.Properties.OutputDelay.DelayValue);
            // True only when DeviceState is exactly "LIVE". The false argument makes the
            // comparison case-sensitive, so "live" gives false.
            DisplayTimer = String.Compare(DeviceState, "LIVE", false) == 0;

            IsRelay = SafetyOutput is RelaySafetyOutput;

            // Both flags are cleared first; the two-channel output circuit types then set
            // IsSingleChannel, and Relay2Channel and Relay3Channel set IsThreeChannelRelay.
            IsSingleChannel = false;
            IsThreeChannelRelay = false;
            switch (SafetyOutput.Properties.Circuit.CircuitValue.Type)
            {
                case CircuitType.SOLID_STATE_OUTPUT_1A:
                case CircuitType.SOLID_STATE_OUTPUT_1B:
                case CircuitType.SOLID_STATE_OUTPUT_2A:
                case CircuitType.SOLID_STATE_OUTPUT_2B:
                case CircuitType.SOLID_STATE_OUTPUT_3A:
                case CircuitType.SOLID_STATE_OUTPUT_3B:
                case CircuitType.SOLID_STATE_OUTPUT_4A:
                case CircuitType.SOLID_STATE_OUTPUT_4B:
                    IsSingleChannel = true;
                    break;
                case CircuitType.RELAY_OUTPUT_2:
                case CircuitType.RELAY_OUTPUT_2_SC10:
                    IsThreeChannelRelay = true;
                    break;
                default:
                    IsSingleChannel = false;
                    break;
            }

            // Needs both a relay type and a circuit from the solid-state cases. For example, a
            // relay output on RELAY_OUTPUT_2 gives IsThreeChannelRelay true and this false.
            IsSingleChannelRelay = IsRelay && IsSingleChannel;

            IsEnabled = SafetyOutput.IsAvailable;
            // Linked whenever the selector holds any value, regardless of which output it names.
            IsLinked = SafetyOutput.Properties.LinkToSafetyOutputSelector.Value != null;
        }

        public DelayType DelayType
        {
            get { return _delayType; }
            set { Set(() => DelayType, ref _delayType, value); }
        }

        public TextVM DelayLabel
        {
            get { return _delayLabel; }
            set { Set(() => DelayLabel, ref _delayLabel, value); }
        }

        public SafetyOutput SafetyOutput
        {
            // The as cast yields null rather than throwing if the page entry holds another element
            // type.
            get { return _pageEntry.Element as SafetyOutput; }
        }

        public override IEnumerable<OutputNodeVM> OutputNodes
        {
            // A safety output exposes no output nodes, so nothing on the page is wired from it.
            get { yield break; }
        }

        public override int VisualRowSpan
        {
            // Occupies three rows in the page layout, against one for a virtual input.
            get { return 3; }
        }

        public string Name
        {
            get { return _name; }

            set { Set(() => Name, ref _name, value); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }

            set { Set(() => IsEnabled, ref _isEnabled, value); }
        }

        public bool IsSelectedItem
        {
            get { return _isSelectedItem; }
            set { Set(() => IsSelectedItem, ref _isSelectedItem, value); }
        }

        public bool IsRelay
        {
            get { return _isRelay; }
            set { Set(() => IsRelay, ref _isRelay, value); }
        }
        
        public bool IsSingleChannel
        {
            get { return _isSingleChannel; }
            set { Set(() => IsSingleChannel, ref _isSingleChannel, value); }
        }

        public bool IsSingleChannelRelay
        {
            get { return _isSingleChannelRelay; }

            set { Set(() => IsSingleChannelRelay, ref _isSingleChannelRelay, value); }
        }

        public bool IsThreeChannelRelay
        {
            get { return _isThreeChannelRelay; }

            set { Set(() => IsThreeChannelRelay, ref _isThreeChannelRelay, value); }
        }

        public bool IsLinked
        {
            get { return _isLinked; }

            set { Set(() => IsLinked, ref _isLinked, value); }
        }

        public IBulkObservableCollection<InputPointVM> InputPoints
        {
            get
            {
                var count = _inputPoints.Count();

                return _inputPoints;
            }
        }

        public LiveElementStateVM LiveElementState
        {
            get { return _liveElementState; }
        }

        public ICommand EditCommand
        {
            get
            {
                // Created on first access and reused afterwards, so bindings always see the same
                // command instance.
                if (_editCommand is null)
                {
                    _editCommand = new EditModeCommand(MessengerInstance, OnEdit);
                }

                return _editCommand;
            }
        }

        protected void OnEdit()
        {
            // When a status output has replaced this output, that status output is edited;
            // otherwise the safety output itself is.
            MessengerInstance.Send(new EditObjectMessage(ReplacingStatusOutput() ?? (object)SafetyOutput));
        }

        public ICommand SelectCommand
        {
            get
            {
                if (_selectCommand is null)
                {
                    _selectCommand = new StandardCommand(() =>
                    {
                        MessengerInstance.Send(new SelectItemMessage(ReplacingStatusOutput() ?? (object)SafetyOutput));
                    });
                }
                
                return _selectCommand;
            }
        }

        /// <summary>
        /// Returns null while the output is available. Otherwise it searches for a status output
        /// whose first circuit terminal equals this output's first terminal. Both circuits must
        /// list at least one terminal, since index 0 is read.
        /// </summary>
        private StatusOutput ReplacingStatusOutput()
        {
            if (IsEnabled)
            { // the safety output which is output of this status output replaced by
                return null;
            }

            Circuit circuit = SafetyOutput.Properties.Circuit;
            CALVAVO.Model.Terminals.Terminal outputTerminal = circuit.TerminalsValue[0];

            // FirstOrDefault picks the earliest match in module order and returns null when none
            // exists, which callers turn back into SafetyOutput with ??.
            return _parent.Project.StatusOutputsInModuleOrder.FirstOrDefault(
                st => st.Properties.Circuit.TerminalsValue[0] == outputTerminal);
        }

        /// <summary>
        /// One logger shared by all instances, used for the constructor's debug output.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SafetyOutputVM));
    }
}
