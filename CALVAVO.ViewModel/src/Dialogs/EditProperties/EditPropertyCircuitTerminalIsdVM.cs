/*
 * Lets the user pick a pair of terminals for a two-pin circuit and shows each pair as "pin0, pin1
 * (chain N)". SetPossibleValues queries the available terminals for both circuit pins and builds
 * the display strings by pairing the two result arrays by position. The CurrentValueString setter
 * maps a chosen string back to that position through its first pin ID, writes both terminals to
 * the parent's property, and sets the ISD channel index from the chain number. Each change on the
 * parent's property re-raises the current string and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight;
using log4net;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Query;
using CALVAVO.Model.Terminals;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class EditPropertyCircuitTerminalIsdVM:ViewModelBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(EditPropertyCircuitTerminalIsdVM));
        private readonly EditPropertyCircuitVM _parent;

        private readonly Module _module;
        private readonly CircuitDefinition _circuitDefinition;

        private Terminal[] _possibleValues0;
        private Terminal[] _possibleValues1;

        private ObservableCollection<string> _possibleValuesIsd = new ObservableCollection<string>();
        private string _CurrentValueString;
        /// <summary>
        /// GetIndex picks from one of these tables using a pin ID's numeric suffix divided by two:
        /// ChainArr10 when IsSC10 is set, ChainArr26 otherwise.
        /// </summary>
        private static int[] ChainArr26 = new int[8] { 1, 2, 3, 4, 5, 6, 7, 8 };
        private static int[] ChainArr10 = new int[8] { 0, 2, 1, 0, 0, 0, 0, 0 };
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent"></param>
        public EditPropertyCircuitTerminalIsdVM(EditPropertyCircuitVM parent,
            Module module, CircuitDefinition circuitDefinition)
        {
            _parent = parent;
            _module = module;
            _circuitDefinition = circuitDefinition;
            // The terminals can change elsewhere, so each change on the circuit property triggers
            // a refresh of both the current string and the choices.
            _parent.Property.PropertyChanged += CircuitProperty_PropertyChanged;
            SetPossibleValues();
        }

        public override string ToString()
        {
            return base.ToString();
        }

        private void CircuitProperty_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => CurrentValueString);
            SetPossibleValues();
        }
        /// <summary>
        /// Set possible values
        /// </summary>
        public void SetPossibleValues()
        {
            User terminalUser = null;

            // When an existing element is being edited, its TerminalUser is passed to both
            // queries; for no existing element it stays null.
            if (_parent.Parent.ExistingElement != null)
            {
                terminalUser = ((CALVAVO.Model.Terminals.IUser)_parent.Parent.ExistingElement).TerminalUser;
            }

            _possibleValues0 = Project.QueryAvailableTerminals(_module, _circuitDefinition.CircuitPins[0], terminalUser)
                .Select(result => result.Value)
                .ToArray();

            _possibleValues1 = Project.QueryAvailableTerminals(_module, _circuitDefinition.CircuitPins[1], terminalUser)
                .Select(result => result.Value)
                .ToArray();
            // Entries are paired by position, so the second array needs at least as many entries
            // as the first; a string already in the list is not added again.
            for (int i = 0; i < _possibleValues0.Length; i++)
            {
                string s = GetTerminalString(_possibleValues0[i].PinID, _possibleValues1[i].PinID, _parent.RootVM.IsSC10, RootVM.CurrentLanguage);
                if (!_possibleValuesIsd.Contains(s))
                    _possibleValuesIsd.Add(s);
            }
            RaisePropertyChanged(() => PossibleValuesIsd);
        }

        public EditPropertyCircuitVM Parent 
        { 
            get { return _parent; }
        }

        public Project Project
        {
            get { return Parent.Parent.Project; }
        }

        public IEnumerable<Terminal> PossibleValues
        {
            get { return _possibleValues0; }
        }

        public ObservableCollection<string> PossibleValuesIsd
        {
            get { return _possibleValuesIsd; }
        }

        public string CurrentValueString
        {
            get
            {
                // The string is rebuilt on every read from the current terminals, and only an
                // exact pair of two gives a real value.
                if (_parent.Property.TerminalsValue.Count == 2)
                {
                    _CurrentValueString = GetTerminalString(_parent.Property.TerminalsValue[0].PinID,
                        _parent.Property.TerminalsValue[1].PinID,_parent.RootVM.IsSC10, _parent.RootVM.CurrentLanguage);
                }
                else
                {
                    _CurrentValueString = "Wrong.";
                }
                return _CurrentValueString;
            }
            set
            {
                // The comparison is against the backing field, which the getter last overwrote
                // with the computed string.
                if (_CurrentValueString != value)
                {
                    _CurrentValueString = value;
                    var terminals = _parent.Property.TerminalsValue.ToList();

                    if (terminals.Count == 2)
                    {
                        // Both arrays use the same position, which matches the pairing used in
                        // SetPossibleValues.
                        terminals[0] = _possibleValues0[GetTerminalArrayIndex()];
                        terminals[1] = _possibleValues1[GetTerminalArrayIndex()];
                        _parent.Property.TerminalsValue = terminals;
                        // The ISD channel takes the chain number of the first pin, using the same
                        // mapping as the displayed text.
                        _parent.Parent.PropertyOwner.ISDChannel.Index = GetIndex(terminals[0].PinID,RootVM.IsSC10);
                    }
                }
             }
        }

        /// <summary>
        /// Takes the text before the first comma of the chosen string, which is pin0, and finds its
        /// position in the first array; returns 0 when no pin matches.
        /// </summary>
        private int GetTerminalArrayIndex()
        {
            string pin0 = _CurrentValueString.Split(',')[0];

            for (int i = 0; i < _possibleValues0.Length; i++)
            {
                if (_possibleValues0[i].PinID == pin0)
                    return i;
            }
            return 0;
        }

        private static string GetTerminalString(string pin0, string pin1, bool sc10, System.Globalization.CultureInfo culture)
        {
            // Pins P and Q with chain number 3 give "P, Q (<translated chain text> 3)".
            return pin0 + ", " + pin1 + " (" + GetChainName(pin0, sc10, culture) + ")";
        }

        private static string GetChainName(string s, bool sc10, System.Globalization.CultureInfo culture)
        {
            return Translations.Current[culture][TextKey.chain] + " " + GetIndex(s,sc10).ToString();
        }

        private static int GetIndex(string s,bool sc10)
        {
            // The first two characters are skipped and the rest must parse as an integer in 0–15
            // to fall within the eight table entries. For example, suffix 5 gives 5 / 2 = 2, so
            // the result is ChainArr26[2] = 3, or ChainArr10[2] = 1 for SC10.
            int idx = Convert.ToInt32(s.Substring(2));
            if (sc10)
                return ChainArr10[idx / 2];
            else
                return ChainArr26[idx / 2];
        }
    }
}
