/*
 * Boolean property BOOLEAN_MONITORED_RESET starting true; a copy takes over only _Value from this
 * instance.
 */
namespace CALVAVO.Model.Property.Booleans
{
    using CALVAVO.Model.Common;

    public class MonitoredReset : Boolean
    {
        public MonitoredReset()
            : base(PropertyType.BOOLEAN_MONITORED_RESET, true)
        {

        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new MonitoredReset { _Value = this._Value };
        }
    }
}
