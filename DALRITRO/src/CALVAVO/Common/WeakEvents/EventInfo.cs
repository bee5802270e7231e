using System;
using System.Linq;
using System.Reflection;

namespace CALVAVO.Common.WeakEvents
{
    /// <summary>
    /// How to add a handler to, and remove it from, one event of TSource; WeakSubscribe uses it.
    /// </summary>
    public class EventInfo<TSource, THandler> where THandler : Delegate
    {
        private readonly Action<TSource, THandler> _add;
        private readonly Action<TSource, THandler> _remove;

        public EventInfo(Action<TSource, THandler> add, Action<TSource, THandler> remove)
        {
            _add = add;
            _remove = remove;
        }

        /// <summary>
        /// Binds to the one event of TSource whose handler type is THandler; subscribing throws
        /// when TSource has no such event or more than one.
        /// </summary>
        public EventInfo()
        {
            var events = new Lazy<System.Reflection.EventInfo>(() => typeof(TSource).GetEvents(BindingFlags.Public | BindingFlags.Instance)
                .Single(e => e.EventHandlerType == typeof(THandler)));
            _add = (s, h) => events.Value.AddEventHandler(s, h);
            _remove = (s, h) => events.Value.RemoveEventHandler(s, h);
        }

        internal void Add(TSource source, THandler handler)
        {
            _add(source, handler);
        }

        internal void Remove(TSource source, THandler handler)
        {
            _remove(source, handler);
        }
    }
}
