using System.Collections.Generic;
using CALVAVO.Model.Common;

namespace CALVAVO.Model.Property.Enumerations
{
    public class SignalConvention : ChoiceList<SignalConventionType>
    {
        /// <summary>
        /// One list object shared by all instances, holding the two choices in Add order.
        /// </summary>
        public static List<SignalConventionType>_SignalConventionTypeChoices;

        static SignalConvention()
        {
            _SignalConventionTypeChoices = new List<SignalConventionType>();
            _SignalConventionTypeChoices.Add(SignalConventionType.VDC_24);
            _SignalConventionTypeChoices.Add(SignalConventionType.VDC_0);
        }

        /// <summary>
        /// New instances start at VDC_24, the first choice.
        /// </summary>
        public SignalConvention()
            : base(PropertyType.ENUMERATION_SIGNAL_CONVENTION, _SignalConventionTypeChoices, SignalConventionType.VDC_24)
        {
        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            return new SignalConvention { _Value = _Value };
        }

    }
}
