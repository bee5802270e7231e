using System;

namespace CALVAVO.Model.Property.TimeLimits
{
    /// <summary>
    /// Longest time a bypass may stay on: 1 s to 12 h in 1 s steps, 1 h by default.
    /// </summary>
    public class Bypass : TimeLimit
    {
        public Bypass()
            : base(PropertyType.TIME_LIMIT_BYPASS, TimeSpan.FromSeconds(1), TimeSpan.FromHours(12), TimeSpan.FromHours(1), TimeSpan.FromSeconds(1))
        {
        }

        public override Base CreateCopy()
        {
            return new Bypass() { _Value = this._Value };
        }
    }
}
