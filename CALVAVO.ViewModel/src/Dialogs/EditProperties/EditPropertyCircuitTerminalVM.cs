/*
 * Drives one terminal slot of a circuit property, identified by its index into the parent
 * circuit's terminal list. The constructor subscribes to the parent's circuit property and
 * computes the selectable terminals; every later change to that property re-raises CurrentValue
 * and recomputes the list. The choices come from the project's available-terminals query for the
 * circuit pin at the same index, passing the edited element's terminal user, if any, as the user
 * to ignore. Setting CurrentValue accepts only a terminal from that list and writes back a full
 * copy of the terminal list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Terminals;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Text;
using System.ComponentModel;


namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    /// <summary>
    /// ViewModel for the EditPropertyCircuitTerminal
    /// </summary>
    public class EditPropertyCircuitTerminalVM : ViewModelBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(EditPropertyCircuitTerminalVM));

        private readonly EditPropertyCircuitVM _parent;
        private readonly Module _module;
        private readonly CircuitDefinition _circuitDefinition;
        /// <summary>
        /// Used to index both the circuit definition's pins and the property's terminal list.
        /// </summary>
        private readonly int _terminalIndex;
        private Terminal[] _possibleValues;

        /// <summary>
        /// Constructor
        /// </summary>
        public EditPropertyCircuitTerminalVM(EditPropertyCircuitVM parent, Module module, CircuitDefinition circuitDefinition, int terminalIndex)
        {
            _parent = parent;
            _module = module;
            _circuitDefinition = circuitDefinition;
            _terminalIndex = terminalIndex;

            // Fires on any change of the circuit property, including writes made through
            // CurrentValue by other slots that share the same parent.
            _parent.Property.PropertyChanged += CircuitProperty_PropertyChanged;

            if (_log.IsDebugEnabled == true)
            {
                _log.DebugFormat("{0}-Constructor",_terminalIndex);
            }

            SetPossibleValues();
        }

        public override string ToString()
        {
            // Appends the slot index to the base text; index 2 gives the base text followed by 2.
            return base.ToString() + _terminalIndex.ToString();
        }

      
        private void CircuitProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => CurrentValue);
            SetPossibleValues();
        }

        public void SetPossibleValues()
        {
            // For an existing element its terminal user is passed as the user to ignore; for a new
            // element null is passed.
            User ignoreUser = null;
            if ( Parent.Parent.ExistingElement != null)
            {
                ignoreUser = ((CALVAVO.Model.Terminals.IUser)Parent.Parent.ExistingElement).TerminalUser;
            }

             _parent.Property.TerminalsValue.Where((t, i) => i != _terminalIndex).ToArray();

            // CircuitPins is indexed by _terminalIndex, so the definition must have more pins than
            // that index. The query results are unwrapped through Value and fixed into an array,
            // which the CurrentValue setter checks against.
            _possibleValues = 
                Project.
                QueryAvailableTerminals(_module, _circuitDefinition.CircuitPins[_terminalIndex], ignoreUser).Select(result=>result.Value).ToArray();

            if (_log.IsDebugEnabled == true)
            {
                _log.DebugFormat("{0}-SetPossibleValues=({1})", _terminalIndex, string.Join(",", _possibleValues.Select(p=>p.ToString())));
            }

            RaisePropertyChanged(() => PossibleValues);
        }

        public EditPropertyCircuitVM Parent
        {
            get { return _parent; }
        }

        public Model.Project Project
        {
            get
            {
                return Parent.Parent.Project;
            }
        }

        public IEnumerable<Terminal> PossibleValues
        {
            get { return _possibleValues; }
        }

        public Terminal CurrentValue
        {
            get
            {
                var terminals = _parent.Property.TerminalsValue;
                // An index at or past the end of the terminal list reads as null instead of
                // throwing.
                if (_terminalIndex < terminals.Count)
                {
                    var t = _parent.Property.TerminalsValue[_terminalIndex];

                    if (_log.IsDebugEnabled == true)
                    {
                        _log.DebugFormat("{0}-CurrentValue.Get({1})", _terminalIndex, t);
                    }

                    return t;
                }

                return null;
            }
            set
            {
                // This line reads through the getter, so an index past the end reads as null.
                if (value != CurrentValue)
                {
                    // Values not in the current PossibleValues list are dropped without notice.
                    if( this.PossibleValues.Contains(value)==false)
                    {
                        return;
                    }

                    // Builds a copy, replaces one slot and assigns the whole list back, so the
                    // stored list is not changed in place; an index past the end writes nothing.
                    var terminals = _parent.Property.TerminalsValue.ToList();
                    if (_terminalIndex < terminals.Count)
                    {
                        if (_log.IsDebugEnabled == true)
                        {
                            _log.DebugFormat("{0}-CurrentValue.Set({1}->{2})", _terminalIndex, _parent.Property.TerminalsValue[_terminalIndex].ToString(), value);
                        }
                        terminals[_terminalIndex] = value;
                        _parent.Property.TerminalsValue = terminals;
                    }
                }
            }
        }




    }
}
