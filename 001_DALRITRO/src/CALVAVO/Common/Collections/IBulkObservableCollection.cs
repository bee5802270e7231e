using System.Collections.Specialized;

namespace CALVAVO.Common.Collections
{
    public interface IBulkObservableCollection
    {
        /// <summary>
        /// Handlers get one notification per batch of changes, not one per item.
        /// </summary>
        event NotifyCollectionChangedEventHandler CollectionChangedBulk;
    }
}
