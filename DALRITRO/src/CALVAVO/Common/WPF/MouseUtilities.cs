using System.Collections.Generic;
using System.Windows.Input;

namespace CALVAVO.Common.WPF
{
    /// <summary>
    /// Shows the wait cursor while at least one requestor has asked for it and not yet withdrawn.
    /// Call from the UI thread.
    /// </summary>
    public static class MouseUtilities
    {
        private static readonly HashSet<object> _busyRequestors = new HashSet<object>();

        public static void AddBusyCursorRequestor(object requestor)
        {
            if (_busyRequestors.Add(requestor) && _busyRequestors.Count == 1)
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }
        }

        public static void RemoveBusyCursorRequestor(object requestor)
        {
            if (_busyRequestors.Remove(requestor) && _busyRequestors.Count == 0)
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
