/*
 * View model for a coil relay contact in the ladder diagram. It labels itself with the element's
 * TextID, reports a normal or inverted contact type, and its select command sends a
 * SelectItemMessage for its element. It registers for SelectionChangedMessage in the constructor,
 * so each instance starts listening as soon as it is created. On each selection change it compares
 * the first selected element's TextID with the base class's _text field.
 */
using System.Windows;
using System.Windows.Input;
using CALVAVO.Model.LadderLogic;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel.LL
{
    public class LLCoilRelayContactVM : LLElementVM
    {
        public LLCoilRelayContactVM(Model.LadderLogic.Element element, int row, int col, int hgt) : base(element, row, col, hgt)
        {
            MessengerInstance.Register<SelectionChangedMessage>(this, OnSelectionChangedMessage);
        }

        public override string Text
        {
            get
            {
                // Elements that are neither contact type get an empty label.
                if (_element is CoilRelayContact || _element is CoilRelayInvertedContact)
                    return string.Format("{0}", _element.TextID);

                return string.Empty;
            }
        }

        public override LadderElementType Type
        {
            get
            {
                // The element is cast to CoilRelayContact here, so the type is chosen only by its
                // IsInverted flag.
                if (((CoilRelayContact)_element).IsInverted)
                    return LadderElementType.COIL_RELAY_INVERTED_CONTACT;

                return LadderElementType.COIL_RELAY_CONTACT;
            }
        }

        public override ICommand SelectCommand
        {
            // The command is built on first access and cached in _selectCommand, so later reads
            // return the same instance.
            get { return _selectCommand ?? (_selectCommand = new StandardCommand(() => MessengerInstance.Send(new SelectItemMessage(_element)))); }
        }

        protected override void OnSelectionChangedMessage(SelectionChangedMessage message)
        {
            base.OnSelectionChangedMessage(message);
            // An empty selection leaves IsSelectedItem unchanged.
            if (message.SelectedItems.Count > 0)
            {
                // Only the first selected item is checked; if it is not an Element, the flag keeps
                // its previous value.
                if (message.SelectedItems[0] is Model.LadderLogic.Element || message.SelectedItems[0].GetType().IsSubclassOf(typeof(Model.LadderLogic.Element)))
                {
                    string TextID = ((Model.LadderLogic.Element)message.SelectedItems[0]).TextID;

                    IsSelectedItem = _text == TextID;
                }
            }
        }
    }
}
