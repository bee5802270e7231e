/*
 * Choice-list property ENUMERATION_BYPASS_OVERRIDE_MODE offering three BypassOverrideModeType
 * options, with NONE as the default. The same static list is handed to the base constructor of
 * every instance.
 */
using System.Collections.Generic;
using CALVAVO.Model.Common;

namespace CALVAVO.Model.Property.Enumerations
{
    public class BypassOverrideMode : ChoiceList<BypassOverrideModeType>
    {
        static public List<BypassOverrideModeType> _BypassOverrideChoices;

        static BypassOverrideMode()
        {
            _BypassOverrideChoices = new List<BypassOverrideModeType>
            {
                BypassOverrideModeType.NONE,
                BypassOverrideModeType.BYPASS,
                BypassOverrideModeType.MUTE_DEPENDENT_OVERRIDE
            };
        }

        public BypassOverrideMode()
            : base(PropertyType.ENUMERATION_BYPASS_OVERRIDE_MODE, _BypassOverrideChoices, BypassOverrideModeType.NONE)
        {
        }

        public override CALVAVO.Model.Property.Base CreateCopy()
        {
            // The right-hand _Value binds to this instance and the left-hand one to the new
            // object, so the copy keeps the current choice.
            return new BypassOverrideMode { _Value = _Value };
        }
    }

}
