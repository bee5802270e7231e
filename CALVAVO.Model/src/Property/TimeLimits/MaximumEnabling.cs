using System;

namespace CALVAVO.Model.Property.TimeLimits
{
    /// <summary>
    /// Longest time an enabling device may hold the outputs on: 1 s to 30 min in 1 s steps.
    /// </summary>
    public class MaximumEnabling : TimeLimit
    {
        public MaximumEnabling()
            : base(PropertyType.TIME_LIMIT_MAXIMUM_ENABLING, TimeSpan.FromSeconds(1), TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(10), TimeSpan.FromSeconds(1))
        {
        }

        public override Base CreateCopy()
        {
            return new MaximumEnabling() { _Value = this._Value };
        }
    }
}
