/*
 * Wraps the selection collection by reference rather than copying it, so later changes to that
 * collection show through SelectedItems. LLCoilRelayContactVM reads only its first item.
 */
using CALVAVO.Common.Collections;

namespace CALVAVO.ViewModel.Messages
{
    public class SelectionChangedMessage
    {
        private IBulkObservableCollection<object> _selectedItems;

        public SelectionChangedMessage(IBulkObservableCollection<object> selectedItems)
        {
            _selectedItems = selectedItems;
        }

        public IBulkObservableCollection<object> SelectedItems
        {
            get { return _selectedItems; }
        }
    }
}
