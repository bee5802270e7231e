using System;
using System.Collections.Specialized;
using System.ComponentModel;
using CALVAVO.Common.Collections;

namespace CALVAVO.Common.WeakEvents
{
    /// <summary>
    /// Subscriptions that do not keep their target alive: the source holds the target only
    /// weakly, and the first event after the target is collected ends the subscription. Disposing
    /// the returned Scope ends it at once. The handler gets the target, the sender and the event
    /// arguments; it must not capture the target itself.
    /// </summary>
    public static class Extensions
    {
        public static Scope WeakSubscribe<TSource, TTarget, TArgs>(this EventInfo<TSource, EventHandler<TArgs>> eventInfo,
            TSource source, TTarget target, Action<TTarget, object, TArgs> handler) where TTarget : class
        {
            return Subscribe<TTarget, TArgs, EventHandler<TArgs>>(target, handler, h => new EventHandler<TArgs>(h),
                h => eventInfo.Add(source, h), h => eventInfo.Remove(source, h));
        }

        public static Scope PropertyChangedWeakSubscribe<TTarget>(this INotifyPropertyChanged source, TTarget target,
            Action<TTarget, object, PropertyChangedEventArgs> handler) where TTarget : class
        {
            return Subscribe<TTarget, PropertyChangedEventArgs, PropertyChangedEventHandler>(target, handler,
                h => new PropertyChangedEventHandler(h), h => source.PropertyChanged += h, h => source.PropertyChanged -= h);
        }

        public static Scope CollectionChangedBulkWeakSubscribe<TTarget>(this IBulkObservableCollection source, TTarget target,
            Action<TTarget, object, NotifyCollectionChangedEventArgs> handler) where TTarget : class
        {
            return Subscribe<TTarget, NotifyCollectionChangedEventArgs, NotifyCollectionChangedEventHandler>(target, handler,
                h => new NotifyCollectionChangedEventHandler(h), h => source.CollectionChangedBulk += h, h => source.CollectionChangedBulk -= h);
        }

        private static Scope Subscribe<TTarget, TArgs, THandler>(TTarget target, Action<TTarget, object, TArgs> handler,
            Func<Action<object, TArgs>, THandler> toHandler, Action<THandler> add, Action<THandler> remove) where TTarget : class
        {
            var weakTarget = new WeakReference<TTarget>(target);
            Scope scope = null;
            THandler eventHandler = toHandler((sender, e) =>
            {
                TTarget alive;
                if (weakTarget.TryGetTarget(out alive))
                {
                    handler(alive, sender, e);
                }
                else
                {
                    scope.Dispose();
                }
            });
            scope = new Scope(() => remove(eventHandler));
            add(eventHandler);
            return scope;
        }
    }
}
