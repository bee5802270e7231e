using System;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.Property;

namespace CALVAVO.Model.Rules
{
    /// <summary>
    /// Static rule for muting two-hand-control blocks.
    /// </summary>
    public class TwoHandControlFunctionBlock
    {
        public static RulingType Case_NNNN_IsMutedTHCInputNodeRequired(MutingTHC thcFunctionBlock)
        {
            if (thcFunctionBlock == null)
            {
                throw new ArgumentNullException("thcFunctionBlock");
            }
            // If mute pair 1 input node is not visible, we can skip
            if (thcFunctionBlock.Properties.InputNodeMutePair1.Visibility == NodeVisibility.Collapsed)
            {
                return RulingType.VALID;
            }

            // iterate all connected input branches
            foreach (InputNode.Source inputNodeSource in thcFunctionBlock.Properties.InputNodeTHC.EnabledSources)
            {
                // If we are connected to a muted branch, we are valid
                if (inputNodeSource.Mutability == NodeMutability.Muted)
                {
                    return RulingType.VALID;
                }
            }

            // Also reached when there are no enabled sources.
            return RulingType.INVALID_THC_BLOCK_REQUIRES_MUTED_THC_INPUT_NODE;
        }
    }
}
