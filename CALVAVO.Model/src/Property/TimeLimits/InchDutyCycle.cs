using System;

namespace CALVAVO.Model.Property.TimeLimits
{
    /// <summary>
    /// On time within each press control inching period: 10 ms to 10 s in 10 ms steps.
    /// </summary>
    public class InchDutyCycle : TimeLimit
    {
        public InchDutyCycle()
            : base(PropertyType.TIME_LIMIT_INCH_DUTY_CYCLE, TimeSpan.FromMilliseconds(10), TimeSpan.FromSeconds(10), TimeSpan.FromMilliseconds(500), TimeSpan.FromMilliseconds(10))
        {
        }

        public override Base CreateCopy()
        {
            return new InchDutyCycle() { _Value = this._Value };
        }
    }
}
