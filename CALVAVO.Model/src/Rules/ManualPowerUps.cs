/*
 * Supplies two project-level rules that compare whether the manual power-up reset type is still
 * unclaimed in the project's reset manager with whether any function block or available safety
 * output uses manual power-up mode. Both rules share one helper for the usage check. Both return
 * the same invalid ruling when their condition fails.
 */
using System.Linq;
using CALVAVO.Model.Element;

namespace CALVAVO.Model.Rules
{
    public class ManualPowerUps
    {
        /// <summary>
        /// Only looks at a function block or safety output whose PowerUpMode property is present.
        /// Each break exits only its own loop, so the safety-output loop still runs after a
        /// function-block match, but the result stays true.
        /// </summary>
        private static bool ManualPowerupUsersExist(Project project)
        {
            bool manualPowerupUserExists = false;

            foreach (Block block in project.FunctionBlocks)
            {
                if (block.Properties.PowerUpMode != null)
                {
                    if (block.Properties.PowerUpMode.Value == PowerUpType.POWER_UP_MANUAL)
                    {
                        manualPowerupUserExists = true;
                        break;
                    }
                }
            }

            // Safety outputs are filtered by IsAvailable, while function blocks above are all
            // checked.
            foreach (SafetyOutput safetyOutput in project.SafetyOutputs.Where(so => so.IsAvailable))
            {
                if (safetyOutput.Properties.PowerUpMode != null)
                {
                    if (safetyOutput.Properties.PowerUpMode.Value == PowerUpType.POWER_UP_MANUAL)
                    {
                        manualPowerupUserExists = true;
                        break;
                    }
                }
            }

            return manualPowerupUserExists;
        }
        /// <summary>
        /// Invalid when MANUAL_POWER_UP is missing from the available list, meaning some manual
        /// reset holds it, yet nothing uses manual power-up mode.
        /// </summary>
        public static RulingType Case_8775_VerifyManualPowerUpHasUsers(Project project)
        {
            if (!project.ResetManager.AvailableResetTypes.Contains(ManualResetOptionType.MANUAL_POWER_UP) && !ManualPowerupUsersExist(project))
            {
                return RulingType.INVALID_MANUAL_RESET_WITH_MANUAL_POWER_UP_MISSING;
            }

            return RulingType.VALID;
        }

        /// <summary>
        /// Invalid when something uses manual power-up mode but MANUAL_POWER_UP is still in the
        /// available list, meaning no manual reset has claimed it.
        /// </summary>
        public static RulingType Case_NNNN_VerifyManualResetWithManualPowerUpIfRequired(Project project)
        {
            if (ManualPowerupUsersExist(project) && project.ResetManager.AvailableResetTypes.Contains(ManualResetOptionType.MANUAL_POWER_UP))
            {
                return RulingType.INVALID_MANUAL_RESET_WITH_MANUAL_POWER_UP_MISSING;
            }

            return RulingType.VALID;
        }
    }
}
