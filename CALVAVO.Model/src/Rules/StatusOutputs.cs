/*
 * Supplies two rules that decide whether a status output of a given element type may bind to a
 * target. One rule covers binding to a safety output, the other binding to a physical input. Each
 * runs its rejection checks first and ends in a switch that accepts known status types and throws
 * on any other. Because of that order, an unknown type only throws when the target passes the
 * earlier checks.
 */
using System;
using CALVAVO.Model.Element;
using CALVAVO.Model.LogicBlock;

namespace CALVAVO.Model.Rules
{
    public class StatusOutputs
    {
        public static RulingType Case_NNNN_CanStatusOutputBindToSafetyOutput(Project project, ElementType statusOutputType, SafetyOutput safetyOutput)
        {
            if (safetyOutput == null)
            {
                throw new System.ArgumentNullException("safetyOutput");
            }

            // Checked before the switch, so an unconnected safety output yields this ruling even
            // for a status type the switch would reject by throwing.
            if (!project.IsElementPartiallyConnected(safetyOutput))
            {
                return RulingType.INVALID_SAFETY_OUTPUT_NOT_CONNECTED;
            }

            switch (statusOutputType)
            {
                // For this type, the delay setting decides validity: a safety output with delay
                // NONE is rejected.
                case ElementType.STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS:
                    {
                        // Any delay type other than NONE, including OFF_DELAY, allows the
                        // delay-in-progress status.
                        if (safetyOutput.Properties.OutputDelay.DelayType != DelayType.NONE)
                            return RulingType.VALID;
                        return RulingType.INVALID_STATUS_OUTPUT_DELAY_IN_PROGRESS_REQUIRES_OUTPUT_DELAY;
                    }

                // These tracking types need nothing beyond the safety output being at least
                // partially connected.
                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT:
                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT:
                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_LOGICAL_STATE:
                    return RulingType.VALID;

                // Any status type not listed, including input-tracking types, throws instead of
                // returning a ruling.
                default:
                    throw new Exception("Invalid type detected");
            }
        }

        public static RulingType Case_NNNN_CanStatusOutputBindToPhysicalInput(ElementType statusOutputType, CALVAVO.Model.Element.Input physicalInput)
        {
            if (physicalInput == null)
            {
                throw new System.ArgumentNullException("physicalInput");
            }

            if (physicalInput == null && !(physicalInput is CALVAVO.Model.Element.NonSafetyInput))
            {
                return RulingType.INVALID_STATUS_OUTPUT_CAN_NOT_BIND_TO_NON_INPUT;
            }

            // Inputs implementing either interface are rejected for every status type. They are
            // checked first, so a virtual input of this kind gets this ruling rather than the
            // virtual-fault one.
            if (physicalInput is CALVAVO.Model.NonSafetyInput.IManualReset || physicalInput is CALVAVO.Model.NonSafetyInput.ICancelOffDelay)
            {
                return RulingType.INVALID_STATUS_OUTPUT_CAN_NOT_BIND_TO_PULSED_INPUT;
            }

            // Only the fault-tracking type is refused for virtual inputs. For example, TRACK_INPUT
            // with the same virtual input reaches the switch and returns VALID.
            if (statusOutputType == ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT && physicalInput is Element.VirtualNonSafetyInput)
            {
                return RulingType.INVALID_VIRTUAL_INPUTS_DO_NOT_HAVE_FAULTS;
            }

            // Accepts the fault, plain and three group tracking types; any other status type
            // throws.
            switch (statusOutputType)
            {
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP1:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP3:
                    return RulingType.VALID;

                default:
                    throw new Exception("Invalid type detected");
            }
        }
    }
}
