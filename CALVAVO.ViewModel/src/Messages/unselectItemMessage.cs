/*
 * Names an item to remove from the selection; the item is fixed at construction.
 */
namespace CALVAVO.ViewModel.Messages
{
    public class UnselectItemMessage
    {
        private readonly object _item;
        public UnselectItemMessage(object item)
        {
            _item = item;
        }

        public object Item
        {
            get { return _item; }
        }
    }
}
