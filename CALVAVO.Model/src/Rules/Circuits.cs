/*
 * Decides whether a circuit definition may be chosen for an element, based on where the element's
 * primary output is already connected. It returns a RulingType rather than throwing, except when
 * an argument is null. Two restrictions are checked in order, and the first violation found is
 * returned, so the EDM check takes precedence over the muting check.
 */
using System;
using System.Linq;

using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.SafetyInput;

namespace CALVAVO.Model.Rules
{
    public class Circuits
    {
        public static RulingType Case_NNNN_CanCircuitDefinitionBeUsed (CALVAVO.Model.Element.Base element, CircuitDefinition circuitDefinition)
        {
            if (element == null) throw new ArgumentNullException("element");
            if (circuitDefinition == null) throw new ArgumentNullException("circuitDefinition");
            
            // An external device monitoring element may use the dual-channel 2-terminal circuit
            // only if every destination of its primary output is an EDM input node. If there are
            // no destinations yet, the loop does nothing and the choice passes.
            if (element is ExternalDeviceMonitoring && circuitDefinition == CircuitDefinition.DualChannel2Terminal)
            {
                foreach (InputNode inputNodeDestination in element.Properties.OutputNodePrimary.Destinations)
                {
                    if (!(inputNodeDestination is InputNodeEDM))
                    {
                        return RulingType.INVALID_CIRCUIT_SELECTION_EDM_DUAL_CHANNEL_2_TERMINAL_NOT_ALLOWED;
                    }
                }
            }

            // The muting check runs only when the element has both a circuit property and a
            // primary output node.
            if (((element.Properties.Circuit != null) && (element.Properties.OutputNodePrimary != null)))
            {
                foreach (InputNode inputNodeDestination in element.Properties.OutputNodePrimary.Destinations)
                {
                    // Reaching either muting pair input node restricts the allowed circuits, and
                    // one such destination is enough to reject the choice.
                    if (inputNodeDestination is InputNodeMutePair1 ||
                        inputNodeDestination is InputNodeMutePair2)
                    {
                        // The allowed set is the muting sensor pair family's circuits plus the
                        // three dual complementary variants. Any circuit outside that union is
                        // rejected.
                        if (MutingSensorPair.FamilyDescriptor.CircuitGroup.Union(new[]
                        {
                            CircuitDefinition.DualComplimentary4Terminal,
                            CircuitDefinition.DualComplimentary5Terminal,
                            CircuitDefinition.DualComplimentaryPNPSwitch
                        }).Contains(circuitDefinition) == false)
                        {
                            return RulingType.INVALID_CIRCUIT_SELECTION_INPUT_CIRCUIT_NOT_ALLOWED_AS_MUTING_SENSOR;
                        }
                    }
                }
            }

            return RulingType.VALID;
        }
    }
}
