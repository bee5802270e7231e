/*
 * One row in an ISD channel's sensor list, holding a 1-based position, a name and a node type,
 * with Delete and Append commands. Both commands edit the parent's SensorList and then renumber
 * the rows after the change. Name and type edits write through to IsdProperty.Sensors at Index -
 * 1, so row positions have to stay aligned with that list. SelectedIndex is the node type as an
 * integer, for a combo box filled from TypeArray.
 */
using GalaSoft.MvvmLight;

using CALVAVO.ViewModel.Command;

using CALVAVO.Model;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class SensorVM:ViewModelBase
    {
        private EditPropertyISDChannelVM _myparent;
        /// <summary>
        /// 1-based; the row's position in SensorList and IsdProperty.Sensors is _index - 1.
        /// </summary>
        private int _index;

        private string _name;
        private IsdNodeType _type2;
        private int _SelectedIndex;

        public SensorVM(EditPropertyISDChannelVM myparent,int index)
        {
            _myparent = myparent;
            _index = index;
            _name = "Device";
            _type2 = IsdNodeType.SafetyInput;
            _SelectedIndex = 0;

            DeleteCommand = new StandardCommand(OnDelete, CanDelete);
            AppendCommand = new StandardCommand(OnAppend, CanAppend);
        }

        public SensorVM(EditPropertyISDChannelVM myparent, int index,string name, IsdNodeType nodetype)
        {
            _myparent = myparent;
            _index = index;
            // An empty name becomes "Device"; null is kept as given.
            _name = name == string.Empty ? "Device" : name;
            _type2 = nodetype;
            // The combo selection starts at the enum's numeric value, so TypeArray order is
            // expected to follow IsdNodeType.
            _SelectedIndex = (int)_type2;

            DeleteCommand = new StandardCommand(OnDelete, CanDelete);
            AppendCommand = new StandardCommand(OnAppend, CanAppend);
        }

        bool CanDelete()
        {
            // At least one row must remain, so the command can never empty the list.
            return _myparent.Count > 1;
        }

        void OnDelete()
        {
            // For example, deleting the row with Index 3 removes position 2, and the rows that
            // were 4 and 5 are renumbered to 3 and 4.
            int index = _index - 1;
            _myparent.SensorList.RemoveAt(index);
            for(int i=index;i<_myparent.SensorList.Count; i++)
            {
                _myparent.SensorList[i].Index = i + 1;
            }
            // Count mirrors the list size, and CanDelete and CanAppend both read it.
            _myparent.Count = _myparent.SensorList.Count;
        }

        bool CanAppend()
        {
            // At most 32 rows.
            return _myparent.Count < 32;
        }

        void OnAppend()
        {
            // The new row goes directly after this one: for Index 2 it is inserted at position 2
            // with Index 3, and the loop renumbers every later row.
            _myparent.SensorList.Insert(_index, new SensorVM(_myparent, _index + 1));
            for (int i = _index; i < _myparent.SensorList.Count; i++)
            {
                _myparent.SensorList[i].Index = i + 1;
            }
            _myparent.Count = _myparent.SensorList.Count;
        }

        public int Index
        {
            get { return _index; }
            set
            {
                _index = value;
                RaisePropertyChanged(() => Index);
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    // Updates the row at this position, normally this same object, and then the
                    // model sensor; no change notification is raised.
                    _myparent.SensorList[_index - 1]._name = _name;
                    _myparent.IsdProperty.Sensors[_index-1].Name = _name;
                }
            }
        }

        /// <summary>
        /// Node Type
        /// </summary>
        public IsdNodeType Type2
        {
            get { return _type2; }
            set
            {
                if (_type2 != value)
                {
                    _type2 = value;
                    _myparent.SensorList[_index - 1]._type2 = _type2;
                    _myparent.IsdProperty.Sensors[_index-1].Type = _type2;
                }
            }
        }
        /// <summary>
        /// Node Type List 
        /// </summary>
        public string[] TypeList2
        {
            get { return EditPropertyISDChannelVM.TypeArray; }
        }

        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                if (_SelectedIndex != value)
                {
                    _SelectedIndex = value;
                    // The integer selection is cast back to a node type and stored in the row and
                    // the model, just as the Type2 setter does.
                    _type2 = (IsdNodeType)_SelectedIndex;
                    _myparent.SensorList[_index - 1]._type2 = _type2;
                    _myparent.IsdProperty.Sensors[_index-1].Type = _type2;
                }
            }
        }

        /// <summary>
        /// corresponds to Delete button
        /// </summary>
        public StandardCommand DeleteCommand
        {
            get; private set;
        }

        /// <summary>
        /// corresponds to Append button
        /// </summary>
        public StandardCommand AppendCommand
        {
            get; private set;
        }
    }
}
