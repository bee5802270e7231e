using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace CALVAVO.Common.Collections
{
    /// <summary>
    /// Read-only view of a bulk collection; it re-raises the source's events with itself as the
    /// sender.
    /// </summary>
    public class ReadOnlyBulkObservableCollection<T> : ReadOnlyObservableCollection<T>, IBulkObservableCollection<T>
    {
        public ReadOnlyBulkObservableCollection(BulkObservableCollection<T> source) : base(source)
        {
            source.CollectionChangedBulk += (s, e) => CollectionChangedBulk?.Invoke(this, e);
        }

        public event NotifyCollectionChangedEventHandler CollectionChangedBulk;
    }
}
