using System.Linq;
using System.Windows.Input;
using CALVAVO.Model.LadderLogic;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel.LL
{
    /// <summary>
    /// Base of the ladder cells that show a model element (coils and contacts): its place in
    /// the grid, its texts and whether it belongs to the current selection.
    /// </summary>
    public abstract class LLElementVM : ViewModelBase
    {
        private const int TEXT_HGT = 15;

        protected readonly Element _element;
        protected readonly string _text;
        protected ICommand _selectCommand;
        protected bool _canBeHighlighted;

        private readonly int _row;
        private readonly int _col;
        private readonly int _height;
        private bool _isSelectedItem;

        protected LLElementVM(Element element, int row, int col, int hgt)
        {
            _element = element;
            _text = element.TextID;
            _row = row;
            _col = col;
            _height = hgt + TEXT_HGT;
        }

        public int Row
        {
            get { return _row; }
        }

        public int Column
        {
            get { return _col; }
        }

        public int CellHeight
        {
            get { return _height; }
        }

        public bool IsSelectedItem
        {
            get { return _isSelectedItem; }
            set { Set(() => IsSelectedItem, ref _isSelectedItem, value); }
        }

        /// <summary>
        /// Contacts of a coil relay, plain or inverted; every other element is drawn as a coil.
        /// </summary>
        public LadderElementType LadderElementType
        {
            get
            {
                var contact = _element as CoilRelayContact;
                if (contact != null)
                    return contact.IsInverted ? LadderElementType.COIL_RELAY_INVERTED_CONTACT : LadderElementType.COIL_RELAY_CONTACT;
                return LadderElementType.COIL_RELAY;
            }
        }

        public virtual LadderElementType Type
        {
            get { return LadderElementType; }
        }

        public virtual string Text
        {
            get { return _text ?? string.Empty; }
        }

        public virtual string CRText
        {
            get { return string.Empty; }
        }

        public abstract ICommand SelectCommand { get; }

        /// <summary>
        /// A highlightable cell is selected when the hardware it belongs to is selected.
        /// </summary>
        protected virtual void OnSelectionChangedMessage(SelectionChangedMessage message)
        {
            IsSelectedItem = _canBeHighlighted && _element.Parent != null
                && message.SelectedItems.Contains(_element.Parent);
        }
    }
}
