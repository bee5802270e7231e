using System;
using System.Threading;
using log4net;

namespace CALVAVO.Common.WeakEvents
{
    /// <summary>
    /// Debounces events: DeQueued is raised once, with the last enqueued sender and arguments,
    /// when the delay has passed since the last Enqueue. It is raised on the synchronization
    /// context that created the queue (the UI thread in the application), else on a timer thread.
    /// </summary>
    public class DelayedEventQueue
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DelayedEventQueue));

        private readonly string _name;
        private readonly TimeSpan _delay;
        private readonly SynchronizationContext _context;
        private readonly Timer _timer;
        private readonly object _lock = new object();
        private bool _queued;
        private object _sender;
        private EventArgs _args;

        public DelayedEventQueue(string name, TimeSpan delay)
        {
            _name = name;
            _delay = delay;
            _context = SynchronizationContext.Current;
            _timer = new Timer(s => DelayElapsed());
        }

        public event EventHandler DeQueued;

        public bool HasQueuedItems
        {
            get
            {
                lock (_lock)
                {
                    return _queued;
                }
            }
        }

        public void Enqueue(object sender, EventArgs e)
        {
            lock (_lock)
            {
                _sender = sender;
                _args = e;
                _queued = true;
                _timer.Change(_delay, Timeout.InfiniteTimeSpan);
            }
        }

        private void DelayElapsed()
        {
            object sender;
            EventArgs args;
            lock (_lock)
            {
                if (!_queued)
                {
                    return;
                }
                _queued = false;
                sender = _sender;
                args = _args;
            }
            _log.DebugFormat("{0}: dequeued", _name);
            if (_context != null)
            {
                _context.Post(s => DeQueued?.Invoke(sender, args), null);
            }
            else
            {
                DeQueued?.Invoke(sender, args);
            }
        }
    }
}
