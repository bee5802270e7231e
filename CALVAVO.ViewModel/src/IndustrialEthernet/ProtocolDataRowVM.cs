using System.Windows.Input;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    /// <summary>
    /// One virtual status output slot in a protocol table (Index is zero-based, shown as "VO1"
    /// for 0): the function assigned to it, or the placeholders when empty, and its addresses.
    /// Selecting the row makes its slot the table's current one.
    /// </summary>
    public abstract class ProtocolDataRowVM : ViewModelBase
    {
        private readonly IndustrialEthernetBaseVM _parent;
        private readonly int _index;
        private readonly ProtocolDataOutput _protocolData;
        private TextVM _function;
        private TextVM _labelFunction;
        private bool _hasItem;
        private bool _showFaultInfo;
        private ICommand _selectCommand;

        protected ProtocolDataRowVM(IndustrialEthernetBaseVM parent, int index)
        {
            _parent = parent;
            _index = index;
            _protocolData = new ProtocolDataOutput(index);
        }

        public int Index
        {
            get { return _index; }
        }

        public string VSO
        {
            get { return _protocolData.Name; }
        }

        public ProtocolDataOutput ProtocolData
        {
            get { return _protocolData; }
        }

        public TextVM Function
        {
            get { return _function; }
            set { Set(() => Function, ref _function, value); }
        }

        public TextVM LabelFunction
        {
            get { return _labelFunction; }
            set { Set(() => LabelFunction, ref _labelFunction, value); }
        }

        public bool HasItem
        {
            get { return _hasItem; }
            set { Set(() => HasItem, ref _hasItem, value); }
        }

        public bool ShowFaultInfo
        {
            get { return _showFaultInfo; }
            set
            {
                if (Set(() => ShowFaultInfo, ref _showFaultInfo, value))
                    _protocolData.ShowFaultData = value;
            }
        }

        public ICommand SelectCommand
        {
            get { return _selectCommand ?? (_selectCommand = new StandardCommand(() => _parent.CurrentVSO = _index)); }
        }
    }
}
