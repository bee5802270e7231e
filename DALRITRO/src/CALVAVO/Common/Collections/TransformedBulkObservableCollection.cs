using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Common.WeakEvents;

namespace CALVAVO.Common.Collections
{
    /// <summary>
    /// One item made by the selector per source item, in source order, following every bulk
    /// change of the source until Dispose. A source item that stays keeps its item; the updater,
    /// when given, decides on each change what the staying item becomes. The source holds this
    /// view only weakly.
    /// </summary>
    public class TransformedBulkObservableCollection<TSrc, TDst> : BulkObservableCollection<TDst>, IDisposable
    {
        private readonly IBulkObservableCollection<TSrc> _source;
        private readonly Func<TSrc, TDst> _selector;
        private readonly Func<TSrc, TDst, TDst> _updater;
        private readonly Scope _sourceScope;
        private List<KeyValuePair<TSrc, TDst>> _map = new List<KeyValuePair<TSrc, TDst>>();

        public TransformedBulkObservableCollection(IBulkObservableCollection<TSrc> source, Func<TSrc, TDst> selector, Func<TSrc, TDst, TDst> updater = null)
        {
            _source = source;
            _selector = selector;
            _updater = updater;
            _sourceScope = source.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.Transform());
            Transform();
        }

        private void Transform()
        {
            var previous = _map;
            var map = new List<KeyValuePair<TSrc, TDst>>();
            foreach (var src in _source.ToList())
            {
                var index = previous.FindIndex(p => EqualityComparer<TSrc>.Default.Equals(p.Key, src));
                TDst dst;
                if (index < 0)
                {
                    dst = _selector(src);
                }
                else
                {
                    dst = _updater == null ? previous[index].Value : _updater(src, previous[index].Value);
                    previous.RemoveAt(index);
                }
                map.Add(new KeyValuePair<TSrc, TDst>(src, dst));
            }
            _map = map;
            SyncTo(map.Select(p => p.Value).ToList());
        }

        public void Dispose()
        {
            _sourceScope.Dispose();
        }
    }
}
