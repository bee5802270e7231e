using System;

namespace CALVAVO.Model.Property.TimeLimits
{
    /// <summary>
    /// Longest time muting may last: 1 s to 12 h in 1 s steps, or no limit at all when
    /// IsInfinite is set.
    /// </summary>
    public class Muting : TimeLimit
    {
        private bool _IsInfinite;

        public Muting()
            : base(PropertyType.TIME_LIMIT_MUTING, TimeSpan.FromSeconds(1), TimeSpan.FromHours(12), TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(1))
        {
        }

        public bool IsInfinite
        {
            get { return _IsInfinite; }
            set
            {
                if (_IsInfinite != value)
                {
                    _IsInfinite = value;
                    RaisePropertyChanged("IsInfinite");
                }
            }
        }

        public override bool DoesValueMatch(Base Other)
        {
            return base.DoesValueMatch(Other) && ((Muting)Other)._IsInfinite == this._IsInfinite;
        }

        public override Base CreateCopy()
        {
            return new Muting() { _Value = this._Value, _IsInfinite = this._IsInfinite };
        }
    }
}
