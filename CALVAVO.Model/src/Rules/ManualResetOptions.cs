using System;
using CALVAVO.Model.Element;

namespace CALVAVO.Model.Rules
{
    /// <summary>
    /// Static rule deciding where a reset type may be assigned.
    /// </summary>
    public class ManualResetOptions
    {
        /// <summary>
        /// Checks if a given pre-existing or just appended module, and rest type are a legal combination.
        /// </summary>
        /// <param name="project">Active project object.</param>
        /// <param name="targetModule">IF NOT NULL, the target module where a manual reset will be located.</param>
        /// <param name="manualResetOptionType">Manual reset option to assign.</param>
        /// <returns>VALID or INVALID_MANUAL_RESET_OPTION_SYSTEM_RESET_MUST_BE_ON_BASE_MODULE if target module is provided and 
        /// reset type is SYSTEM and module is not the base module.</returns>
        public static RulingType Case_NNNN_CanManualResetTypeBeAssigned(Project project, Module targetModule, ManualResetOptionType manualResetOptionType)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            // Only SYSTEM is restricted; every other reset type is valid on any module.
            if (manualResetOptionType == ManualResetOptionType.SYSTEM)
            {
                // A null module skips the placement check, so SYSTEM is valid when no module is
                // given.
                if (targetModule != null)
                {
                    // Modules[0] is treated as the base module, compared by reference; the project
                    // needs at least one module for this lookup.
                    if (targetModule != project.Modules[0])
                    {
                        return RulingType.INVALID_MANUAL_RESET_OPTION_SYSTEM_RESET_MUST_BE_ON_BASE_MODULE;
                    }
                }
            }

            return RulingType.VALID;
        }
    }

}
