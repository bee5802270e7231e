using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using GalaSoft.MvvmLight.Messaging;

using log4net;
using log4net.Core;

using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    using CALVAVO.Model;
    using CALVAVO.Model.Element;
    using CALVAVO.Model.Property;
    using CALVAVO.Model.Query;
    using CALVAVO.Model.Terminals;
    
    public class EditPropertyCircuitVM : EditPropertyVM<Model.Property.Circuit>
        , IMultiSelection<CircuitType>
        , INotifyPropertyChanged
        , IMultiSelectionVerifier
    {
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private readonly Model.Property.Selections.Module _moduleProperty;
        private readonly EditPropertyModuleVM _moduleSelector;

        private bool _displayCircuitSelector = true;
        private bool _displayTerminals = true;

        private ICommand _resetTerminalAssignmentsCommand;

        private IEnumerable<CircuitType> possibleValuesEnabled;
        private Model.Module _currentModuleContext;
        private IEnumerable<EditPropertyCircuitTerminalVM> _terminals;
        private EditPropertyCircuitTerminalIsdVM _terminalIsd;

        public EditPropertyCircuitVM(EditPropertiesVM parent, Model.Property.Circuit property, Model.Property.Selections.Module moduleProperty)
            : base(parent, property)
        {
            _moduleProperty = moduleProperty;
            _moduleProperty.PropertyChanged += moduleProperty_PropertyChanged;

            property.PropertyChanged += circuitProperty_PropertyChanged;

            _parent.Project.ModuleTerminalsUsed += Project_ModuleTerminalsUsed;

            _parent.RequestCloseStart += RequestCloseStart;

            _moduleSelector = new EditPropertyModuleVM(parent, moduleProperty);

            this._currentModuleContext = _moduleProperty.Value;

            TerminalsReset();

            // Only show circuit properties on Safety Output dialog for Module based safety output types
            if (parent.ExistingElement != null)
            {
                // The circuit editor is hidden for existing solid-state and relay safety outputs.
                if (parent.ExistingElement is SolidStateSafetyOutput || parent.ExistingElement is RelaySafetyOutput)
                {
                    Visible = false;
                }
            }
        }

        public override IEnumerable<Model.Property.Base> PropertiesHandled()
        {
            return base.PropertiesHandled().Concat(_moduleSelector.PropertiesHandled());
        }

        private void RequestCloseStart(object sender, EventArgs e)
        {
            // This unsubscribes on close, because the project outlives the dialog and would
            // otherwise keep calling into this VM.
            _parent.Project.ModuleTerminalsUsed -= Project_ModuleTerminalsUsed;
        }

        private void Project_ModuleTerminalsUsed(object sender, ModuleTerminalsUsedEventArgs e)
        {
            // Any change to terminal usage in the project recomputes this element's assignments.
            ResetTerminalAssignments();
        }

        private void circuitProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // ISD circuits return before IsValidRecalc, since they may put one terminal on two
            // pins.
            SelectedValue = _property.CircuitValue.Type;

            // circuits are fine with duplicate terminals. IS04 pins 7 and 8 for example are both assigned to 3 for the ISD circuit
            if (_property.CircuitValue.Type == CircuitType.ISD_2_TERMINAL)
            {
                return;
            }

            var nonNullTerminals = Terminals.Select(t => t.CurrentValue).Where(t => t != null).Distinct().Count();
            var nonNullTerminalVMs = Terminals.Where(t => t.CurrentValue != null).Count();

            IsValidRecalc();
        }

        protected override IEnumerable<EditPropertyProblem> ValidationProblemsGenerate()
        {
            foreach (var item in base.ValidationProblemsGenerate())
            {
                yield return item; 
            }
            
            // Null slots are ignored. Any terminal that appears on two pins makes the counts
            // differ. For example, terminals A, A, B give 2 distinct against 3 non-null, which
            // reports a redefined terminal.
            var nonNullTerminals = (Terminals ?? Enumerable.Empty<EditPropertyCircuitTerminalVM>()).Select(t => t.CurrentValue).Where(t => t != null).Distinct().Count();
            var nonNullTerminalVMs = (Terminals ?? Enumerable.Empty<EditPropertyCircuitTerminalVM>()).Where(t => t.CurrentValue != null).Count();
            
            // verify that if we need duplicate terminals for a circuit, that we at least have it set up correctly
            if(nonNullTerminals != nonNullTerminalVMs)
            {
                yield return new EditPropertyProblem(new KeyTextVM(Language.TextKey.ExistingTerminalRedefined));
            }            
        }

        private void moduleProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CurrentModuleContext = _moduleProperty.Value;
        }

        private void TerminalsReset()
        {
            // ISD elements use a single terminal VM, so Terminals is left as it was and is not
            // rebuilt.
            if (this.ElementType == ElementType.SAFETY_INPUT_ISD_DEVICE)
            {
                this.TerminalIsd = new EditPropertyCircuitTerminalIsdVM(this, _moduleProperty.Value, CurrentCircuitDefinition());
                return;
            }
            
            var list = CurrentCircuitDefinition()
                .CircuitPins.Select((cd, i) => new EditPropertyCircuitTerminalVM(this, _moduleProperty.Value, CurrentCircuitDefinition(), i)).ToArray();

            this.Terminals = list;
            foreach (var terminal in list)
            {
                terminal.SetPossibleValues();
            }
        }

        private Model.CircuitDefinition CurrentCircuitDefinition()
        {
            // This throws InvalidOperationException if the current circuit type is not among
            // AllowableCircuits.
            return _property.AllowableCircuits.First(ac => ac.Type == _property.CircuitValue.Type);
        }

        public void ResetTerminalAssignments()
        {
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("ResetTerminalAssignments");
            }

            User user = null;
            if (Parent.ExistingElement != null)
            {
                user = ((CALVAVO.Model.Terminals.IUser)Parent.ExistingElement).TerminalUser;
            }
            var cd = _property.AllowableCircuits.First(d => d.Type == _property.CircuitValue.Type);

            // There is one slot per circuit pin. A slot stays null when no free terminal is found,
            // and the null is written to the property as is.
            var terminals = new Terminal[cd.Count];

            bool only1Terminal = false;
            bool trySharingTerminals = false;
            bool needsIn = false;

            // if this is a SC-10 project, we want to filter for I/0 terminals only, except for sharing cases.
            if (this.RootVM.IsSC10)
            {
                only1Terminal = _parent.Project.Modules[0].AvailableTerminals
                    .Where(t => t.TerminalFull == false)
                    .All(t=> t.PinID.Contains("IO"));
                trySharingTerminals = _parent.Project.Modules[0].AvailableTerminals
                       .Where(t => t.HasUsers == false).Count() == 2;
                // Counts every terminal whose pin ID contains "IN", used or not.
                needsIn = _parent.Project.Modules[0].AvailableTerminals.Where(t => t.PinID.Contains("IN")).Count() >= 2;
            }
            
            for (var i = 0; i < cd.Count; i++)
            {
                var pin = cd.CircuitPins[i];
                var availableTerminals = _parent.Project.QueryAvailableTerminals(_moduleProperty.Value, pin, user);

                // if SC-10 project, run alternate logic to select terminals first, which will make I/0 assignments as necessary and skip
                // any other terminals below
                if (this.RootVM.IsSC10)
                {
                    // Each rule below replaces freeTerminals outright rather than refining it.
                    // When several conditions hold, the last matching rule decides the order, so
                    // moving a block changes which preference wins.
                    var freeTerminals = availableTerminals.OrderBy(r => r.Value.TotalUsers).ToList();

                    // normally, we order by Total Users
                    if (availableTerminals.Any(r => r.Value.TotalUsers > 1))
                    {
                        freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).ToList();
                    }
                    
                    // try to terminals that are already in use / shared by someone
                    if (availableTerminals.Any(t => t.Value.TotalUsers >= 1))
                    {
                        // select I/0 terminals only if we have no non-I/0 terminal options or the terminal is an IO test terminal, which is also available in SC-10
                        if (_moduleProperty.Value.AvailableTerminals.Where(t => t.Type == TerminalType.INPUT || t.Type == TerminalType.CONVERTIBLE_ONLY).All(t => t.PinID.Contains("IO")))
                        {
                            freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).ToList();
                        }
                    }
                    // try sharing terminals, if that's an option
                    if (pin.Shareable & only1Terminal)
                    {
                        // Two stable sorts are chained, so the last one decides: terminals come
                        // out ordered by IsSharing first, and TotalUsers only breaks ties. For
                        // example, a sharing terminal with 1 user ranks ahead of a non-sharing one
                        // with 3 users.
                        freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).OrderByDescending(r => r.Value.IsSharing).ToList();
                    }
                    // when exactly two terminals are still unused, SIC-L/H pins prefer sharing
                    if (pin.Shareable & trySharingTerminals)
                    {
                        if (cd.Type == CircuitType.SICL || cd.Type == CircuitType.SICH)
                        {
                            // Same ordering as the only1Terminal case: sharing terminals first,
                            // then the most used.
                            freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).OrderByDescending(r => r.Value.IsSharing).ToList();
                        }
                    }
                    // for four pin circuits, when three input or test terminals are still unused, prefer the most used terminals
                    if (cd.CircuitPins.Count == 4)
                    {
                        // This counts unused input and test-point terminals across the whole
                        // module, not just the candidates for this pin.
                        if (_moduleProperty.Value.AvailableTerminals.Where(t => (t.Type == TerminalType.INPUT || t.Type == TerminalType.CONVERTIBLE_ONLY) && t.TotalUsers == 0).Count() == 3)
                        {
                            freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).ToList();
                        }
                    }

                    // for sharable SIC and output group pins, when only one unused input terminal is left, prefer the most used terminals
                    if (pin.Shareable)
                    {
                        if (cd.Type == CircuitType.SICL || cd.Type == CircuitType.SICH || cd.Type == CircuitType.OutputGroup)
                        {
                            // This reads the first module of the project, while the candidates
                            // come from the selected module.
                            if (_parent.Project.Modules[0].Terminals.AvailableTerminals.Where(t => t.Type == TerminalType.INPUT && !t.HasUsers).Count() == 1)
                            {
                                freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).ToList();

                                // swap the second choice with the last one
                                if (freeTerminals.Count > 2 & needsIn)
                                {
                                    // This swaps positions 1 and last and leaves the first choice
                                    // in place. For example, [a, b, c, d] becomes [a, d, c, b]. It
                                    // needs more than two entries, because with two the swap would
                                    // be a no-op.
                                    var first = freeTerminals[1];
                                    var last = freeTerminals[freeTerminals.Count - 1];
                                    freeTerminals[1] = last;
                                    freeTerminals[freeTerminals.Count - 1] = first;
                                }
                            }
                        }
                    }

                    // for sharable safety output pins with three terminal options, prefer the most used terminals
                    if (Parent.ElementDescriptor.ElementType == ElementType.SAFETY_OUTPUT_SOLID_STATE && pin.Shareable && availableTerminals.Count == 3)
                    {
                        freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).ToList();
                    }
                    // if this is an ISD, prefer the highest pin name first to prefer IS04
                    if (Parent.ElementDescriptor.ElementType == ElementType.SAFETY_INPUT_ISD_DEVICE && availableTerminals.Count > 1)
                    {
                        // Pin IDs are compared as strings, descending, so the ordering follows the
                        // string comparer rather than numeric pin order.
                        freeTerminals =
                            availableTerminals.OrderByDescending(r => r.Value.PinID).ToList();
                    }

                    // assign an available terminal - if this is a new safety outout, then use the preferred order from above
                    if (user == null || (user != null && pin.Shareable & only1Terminal)) {
                        foreach (var t in freeTerminals)
                        {
                            // This prevents one call from placing the same terminal on two pins of
                            // this circuit. If every candidate is already taken, the slot stays
                            // null.
                            if (!terminals.Contains(t.Value))
                            {
                                terminals[i] = t.Value;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // if this isn't a new safety output (has a "user"), then we're editing it, so take the terminals in their queried order
                        var defaultOption = availableTerminals.ToList();

                        foreach (var t in defaultOption)
                        {
                            if (!terminals.Contains(t.Value))
                            {
                                terminals[i] = t.Value;
                                break;
                            }
                        }
                    }
                }
                else // otherwise, if not SC-10, populate terminals as normal
                {
                    var freeTerminals = availableTerminals.ToList();

                    var hasSharableInputs = cd.CircuitPins.Any(p => p.Shareable);
                    var onlyHasInputs = availableTerminals.All(t => t.Value.Type == TerminalType.INPUT);

                    // if this is a <= SIL3 I channel, prefer terminals 1 or 2 (inputs) over 3 or 4 (test outputs), when there's a "hard" choice, so that we get better outcomes
                    // for active/passive tests. we still want the test terminal, but we really want the input terminals, because they can assess inputs faster, since they
                    // check 2 possible input states instead of 1 
                    if (hasSharableInputs & onlyHasInputs)
                    {
                        freeTerminals = availableTerminals.OrderByDescending(r => r.Value.IsSharing).ToList();
                    }

                    // assign an available terminal
                    foreach (var t in freeTerminals)
                    {
                        if (!terminals.Contains(t.Value))
                        {
                            terminals[i] = t.Value;
                            break;
                        }
                    }
                }
            }

            // an existing SC-10 element that keeps its circuit type keeps its terminals
            if (this.RootVM.IsSC10 && Parent.ExistingElement != null && cd.Type == Parent.ExistingElement.Properties.Circuit.CircuitValue.Type)
            {
                terminals = Parent.ExistingElement.Properties.Circuit.TerminalsValue.ToArray();
            }

            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("_property.TerminalsValue = {0}", string.Join(",", terminals.Select(t => t == null ? "NULL" : t.ToString()).ToArray()));
            }
            // Assigning TerminalsValue raises the circuit property's change notification, which
            // leads to circuitProperty_PropertyChanged and revalidation.
            _property.TerminalsValue = terminals.ToList();
        }

        /// <summary>
        /// This is a static counterpart of ResetTerminalAssignments for a property outside the
        /// dialog. It applies the same ordering rules without the ISD ordering, and it never
        /// restores an existing element's stored terminals.
        /// </summary>
        public static Model.Terminals.Terminal[] GetDefaultTerminals(Model.Property.Circuit circuitProperty, Model.Project project, Model.Module module)
        {
            User user = null;
            if (circuitProperty.Owner.Parent != null)
            {
                user = ((CALVAVO.Model.Terminals.IUser)circuitProperty.Owner.Parent).TerminalUser;
            }
            var cd = circuitProperty.AllowableCircuits.First(d => d.Type == circuitProperty.CircuitValue.Type);            

            var terminals = new Terminal[cd.Count];

            bool only1Terminal = false;
            bool trySharingTerminals = false;
            bool needsIn = false;
            // The sharing flags are computed only for projects with MasterId 4. For any other
            // project they stay false and the plain branch below runs.
            if (project.MasterId == 4)
            {
                only1Terminal = project.Modules[0].AvailableTerminals
                    .Where(t => t.TerminalFull == false)
                    .All(t => t.PinID.Contains("IO"));
                trySharingTerminals = project.Modules[0].AvailableTerminals
                       .Where(t => t.HasUsers == false).Count() == 2;
                needsIn = project.Modules[0].AvailableTerminals.Where(t => t.PinID.Contains("IN")).Count() >= 2;
            }


            for (var i = 0; i < cd.Count; i++)
            {
                var pin = cd.CircuitPins[i];
                var availableTerminals = project.QueryAvailableTerminals(module, pin, user);

                // if SC-10 project, run alternate logic to select terminals first, which will make I/0 assignments as necessary and skip
                // any other terminals below
                if (project.MasterId == 4)
                {
                   // Each following rule overwrites freeTerminals, so the last matching condition
                   // determines the final order.
                   var freeTerminals = availableTerminals.OrderBy(r => r.Value.TotalUsers).ToList();

                    // normally, we order by Total Users
                    if (availableTerminals.Any(r => r.Value.TotalUsers > 1))
                    {
                        freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).ToList();
                    }
                    
                    // try to terminals that are already in use / shared by someonee
                    if (availableTerminals.Any(t => t.Value.TotalUsers >= 1))
                    {
                        // select I/0 terminals only if we have no non-I/0 terminal options
                        if (module.AvailableTerminals.Where(t => t.Type == TerminalType.INPUT || t.Type == TerminalType.CONVERTIBLE_ONLY).All(t => t.PinID.Contains("IO")))
                        {
                            freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).ToList();
                        }
                    }
                    // try sharing terminals, if that's an option
                    if (pin.Shareable & only1Terminal)
                    {
                        // The chained sorts are stable, so IsSharing is the primary key and
                        // TotalUsers only orders terminals with equal IsSharing.
                        freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).OrderByDescending(r => r.Value.IsSharing).ToList();
                    }
                    // when exactly two terminals are still unused, SIC-L/H pins prefer sharing
                    if (pin.Shareable & trySharingTerminals)
                    {
                        if (cd.Type == CircuitType.SICL || cd.Type == CircuitType.SICH)
                        {
                            freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).OrderByDescending(r => r.Value.IsSharing).ToList();
                        }
                    }
                    // for four pin circuits, when three input or test terminals are still unused, prefer the most used terminals
                    if (cd.CircuitPins.Count == 4)
                    {
                        if(module.AvailableTerminals.Where(t=> (t.Type == TerminalType.INPUT || t.Type == TerminalType.CONVERTIBLE_ONLY) && t.TotalUsers ==0).Count() == 3)
                        {
                            freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).ToList();
                        }
                    }

                    // for sharable SIC and output group pins, when only one unused input terminal is left, prefer the most used terminals
                    if (pin.Shareable)
                    {
                        if (cd.Type == CircuitType.SICL || cd.Type == CircuitType.SICH || cd.Type == CircuitType.OutputGroup)
                        {
                            if (project.Modules[0].Terminals.AvailableTerminals.Where(t => t.Type == TerminalType.INPUT && !t.HasUsers).Count() == 1)
                            {
                                freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).ToList();

                                // swap the second choice with the last one
                                if (freeTerminals.Count > 2 & needsIn)
                                {
                                    // Positions 1 and last are exchanged; index 0 stays the first
                                    // choice.
                                    var first = freeTerminals[1];
                                    var last = freeTerminals[freeTerminals.Count - 1];
                                    freeTerminals[1] = last;
                                    freeTerminals[freeTerminals.Count - 1] = first;
                                }
                            }
                        }
                    }

                    // for sharable safety output pins with three terminal options, prefer the most used terminals
                    if (circuitProperty.Owner.Parent != null && circuitProperty.Owner.Parent.Type == ElementType.SAFETY_OUTPUT_SOLID_STATE && pin.Shareable && availableTerminals.Count == 3)
                    {
                        freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).ToList();
                    }

                    // assign an available terminal - if this is a new safety outout, then use the preferred order from above
                    if (user == null || (user != null && pin.Shareable & only1Terminal)) {
                        foreach (var t in freeTerminals)
                        {
                            if (!terminals.Contains(t.Value))
                            {
                                terminals[i] = t.Value;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // if this isn't a new safety output (has a "user"), then we're editing it, so take the terminals in their queried order
                        var defaultOption = availableTerminals.ToList();

                        foreach (var t in defaultOption)
                        {
                            if (!terminals.Contains(t.Value))
                            {
                                terminals[i] = t.Value;
                                break;
                            }
                        }
                    }
                }
                else // otherwise, if not SC-10, populate terminals as normal
                {
                    var freeTerminals = availableTerminals.ToList();

                    var hasSharableInputs = cd.CircuitPins.Any(p => p.Shareable);
                    var onlyHasInputs = availableTerminals.All(t => t.Value.Type == TerminalType.INPUT);

                    // with sharable pins and only input terminals to choose from, prefer the most used terminals
                    if (hasSharableInputs & onlyHasInputs)
                    {
                        // The plain branch here orders by TotalUsers, whereas the dialog's plain
                        // branch orders by IsSharing.
                        freeTerminals = availableTerminals.OrderByDescending(r => r.Value.TotalUsers).ToList();
                    }

                    // assign an available terminal
                    foreach (var t in freeTerminals)
                    {
                        if (!terminals.Contains(t.Value))
                        {
                            terminals[i] = t.Value;
                            break;
                        }
                    }
                }
            }
            return terminals;
        }

        public bool ValueIsSelectable(object value)
        {
            // This relies on PossibleValues having been read first, since that getter fills
            // possibleValuesEnabled.
            var ct = (CircuitType)value;
            return possibleValuesEnabled.Contains(ct);
        }
        public bool HasOtherPossibleValues
        {
            get
            {
                return PossibleValues.Count() > 1;
            }
        }
        public EditPropertyModuleVM ModuleSelector
        {
            get
            {
                return _moduleSelector;
            }
        }
        public double SelectedIndex
        {
            // This returns -1 when the current circuit type is not among the possible values.
            get { return PossibleValues.ToList().IndexOf(SelectedValue); }
            set
            {
                var oldValue = SelectedIndex;
                if (value != oldValue)
                {
                    // Math.Round uses banker's rounding, so 1.5 goes to 2 and 2.5 also goes to 2.
                    // An index outside the list is ignored and leaves the selection unchanged.
                    var newIndex = (int)Math.Round(value);
                    var possibleValuesList = PossibleValues.ToList();
                    if (newIndex >= 0 && newIndex < possibleValuesList.Count)
                    {
                        SelectedValue = possibleValuesList[newIndex];
                    }
                }
            }
        }
        public int MaxSelectedIndex
        {
            get
            {
                // This is -1 when no circuit is available.
                return PossibleValues.Count() - 1;
            }
        }
        public ElementType ElementType
        {
            get
            {
                return _parent.ElementType;
            }
        }
        public CircuitType SelectedValue
        {
            get
            {
                return _property.CircuitValue.Type;
            }
            set
            {
                if (value != SelectedValue)
                {
                    // The circuit value must be set before ResetTerminalAssignments, which reads
                    // CircuitValue.Type. TerminalsReset then rebuilds the pin VMs for the new pin
                    // count.
                    _property.CircuitValue = _property.AllowableCircuits.LookupCircuit(value);
                    ResetTerminalAssignments();
                    RaisePropertyChanged(() => SelectedValue);
                    RaisePropertyChanged(() => SelectedIndex);
                    TerminalsReset();
                    CircuitPreferences.SetPreference(MessengerInstance, this.ElementType, value);
                }
            }
        }
        public ICommand ResetTerminalAssignmentsCommand
        {
            get
            {
                if (_resetTerminalAssignmentsCommand == null)
                {
                    _resetTerminalAssignmentsCommand = new StandardCommand(() => ResetTerminalAssignments());
                }
                return _resetTerminalAssignmentsCommand;
            }
        }
        public IEnumerable<CircuitType> PossibleValues
        {
            get
            {
                ResultSet<CircuitDefinition> results;
                if (this.Parent.IsNew)
                {
                    results = _parent.Project.QueryAvailableCircuitOptions(CurrentModuleContext, _property.AllowableCircuits);
                } else
                {
                    // if not a new safety output, query against the existn grestrictions to the existing safety output (to find backward compatible circuits, etc.)
                    results = _parent.Project.QueryAvailableCircuitOptions(CurrentModuleContext, Parent.ExistingElement);
                }
                
                // Reading this property refreshes possibleValuesEnabled as a side effect. Only
                // circuits marked available are returned.
                possibleValuesEnabled = results.Where(cd => cd.IsAvailable).Select(cd => cd.Value.Type).ToArray();

                return possibleValuesEnabled;
            }
        }
        private Model.Module CurrentModuleContext
        {
            get
            {
                return _currentModuleContext;
            }
            set
            {
                // A change of module recomputes the assignments and the list of selectable
                // circuits. TerminalsReset comes last, so the VMs see the new terminals.
                if (value != _currentModuleContext)
                {
                    _currentModuleContext = value;
                    ResetTerminalAssignments();
                    RaisePropertyChanged(() => PossibleValues);
                    RaisePropertyChanged(() => HasOtherPossibleValues);
                    RaisePropertyChanged(() => MaxSelectedIndex);
                    RaisePropertyChanged(() => SelectedValue);                    
                    TerminalsReset();
                }
            }
        }
        public IEnumerable<EditPropertyCircuitTerminalVM> Terminals
        {
            get { return _terminals; }
            private set { Set(() => Terminals, ref _terminals, value); }
        }
        public EditPropertyCircuitTerminalIsdVM TerminalIsd
        {
            get { return _terminalIsd; }
            private set { Set(() => TerminalIsd, ref _terminalIsd, value); }
        }

        public bool DisplayCircuitSelector
        {
            get { return _displayCircuitSelector; }
            set { Set(() => DisplayCircuitSelector, ref _displayCircuitSelector, value); }
        }

        public bool DisplayTerminals
        {
            get { return _displayTerminals; }
            set { Set(() => DisplayTerminals, ref _displayTerminals, value); }

        }

    }
}
