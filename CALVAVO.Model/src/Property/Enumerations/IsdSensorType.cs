using System;
using System.Linq;

namespace CALVAVO.Model.Property.Enumerations
{
    /// <summary>
    /// The kind of sensor on an ISD chain node. New instances start at NONE.
    /// </summary>
    public class IsdSensorType : ChoiceList<IsdNodeType>
    {
        public IsdSensorType()
            : base(PropertyType.ENUMERATION_ISDSENSORTYPE, Enum.GetValues(typeof(IsdNodeType)).OfType<IsdNodeType>(), IsdNodeType.NONE)
        {
        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new IsdSensorType { _Value = _Value };
        }
    }
}
