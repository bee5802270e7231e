using System;

namespace CALVAVO.Common.Collections
{
    public static class BulkObservableCollectionExtensions
    {
        /// <summary>
        /// The filter is tested when the source changes and on ReapplyFilter.
        /// </summary>
        public static FilteredBulkObservableCollection<T> CreateFilteredCopy<T>(this IBulkObservableCollection<T> source, Func<T, bool> filter)
        {
            return new FilteredBulkObservableCollection<T>(source, filter);
        }

        /// <summary>
        /// The filter is also tested again for an item each time it raises PropertyChanged.
        /// </summary>
        public static FilteredBulkObservableCollection2<T> CreateFilteredCopyOnPropertyChanged<T>(this IBulkObservableCollection<T> source, Func<T, bool> filter)
        {
            return new FilteredBulkObservableCollection2<T>(source, filter, true);
        }

        /// <summary>
        /// Item property changes are not followed; only source changes and ReapplyFilter test the
        /// filter.
        /// </summary>
        public static FilteredBulkObservableCollection2<T> CreateFilteredCopyEvalOnce<T>(this IBulkObservableCollection<T> source, Func<T, bool> filter)
        {
            return new FilteredBulkObservableCollection2<T>(source, filter, false);
        }

        public static TransformedBulkObservableCollection<TSrc, TDst> CreateTransform<TSrc, TDst>(this IBulkObservableCollection<TSrc> source, Func<TSrc, TDst> selector, Func<TSrc, TDst, TDst> updater = null)
        {
            return new TransformedBulkObservableCollection<TSrc, TDst>(source, selector, updater);
        }

        /// <summary>
        /// A view holding each item cast to TTo. The view holds the items themselves, so lookups
        /// need no cast back and castBack is not called.
        /// </summary>
        public static IBulkObservableCollection<TTo> CreateCastFromTo<TFrom, TTo>(this IBulkObservableCollection<TFrom> source, Func<TFrom, TTo> cast, Func<TTo, TFrom> castBack)
        {
            return new TransformedBulkObservableCollection<TFrom, TTo>(source, cast);
        }

        /// <summary>
        /// Adds the item when contain is true and it is missing; removes it when contain is false.
        /// </summary>
        public static void MakeContain<T>(this IBulkObservableCollection<T> collection, T item, bool contain)
        {
            if (contain && !collection.Contains(item))
            {
                collection.Add(item);
            }
            else if (!contain)
            {
                collection.Remove(item);
            }
        }
    }
}
