using System;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;

namespace CALVAVO.Model.Rules
{
    /// <summary>
    /// Static rule checks for linking one safety output to another; each returns a RulingType and
    /// throws only on bad arguments.
    /// </summary>
    public class LinkedSafetyOutputs
    {
        ///*
        // * Safety output AA may link from this safety output only if output has no output delay
        // */
        public static RulingType Case_NNNN_CanSafetyOutputBeLinkedFrom(CALVAVO.Model.Property.Owner safetyOutputProperties)
        {
            // The properties passed in must belong to a SafetyOutput; any other owner is a caller
            // error and throws.
            if (!(safetyOutputProperties.Parent is SafetyOutput))
            {
                throw new ArgumentException("safetyOutputProperties must have safety output parent");
            }

            // No Delay allowed
            if (safetyOutputProperties.OutputDelay.DelayType != DelayType.NONE)
            {
                // The delay check runs first, so an unconnected output with a delay reports the
                // delay ruling.
                return RulingType.INVALID_LINK_FROM_SAFETY_OUTPUT_HAS_DELAY;
            }

            // Must be linked if activated
            if (safetyOutputProperties.InputNodePrimary.ConnectedSources.Count == 0)
            {
                // An output with no source on its primary input cannot be linked from.
                return RulingType.INVALID_LINK_FROM_SAFETY_OUTPUT_NOT_CONNECTED;
            }

            return RulingType.VALID;
        }

        ///*
        // * Safety output can not link to itself, the output has off delay, output is not already being liked from someplace, and
        // * the two safety outputs must share the same safety input.
        // */
        public static RulingType Case_NNNN_CanSafetyOutputBeLinkedTo(Project project, CALVAVO.Model.Element.SafetyOutput linkFromSafetyOutput, CALVAVO.Model.Element.SafetyOutput linkToSafetyOutput)
        {
            // All three arguments are required; null throws rather than returning a ruling.
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }
            if (linkFromSafetyOutput == null)
            {
                throw new ArgumentNullException("linkFromSafetyOutput");
            }
            if (linkToSafetyOutput == null)
            {
                throw new ArgumentNullException("linkToSafetyOutput");
            }

            // Safety output cannot link to itself
            if (linkToSafetyOutput == linkFromSafetyOutput)
            {
                return RulingType.INVALID_LINKED_SAFETY_OUTPUTS_MUST_BE_DIFFERENT;
            }

            // safety output must have off delay
            if (linkToSafetyOutput.Properties.OutputDelay.DelayType != DelayType.OFF_DELAY)
            {
                return RulingType.INVALID_LINK_TO_SAFETY_OUTPUT_MUST_HAVE_OFF_DELAY;
            }

            // Must be linked if activated
            if (linkToSafetyOutput.Properties.InputNodePrimary.ConnectedSources.Count == 0)
            {
                return RulingType.INVALID_LINK_TO_SAFETY_OUTPUT_NOT_CONNECTED;
            }

            if (linkFromSafetyOutput.Properties.InputNodePrimary.ConnectedSources.Count == 0)
            {
                return RulingType.INVALID_LINK_FROM_SAFETY_OUTPUT_NOT_CONNECTED;
            }

            // Must share same source
            if (linkFromSafetyOutput.Properties.InputNodePrimary.ConnectedSources[0].Node != linkToSafetyOutput.Properties.InputNodePrimary.ConnectedSources[0].Node)
            {
                return RulingType.INVALID_LINKED_SAFETY_OUTPUTS_REQUIRE_SAME_INPUT_SOURCE;
            }

            // Another output already selecting this target is rejected. The link-from output
            // itself is skipped, so re-checking an existing link still passes.
            foreach (CALVAVO.Model.Element.SafetyOutput safetyOutput in project.SafetyOutputs)
            {
                if (safetyOutput.Properties.LinkToSafetyOutputSelector.Value == linkToSafetyOutput && safetyOutput != linkFromSafetyOutput)
                {
                    return RulingType.INVALID_LINK_TO_SAFETY_OUTPUT_ALREADY_LINKED_FROM;
                }
            }

            return RulingType.VALID;
        }
    }
}
