using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALVAVO.Common.WeakEvents;

namespace CALVAVO.Common.Collections
{
    /// <summary>
    /// The source's items that pass the filter, in source order. The filter is applied again on
    /// every bulk change of the source and on ReapplyFilter; the source holds this view only
    /// weakly.
    /// </summary>
    public class FilteredBulkObservableCollection<T> : BulkObservableCollection<T>, IDisposable
    {
        private readonly IBulkObservableCollection<T> _source;
        private readonly Func<T, bool> _filter;
        private readonly Scope _sourceScope;

        public FilteredBulkObservableCollection(IBulkObservableCollection<T> source, Func<T, bool> filter)
        {
            _source = source;
            _filter = filter;
            _sourceScope = source.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.SourceChanged());
            ReapplyFilter();
        }

        protected IBulkObservableCollection<T> Source
        {
            get
            {
                return _source;
            }
        }

        /// <summary>
        /// For a filter that reads state outside the items, called after that state changes.
        /// </summary>
        public void ReapplyFilter()
        {
            SyncTo(_source.Where(_filter).ToList());
        }

        protected virtual void SourceChanged()
        {
            ReapplyFilter();
        }

        public virtual void Dispose()
        {
            _sourceScope.Dispose();
        }
    }

    /// <summary>
    /// A filtered view that, when asked to, also tests an item again whenever it raises
    /// PropertyChanged.
    /// </summary>
    public class FilteredBulkObservableCollection2<T> : FilteredBulkObservableCollection<T>
    {
        private readonly Dictionary<INotifyPropertyChanged, Scope> _itemScopes;

        public FilteredBulkObservableCollection2(IBulkObservableCollection<T> source, Func<T, bool> filter, bool onItemPropertyChanged)
            : base(source, filter)
        {
            if (onItemPropertyChanged)
            {
                _itemScopes = new Dictionary<INotifyPropertyChanged, Scope>();
            }
            SourceChanged();
        }

        protected override void SourceChanged()
        {
            if (_itemScopes != null)
            {
                var items = new HashSet<INotifyPropertyChanged>(Source.OfType<INotifyPropertyChanged>());
                foreach (var gone in _itemScopes.Keys.Where(i => !items.Contains(i)).ToList())
                {
                    _itemScopes[gone].Dispose();
                    _itemScopes.Remove(gone);
                }
                foreach (var item in items.Where(i => !_itemScopes.ContainsKey(i)))
                {
                    _itemScopes.Add(item, item.PropertyChangedWeakSubscribe(this, (t, s, e) => t.ReapplyFilter()));
                }
            }
            base.SourceChanged();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_itemScopes != null)
            {
                foreach (var scope in _itemScopes.Values)
                {
                    scope.Dispose();
                }
                _itemScopes.Clear();
            }
        }
    }
}
