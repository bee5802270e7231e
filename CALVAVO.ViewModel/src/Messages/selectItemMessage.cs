
/*
 * Names an item to select. LLCoilRelayContactVM's select command sends it with its model element.
 */
namespace CALVAVO.ViewModel.Messages
{
    public class SelectItemMessage
    {
        private readonly object _itemToSelect;
        public SelectItemMessage(object itemToSelect)
        {
            _itemToSelect = itemToSelect;
        }

        public object ItemToSelect
        {
            get { return _itemToSelect; }
        }
    }
}
