using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace CALVAVO.Common.Collections
{
    /// <summary>
    /// Every change raises CollectionChangedBulk once: a single Add, Remove, Replace or Move with
    /// its item, and a range change or Clear with all the items it added and removed. For a range
    /// change CollectionChanged raises one Reset, which bindings accept.
    /// </summary>
    public class BulkObservableCollection<T> : ObservableCollection<T>, IBulkObservableCollection<T>
    {
        private bool _suppressBulk;
        private ReadOnlyBulkObservableCollection<T> _readOnly;

        public BulkObservableCollection()
        {
        }

        public BulkObservableCollection(IEnumerable<T> items) : base(items)
        {
        }

        public event NotifyCollectionChangedEventHandler CollectionChangedBulk;

        /// <summary>
        /// The same wrapper is returned on every call, so handlers removed from it are the ones
        /// added to it.
        /// </summary>
        public ReadOnlyBulkObservableCollection<T> AsReadOnly()
        {
            return _readOnly ?? (_readOnly = new ReadOnlyBulkObservableCollection<T>(this));
        }

        public void AddRange(IEnumerable<T> items)
        {
            SyncTo(Items.Concat(items).ToList());
        }

        /// <summary>
        /// Items not in the collection are ignored; the sequence is read in full before anything
        /// is removed, so it may be a query over this collection.
        /// </summary>
        public void RemoveRange(IEnumerable<T> items)
        {
            var remaining = Items.ToList();
            foreach (var item in items.ToList())
            {
                remaining.Remove(item);
            }
            SyncTo(remaining);
        }

        public void RemoveRange(int index, int count)
        {
            var remaining = Items.ToList();
            remaining.RemoveRange(index, count);
            SyncTo(remaining);
        }

        /// <summary>
        /// Makes the collection hold exactly these items, in this order, in one batch.
        /// </summary>
        public void CopyFrom(IEnumerable<T> items)
        {
            SyncTo(items.ToList());
        }

        /// <summary>
        /// Replaces the content with desired in one batch. Items present before and after are
        /// neither removed nor added; when only the order changes the bulk event is a Reset.
        /// Nothing is raised when the content is already equal.
        /// </summary>
        protected void SyncTo(IList<T> desired)
        {
            var current = Items.ToList();
            if (current.SequenceEqual(desired))
            {
                return;
            }
            CheckReentrancy();
            var removed = current;
            var added = new List<T>();
            foreach (var item in desired)
            {
                if (!removed.Remove(item))
                {
                    added.Add(item);
                }
            }
            Items.Clear();
            foreach (var item in desired)
            {
                Items.Add(item);
            }
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            RaiseBatch(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset), BulkArgs(added, removed));
        }

        protected override void ClearItems()
        {
            var removed = Items.ToList();
            _suppressBulk = true;
            try
            {
                base.ClearItems();
            }
            finally
            {
                _suppressBulk = false;
            }
            if (removed.Count > 0)
            {
                CollectionChangedBulk?.Invoke(this, BulkArgs(new List<T>(), removed));
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            if (!_suppressBulk)
            {
                CollectionChangedBulk?.Invoke(this, e);
            }
        }

        private void RaiseBatch(NotifyCollectionChangedEventArgs changed, NotifyCollectionChangedEventArgs bulk)
        {
            _suppressBulk = true;
            try
            {
                OnCollectionChanged(changed);
            }
            finally
            {
                _suppressBulk = false;
            }
            CollectionChangedBulk?.Invoke(this, bulk);
        }

        private static NotifyCollectionChangedEventArgs BulkArgs(IList added, IList removed)
        {
            if (added.Count == 0 && removed.Count == 0)
            {
                return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            }
            if (removed.Count == 0)
            {
                return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added);
            }
            if (added.Count == 0)
            {
                return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed);
            }
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, added, removed);
        }
    }
}
