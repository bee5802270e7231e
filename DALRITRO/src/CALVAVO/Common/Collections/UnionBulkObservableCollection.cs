using System.Collections.Generic;
using System.Linq;
using CALVAVO.Common.WeakEvents;

namespace CALVAVO.Common.Collections
{
    /// <summary>
    /// The items of all sources, source after source, following changes to each source and to
    /// the list of sources. The sources hold this view only weakly.
    /// </summary>
    public class UnionBulkObservableCollection<T> : BulkObservableCollection<T>
    {
        private readonly IBulkObservableCollection<IBulkObservableCollection<T>> _sources;
        private readonly Scope _sourcesScope;
        private readonly List<Scope> _sourceScopes = new List<Scope>();

        public UnionBulkObservableCollection(params IBulkObservableCollection<T>[] sources)
            : this(new BulkObservableCollection<IBulkObservableCollection<T>>(sources))
        {
        }

        public UnionBulkObservableCollection(IBulkObservableCollection<IBulkObservableCollection<T>> sources)
        {
            _sources = sources;
            // Subscribed weakly, so the list of sources does not keep this view alive.
            _sourcesScope = sources.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.SourcesChanged());
            SourcesChanged();
        }

        private void SourcesChanged()
        {
            // Every per-source subscription is dropped and made again, so removed sources stop
            // updating this view and added ones start.
            foreach (var scope in _sourceScopes)
            {
                scope.Dispose();
            }
            _sourceScopes.Clear();
            foreach (var source in _sources)
            {
                _sourceScopes.Add(source.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.Union()));
            }
            Union();
        }

        private void Union()
        {
            // Every change rebuilds the whole union, source after source, with duplicates kept.
            SyncTo(_sources.SelectMany(s => s).ToList());
        }
    }
}
