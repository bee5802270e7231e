using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace CALVAVO.Common.Collections
{
    public interface IBulkObservableCollection
    {
        /// <summary>
        /// Handlers get one notification per batch of changes, not one per item.
        /// </summary>
        event NotifyCollectionChangedEventHandler CollectionChangedBulk;
    }

    /// <summary>
    /// A list that raises CollectionChanged for bindings and one CollectionChangedBulk per batch,
    /// whose OldItems and NewItems list what the batch removed and added.
    /// </summary>
    public interface IBulkObservableCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged, IBulkObservableCollection
    {
    }
}
