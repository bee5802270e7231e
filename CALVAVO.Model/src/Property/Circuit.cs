/*
 * Stores the circuit chosen for an item together with the terminals wired to its pins, and checks
 * each circuit against an allowed group. SetValue replaces both at once and requires one terminal
 * per circuit pin, while the CircuitValue and TerminalsValue setters each change one side.
 * CircuitSuffix derives a category from the circuit and one terminal's type, and change events for
 * it are raised only from SetValue. Matching compares the circuit and the terminals position by
 * position, by reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using CALVAVO.Model.Terminals;

namespace CALVAVO.Model.Property
{
    public class Circuit : Base, INotifyPropertyChanged
    {
        #region Data

        /// <summary>
        /// A circuit is accepted only if looking up its Type in this group returns non-null.
        /// </summary>
        private readonly CircuitGroup _AllowableCircuits;
        /// <summary>
        /// Only stored and exposed through DefaultCircuit; the constructor leaves _Circuit null
        /// until a value is assigned.
        /// </summary>
        private readonly CircuitDefinition _DefaultCircuit;

        private CircuitDefinition _Circuit;
        /// <summary>
        /// Starts empty; SetValue and TerminalsValue replace this reference with the caller's list
        /// rather than copying its items.
        /// </summary>
        private List<Terminal> _Terminals = new List<Terminal>();

        #endregion

        #region Construction

        public Circuit(CircuitGroup AllowableCircuits, CircuitDefinition DefaultCircuit) : base(PropertyType.CIRCUIT)
        {
            _AllowableCircuits = AllowableCircuits;
            _DefaultCircuit = DefaultCircuit;
        }

        /// <summary>
        /// All checks run before any field is assigned, so a rejected call leaves the previous
        /// circuit and terminals in place.
        /// </summary>
        public void SetValue(CircuitDefinition circuit, List<Terminal> terminalsUsed)
        {
            if (terminalsUsed == null) throw new ArgumentNullException("terminalsUsed");
            if (circuit == null) throw new ArgumentNullException("circuit");

            if (_AllowableCircuits.LookupCircuit(circuit.Type) == null)
                throw new Exception("Invalid Circuit Type being set");

            // Example: a circuit whose CircuitPins holds 3 entries requires exactly 3 terminals,
            // otherwise the call throws.
            if (circuit.CircuitPins.Count != terminalsUsed.Count)
                throw new Exception("Terminal count mismatch");

            // Both tests compare references, so an equal but distinct list still counts as a
            // change; the three events fire together because CircuitSuffix depends on both values.
            if (_Circuit != circuit || _Terminals != terminalsUsed)
            {
                _Circuit = circuit;
                _Terminals = terminalsUsed;

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("CircuitValue"));
                    PropertyChanged(this, new PropertyChangedEventArgs("TerminalsValue"));
                    PropertyChanged(this, new PropertyChangedEventArgs("CircuitSuffix"));
                }
            }
        }
        #endregion

        #region Properties

        public CircuitDefinition CircuitValue
        {
            get { return _Circuit; }
            set
            {
                // Only the circuit type is checked; the current terminal list is kept as is, and
                // no CircuitSuffix event is raised.
                if (_AllowableCircuits.LookupCircuit(value.Type) == null)
                    throw new Exception("Invalid Circuit Type being set");

                if (_Circuit != value)
                {
                    _Circuit = value;

                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("CircuitValue"));
                }
            }
        }

        public CircuitSuffixType CircuitSuffix
        {
            get
            {
                // Compares by reference with the shared static definitions. For the two-terminal
                // dual-channel circuit the first terminal decides: CONVERTIBLE_ONLY yields
                // CATEGORY_4 and any other type yields CATEGORY_3.
                if (_Circuit == CircuitDefinition.DualChannel2Terminal)
                {
                    if(this._Terminals[0].Type == TerminalType.CONVERTIBLE_ONLY)
                        return CircuitSuffixType.CATEGORY_4;
                    else
                        return CircuitSuffixType.CATEGORY_3;
                }
                else if(_Circuit == CircuitDefinition.DualChannel3Terminal)
                {
                    // For the three-terminal variant the second terminal, at index 1, decides
                    // instead.
                    if (this._Terminals[1].Type == TerminalType.CONVERTIBLE_ONLY)
                        return CircuitSuffixType.CATEGORY_4;
                    else
                        return CircuitSuffixType.CATEGORY_3;
                }
                else
                    return CircuitSuffixType.NONE;
            }
        }

        public List<Terminal> TerminalsValue
        {
            get { return _Terminals; }
            set
            {
                // Requires a circuit to be set already; while _Circuit is still null, reading its
                // Type throws.
                if (_AllowableCircuits.LookupCircuit(_Circuit.Type) == null)
                    throw new Exception("Invalid circuit definition");

                if (_Circuit.CircuitPins.Count != value.Count)
                    throw new Exception("Terminal count mismatch");

                if (_Terminals != value)
                {
                    _Terminals = value;

                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("TerminalsValue"));
                }
            }
        }
        #endregion

        #region Methods
        public override bool DoesValueMatch(Base Other)
        {
            if (!(Other is Circuit)) return false;

            Circuit other = (Circuit)Other;

            // Circuits and terminals are compared by reference, so equal-looking but distinct
            // objects do not match.
            if (_Circuit != other._Circuit) return false;
            if (_Terminals.Count != other._Terminals.Count) return false;

            for (int i = 0; i < _Terminals.Count; ++i)
            {
                if (_Terminals[i] != other._Terminals[i]) return false;
            }

            return true;
        }

        public CircuitGroup AllowableCircuits
        {
            get { return _AllowableCircuits; }
        }

        public CircuitDefinition DefaultCircuit
        {
            get { return _DefaultCircuit; }
        }

        public override Base CreateCopy()
        {
            // The copy fills its own new list with the same Terminal objects, so the two
            // properties never share a list instance.
            Circuit newCircuit = new Circuit(_AllowableCircuits, _DefaultCircuit);
            newCircuit._Circuit = _Circuit;
            foreach (Terminal terminal in _Terminals)
            {
                newCircuit._Terminals.Add(terminal);
            }
            return newCircuit;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
