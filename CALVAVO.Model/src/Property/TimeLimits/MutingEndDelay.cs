using System;

namespace CALVAVO.Model.Property.TimeLimits
{
    /// <summary>
    /// Delay after the muting sensors clear before muting ends: 0 to 10 s in 1 ms steps.
    /// </summary>
    public class MutingEndDelay : TimeLimit
    {
        public MutingEndDelay()
            : base(PropertyType.TIME_LIMIT_MUTING_END_DELAY, TimeSpan.Zero, TimeSpan.FromSeconds(10), TimeSpan.Zero, TimeSpan.FromMilliseconds(1))
        {
        }

        public override Base CreateCopy()
        {
            return new MutingEndDelay() { _Value = this._Value };
        }
    }
}
