/*
 * Boolean property BOOLEAN_PROFINET_ENABLED defaulting to false, with a constructor that takes a
 * start value; CreateCopy carries only _Value across.
 */
using System;
using CALVAVO.Model.Common;

namespace CALVAVO.Model.Property.Booleans
{
    public class ProfinetEnabled : Boolean
    {
        public ProfinetEnabled() :
            this(false)
        {

        }

        public ProfinetEnabled(bool value) :
            base(PropertyType.BOOLEAN_PROFINET_ENABLED, value)
        {

        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new ProfinetEnabled { _Value = this._Value };
        }
    }
}
