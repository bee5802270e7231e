using System.Collections.Generic;

namespace CALVAVO.Common.Collections
{
    /// <summary>
    /// Holds the given items for good: nothing can add, remove or replace them.
    /// </summary>
    public class ReadOnlyLockedCollection<T> : ReadOnlyBulkObservableCollection<T>
    {
        public ReadOnlyLockedCollection(IEnumerable<T> items) : base(new BulkObservableCollection<T>(items))
        {
        }
    }
}
