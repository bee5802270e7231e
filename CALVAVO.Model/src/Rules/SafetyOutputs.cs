using System;
using System.Linq;
using CALVAVO.Model.Element;
using CALVAVO.Model.LogicBlock;
using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Property;
using CALVAVO.Model.SafetyInput;

namespace CALVAVO.Model.Rules
{
    /// <summary>
    /// Static rule requiring at least one connected safety output once the project has inputs or
    /// function blocks.
    /// </summary>
    public class SafetyOutputs
    {
        public static RulingType Case_NNNN_IsMinimumSafetyOutputCountValid(Project project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }
            // If neither Functional blocks nor safety inputs exist, there is no need to control Safety Output count
            if (project.Inputs.Count <= 0 && project.FunctionBlocks.Count <= 0)
            {
                return RulingType.VALID;
            }

            // Iterate safety outputs and look for any safety output that is connected
            foreach (SafetyOutput safetyOutput in project.SafetyOutputs)
            {
                if (project.IsElementPartiallyConnected(safetyOutput))
                {
                    return RulingType.VALID;
                }
            }

            return RulingType.INVALID_SAFETY_OUTPUTS_MINIMUM_COUNT_INVALID;
        }
    }
}
