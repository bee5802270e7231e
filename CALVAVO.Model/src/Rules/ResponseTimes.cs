/*
 * Groups four static response-time rules, each returning a RulingType and throwing
 * ArgumentNullException on null input. One rejects single-channel circuits. One accepts only a
 * fixed set of input element types. One treats certain logic blocks, or any block with an inverted
 * output, as exempt. One treats an inverted invertible input node source as exempt.
 */
using System;
using CALVAVO.Model.Element;
using CALVAVO.Model.LogicBlock;
using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Property;
using CALVAVO.Model.SafetyInput;
namespace CALVAVO.Model.Rules
{
    public class ResponseTimes
    {
        public static RulingType Case_NNNN_IsCircuitValid(Circuit circuitProperty)
        {
            if (circuitProperty == null)
            {
                throw new ArgumentNullException("circuitProperty");
            }

            // Any of the three single-channel circuit types is rejected; every other circuit type
            // is valid.
            if (circuitProperty.CircuitValue.Type == CircuitType.SINGLE_CHANNEL_1_TERMINAL || circuitProperty.CircuitValue.Type == CircuitType.SINGLE_CHANNEL_2_TERMINAL || circuitProperty.CircuitValue.Type == CircuitType.SINGLE_CHANNEL_PNP_SWITCH)
            {
                return RulingType.INVALID_RESPONSE_TIME_INVALID_CIRCUIT;
            }
            return RulingType.VALID;
        }
        public static RulingType Case_NNNN_IsInputValid(Element.Base element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            // These are type tests, so a subclass of any listed type also passes. OnOff is the
            // only non-safety input in the list.
            if (element is EmergencyStop || element is BusMonitor || element is GateSwitch || element is OpticalSensor || element is ISDDevice || element is TwoHandControl || element is SafetyMat || element is ProtectiveStop || element is EnablingDevice || element is RopePull ||
                element is BypassSwitch || element is PressControlMuteSensor || element is PressControlSQS || element is FootPedal || element is CycleInitiation || element is OnOff)
            {
                return RulingType.VALID;
            }
            return RulingType.INVALID_RESPONSE_TIME_INVALID_ELEMENT;
        }
        public static RulingType Case_NNNN_IsBlockNonExempt(Element.Base element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            // The is tests mean subclasses of these six block types are also exempt.
            if (element is NOT || element is NAND || element is NOR || element is XOR || element is RSFlipFlop || element is SRFlipFlop)
            {
                return RulingType.INVALID_RESPONSE_TIME_BLOCK_EXEMPT;
            }
            // A block outside the six named types becomes exempt only if all three hold: it has a
            // primary output node, that node is invertible, and its polarity is Inverted. An
            // invertible node with normal polarity stays valid.
            if (element is Block)
            {
                if (element.Properties.OutputNodePrimary != null && element.Properties.OutputNodePrimary.IsInvertible && element.Properties.OutputNodePrimary.Polarity == NodePolarity.Inverted)
                {
                    return RulingType.INVALID_RESPONSE_TIME_BLOCK_EXEMPT;
                }
            }
            return RulingType.VALID;
        }
        public static RulingType Case_NNNN_IsInputNodeNonExempt(Property.InputNode.Source source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            // Both conditions are needed; an inverted polarity on a source that is not invertible
            // still counts as valid.
            if (source.IsInvertable && source.Polarity == NodePolarity.Inverted)
            {
                return RulingType.INVALID_RESPONSE_TIME_INPUT_NODE_EXEMPT;
            }
            return RulingType.VALID;
        }  
    }
}
