using System;
using System.Threading;

namespace CALVAVO.Common.WeakEvents
{
    /// <summary>
    /// Token for a subscription: Dispose ends it. Disposing again does nothing.
    /// </summary>
    public sealed class Scope : IDisposable
    {
        private Action _end;

        internal Scope(Action end)
        {
            _end = end;
        }

        public void Dispose()
        {
            Interlocked.Exchange(ref _end, null)?.Invoke();
        }
    }
}
