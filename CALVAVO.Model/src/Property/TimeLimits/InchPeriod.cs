using System;

namespace CALVAVO.Model.Property.TimeLimits
{
    /// <summary>
    /// Period of the press control inching cycle: 10 ms to 10 s in 10 ms steps.
    /// </summary>
    public class InchPeriod : TimeLimit
    {
        public InchPeriod()
            : base(PropertyType.TIME_LIMIT_INCH_PERIOD, TimeSpan.FromMilliseconds(10), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(1), TimeSpan.FromMilliseconds(10))
        {
        }

        public override Base CreateCopy()
        {
            return new InchPeriod() { _Value = this._Value };
        }
    }
}
