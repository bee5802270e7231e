/*
 * Extends a TimeLimit property with an Enabled flag and builds it from a zero span and millisecond
 * spans of 65535, 5000 and 1. Copies carry both the flag and the stored value, and two instances
 * match only when the base comparison and the flag both agree.
 */
using System;
using System.ComponentModel;

namespace CALVAVO.Model.Property
{
    public class NetworkTimeout : TimeLimit, INotifyPropertyChanged
    {
        private bool _Enabled;

        public NetworkTimeout()
            : base(PropertyType.NETWORK_TIMEOUT, TimeSpan.Zero, TimeSpan.FromMilliseconds(65535), TimeSpan.FromMilliseconds(5000), TimeSpan.FromMilliseconds(1))
        {
        }

        public override Base CreateCopy()
        {
            return new NetworkTimeout()
            {
                _Enabled = this._Enabled,
                _Value = this._Value,
            };
        }

        public override bool DoesValueMatch(Base Other)
        {
            return base.DoesValueMatch(Other) && this.Enabled == (Other as NetworkTimeout).Enabled;
        }

        public bool Enabled
        {
            get { return this._Enabled; }
            set
            {
                // Notifies only when the flag actually changes.
                if (this._Enabled != value)
                {
                    this._Enabled = value;
                    RaisePropertyChanged("Enabled");
                }
            }
        }
    }
}
