using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace CALVAVO.Model.ScopeServer
{
    /// <summary>
    /// Records scope channel transitions, each stamped with the high resolution clock, in a
    /// bounded buffer; once full, the oldest events are dropped.
    /// </summary>
    public static class ScopeServer
    {
        private const int MAXIMUM_EVENTS = 10000;

        private struct Event
        {
            public long Ticks;
            public int ChannelIndex;
            public bool State;
        }

        private static readonly Queue<Event> _Events = new Queue<Event>();
        private static readonly object _Lock = new object();

        public static void AddEvent(ScopeChannel channel)
        {
            if (channel == null) { throw new ArgumentNullException("channel"); }
            lock (_Lock)
            {
                if (_Events.Count >= MAXIMUM_EVENTS)
                {
                    _Events.Dequeue();
                }
                _Events.Enqueue(new Event { Ticks = Stopwatch.GetTimestamp(), ChannelIndex = channel.Index, State = channel.State });
            }
        }
    }
}
