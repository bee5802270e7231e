using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.LadderLogic;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.LL
{
    /// <summary>
    /// View model for a single element coil/contact
    /// </summary>
    public class LLCoilRelayVM : LLElementVM
    {
        public LLCoilRelayVM(Element element, int row, int col, int hgt)
            : base(element, row, col, hgt)
        {
            // Registers with the messenger so highlighting follows the hardware selection
            // elsewhere.
            MessengerInstance.Register<SelectionChangedMessage>(this, OnSelectionChangedMessage);
            _canBeHighlighted = true;
        }

        /// <summary>
        /// Text referring to the piece of hardware i.e. component id.
        /// </summary>
        public override string Text
        {
            get
            {
                // Shows the owning component's full name in brackets, or nothing when the element
                // has no parent.
                return _element.Parent != null ? string.Format("[{0}]", _element.Parent.FullName) : string.Empty;
            }
        }

        /// <summary>
        /// text in the middle - I/O name of coil / contact
        /// </summary>
        public override string CRText
        {
            get
            {
                return _element.TextID != null ? string.Format("{0}", _element.TextID) : string.Empty;
            }
        }

        /// <summary>
        /// Command for selecting a piece of hardware.
        /// </summary>
        public override ICommand SelectCommand
        {
            get
            {
                // Created on first use and reused afterwards.
                if (_selectCommand == null)
                {
                    _selectCommand = new StandardCommand(() => MessengerInstance.Send(new SelectItemMessage(_element)));
                }
                return _selectCommand;
            }
        }

        /// <summary>
        /// Called when a new message is given regarding the selected hardware changing.
        /// </summary>
        /// <param name="message">New message which includes the selected object.</param>
        protected override void OnSelectionChangedMessage(SelectionChangedMessage message)
        {
            base.OnSelectionChangedMessage(message);
            // Only the first selected item is compared. An empty selection or a non-Element leaves
            // IsSelectedItem unchanged.
            if (message.SelectedItems.Count > 0)
            {
                if (message.SelectedItems[0] is Element || message.SelectedItems[0].GetType().IsSubclassOf(typeof(Element)))
                {
                    string selectedElementText = ((Element)message.SelectedItems[0]).TextID;
                    // Matching is by text: any element whose TextID equals this view model's _text
                    // is highlighted.
                    IsSelectedItem = _text == selectedElementText;
                }
            }
        }
    }
}
