using System.Diagnostics;
using CALVAVO.Common.WeakEvents;
using log4net;

namespace CALVAVO.Common
{
    public static class LogTiming
    {
        /// <summary>
        /// Logs the section's start at debug level and, when the returned token is disposed, its
        /// duration in milliseconds.
        /// </summary>
        public static System.IDisposable EnterTimedSection(ILog log, string sectionName)
        {
            log.DebugFormat("{0} started", sectionName);
            var watch = Stopwatch.StartNew();
            return new Scope(() => log.DebugFormat("{0} took {1} ms", sectionName, watch.ElapsedMilliseconds));
        }
    }
}
