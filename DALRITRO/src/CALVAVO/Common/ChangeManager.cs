using System;
using System.Collections.Generic;

namespace CALVAVO.Common
{
    /// <summary>
    /// Groups changes: handles may nest, and ChangesCompleted is raised once, when the last open
    /// handle is disposed, listing every handle of the group.
    /// </summary>
    public class ChangeManager
    {
        private readonly object _lock = new object();
        private readonly List<ChangeHandle> _group = new List<ChangeHandle>();
        private int _openCount;

        public event EventHandler<ChangesCompletedEventArgs> ChangesCompleted;

        /// <summary>
        /// context tells subscribers what kind of change the handle covers; it may be null.
        /// </summary>
        public ChangeHandle CreateChangeHandle(object context = null)
        {
            var handle = new ChangeHandle(this, context);
            lock (_lock)
            {
                _openCount++;
                _group.Add(handle);
            }
            return handle;
        }

        internal void Close()
        {
            ChangeHandle[] completed;
            lock (_lock)
            {
                if (--_openCount > 0)
                {
                    return;
                }
                completed = _group.ToArray();
                _group.Clear();
            }
            ChangesCompleted?.Invoke(this, new ChangesCompletedEventArgs(completed));
        }
    }

    public sealed class ChangeHandle : IDisposable
    {
        private ChangeManager _manager;

        internal ChangeHandle(ChangeManager manager, object context)
        {
            _manager = manager;
            Context = context;
        }

        public object Context { get; }

        /// <summary>
        /// Only the first call closes the handle.
        /// </summary>
        public void Dispose()
        {
            var manager = _manager;
            _manager = null;
            manager?.Close();
        }
    }

    public class ChangesCompletedEventArgs : EventArgs
    {
        public ChangesCompletedEventArgs(ChangeHandle[] changeItems)
        {
            ChangeItems = changeItems;
        }

        public ChangeHandle[] ChangeItems { get; }
    }
}
