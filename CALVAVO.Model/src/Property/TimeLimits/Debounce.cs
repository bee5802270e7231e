using System;

namespace CALVAVO.Model.Property.TimeLimits
{
    /// <summary>
    /// Debounce time for a closed-to-open input transition. The default limits are 6 ms to
    /// 1.5 s with 50 ms to start; inputs with other limits pass their own.
    /// </summary>
    public class DebounceClosedOpen : TimeLimit
    {
        public DebounceClosedOpen()
            : this(TimeSpan.FromMilliseconds(6), TimeSpan.FromMilliseconds(1500), TimeSpan.FromMilliseconds(50), TimeSpan.FromMilliseconds(1))
        {
        }

        public DebounceClosedOpen(TimeSpan lowerLimit, TimeSpan upperLimit, TimeSpan defaultValue, TimeSpan increment)
            : base(PropertyType.TIME_LIMIT_DEBOUNCE_CLOSED_OPEN, lowerLimit, upperLimit, defaultValue, increment)
        {
        }

        public override Base CreateCopy()
        {
            return new DebounceClosedOpen(this.LowerLimit, this.UpperLimit, this._Value, this.Increment);
        }
    }

    /// <summary>
    /// Debounce time for an open-to-closed input transition. The default limits are 10 ms to
    /// 1.5 s with 50 ms to start.
    /// </summary>
    public class DebounceOpenClosed : TimeLimit
    {
        public DebounceOpenClosed()
            : this(TimeSpan.FromMilliseconds(10), TimeSpan.FromMilliseconds(1500), TimeSpan.FromMilliseconds(50), TimeSpan.FromMilliseconds(1))
        {
        }

        public DebounceOpenClosed(TimeSpan lowerLimit, TimeSpan upperLimit, TimeSpan defaultValue, TimeSpan increment)
            : base(PropertyType.TIME_LIMIT_DEBOUNCE_OPEN_CLOSED, lowerLimit, upperLimit, defaultValue, increment)
        {
        }

        public override Base CreateCopy()
        {
            return new DebounceOpenClosed(this.LowerLimit, this.UpperLimit, this._Value, this.Increment);
        }
    }
}
