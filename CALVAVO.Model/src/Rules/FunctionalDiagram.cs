/*
 * Static rule checks for a functional diagram in which output nodes of devices and blocks are
 * wired to input nodes of other devices, blocks and safety outputs. The Project-level methods test
 * whole elements through IsElementProperlyConnected, and the node-level methods defer to each
 * node's own minimum-connection test. The remaining public checks each take a proposed output node
 * and input node before they are joined. They decide whether the pairing is preferred, whether it
 * would close a loop or a short circuit, and whether it breaks any device-specific rule. The
 * specific-rules check runs a long ordered chain and reports only the first rule that fails,
 * through the flags argument. Recursive helpers walk the graph upstream through connected sources
 * and downstream through destinations. No state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Functional;
using Base = CALVAVO.Model.Element.Base;
using Boolean = System.Boolean;

namespace CALVAVO.Model.Rules
{
    /// <summary>
    /// Holds no fields, and every member is static, so each check depends only on its arguments and
    /// on the model objects it reaches through owners, parents, sources and destinations.
    /// </summary>
    public class FunctionalDiagram
    {
        /// <summary>
        /// Any result from IsElementProperlyConnected other than RoutingStatus.VALID counts
        /// as a fault. So VALID means nothing is missing, not that the input is unused.
        /// </summary>
        public static RulingType Case_NNNN_IsFunctionalInputInUse(Project project, Base input)
        {
            // Whichever routing fault comes back, the result is the same not-connected ruling.
            // The fault is not passed on to the caller.
            if (project.IsElementProperlyConnected(input) != RoutingStatus.VALID)
            {
                return RulingType.INVALID_FUNCTIONAL_INPUT_NOT_CONNECTED;
            }

            return RulingType.VALID;
        }

        /// <summary>
        /// Same VALID test as for inputs, but for a function or logic block as a whole.
        /// </summary>
        public static RulingType Case_NNNN_IsFunctionalBlockProperlyConnected(Project project, Block block)
        {
            // Any routing status other than VALID from the project gives the block ruling, so the
            // specific routing fault is not passed to the caller.
            if (project.IsElementProperlyConnected(block) != RoutingStatus.VALID)
            {
                return RulingType.INVALID_FUNCTIONAL_BLOCK_NOT_PROPERLY_CONNCTED;
            }
            return RulingType.VALID;
        }

        /// <summary>
        /// Same VALID test, applied to a safety output element.
        /// </summary>
        public static RulingType Case_NNNN_IsFunctionalSafetyOutputProperlyConnected(Project project, SafetyOutput safetyOutput)
        {
            // As with blocks, the safety output's routing status is collapsed to VALID or this
            // single not-connected ruling.
            if (project.IsElementProperlyConnected(safetyOutput) != RoutingStatus.VALID)
            {
                return RulingType.INVALID_FUNCTIONAL_SAFETY_OUTPUT_NOT_PROPERLY_CONNCTED;
            }
            return RulingType.VALID;
        }

        /// <summary>
        /// Delegates entirely to the node's own minimum-connection test. Unlike the element checks
        /// above, it needs no Project.
        /// </summary>
        public static RulingType Case_NNNN_IsFunctionalInputNodeProperlyConnected(InputNode inputNode)
        {
            if (inputNode.MeetsMinimumConnectionRequirements() == false)
            {
                return RulingType.INVALID_FUNCTIONAL_INPUT_NODE_NOT_PROPERLY_CONNECTED;
            }
            return RulingType.VALID;
        }

        /// <summary>
        /// Output-side counterpart of the input node check: a false from the node maps to the
        /// output-node ruling, and anything else gives VALID.
        /// </summary>
        public static RulingType Case_NNNN_IsFunctionalOutputNodeProperlyConnected(OutputNode outputNode)
        {
            if (outputNode.MeetsMinimumConnectionRequirements() == false)
            {
                return RulingType.INVALID_FUNCTIONAL_OUTPUT_NODE_NOT_PROPERLY_CONNECTED;
            }
            return RulingType.VALID;
        }

        /// <summary>
        /// Ranks a candidate pairing rather than validating it. It returns true only when the
        /// output's parent device type matches an input node type made for it, or for a generic
        /// primary-to-primary link. It never returns a RulingType and sets no flags. Checks run in
        /// order and the first match wins, so the same-parent test must stay first to stop a device
        /// being paired with itself.
        /// </summary>
        public static bool Case_NNNN_IsFunctionalConnectionPreferred(OutputNode outputNode, InputNode inputNode)
        {
            // A null node raises ArgumentException with the parameter name as its message. Both
            // checks run before any Owner is dereferenced.
            if (outputNode == null) { throw new System.ArgumentException("outputNode"); }
            if (inputNode == null) { throw new System.ArgumentException("inputNode"); }

            // prevent connections from our own device
            if (outputNode.Owner.Parent == inputNode.Owner.Parent) { return false; }

            // Manual reset sources pair with any of the four reset or set input types. For
            // example, an IManualReset parent feeding a NODE_INPUT_LATCH_RESET node returns true
            // here.
            if (outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.IManualReset)
            {
                if (inputNode.Type == PropertyType.NODE_INPUT_LATCH_RESET ||
                    inputNode.Type == PropertyType.NODE_INPUT_FAULT_RESET || 
                    inputNode.Type == PropertyType.NODE_INPUT_RESET ||
                    inputNode.Type == PropertyType.NODE_INPUT_SET)
                {
                    return true;
                }
            }

            // A MutingSensorPair source is preferred for either mute pair input, so pair 1 and
            // pair 2 are treated alike.
            if (outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.MutingSensorPair)
            {
                if (inputNode.Type == PropertyType.NODE_INPUT_MUTE_PAIR_1 ||
                    inputNode.Type == PropertyType.NODE_INPUT_MUTE_PAIR_2)
                {
                    return true;
                }
            }

            // Two Hand Control sources match only the THC input type.
            if (outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.TwoHandControl)
            {
                if (inputNode.Type == PropertyType.NODE_INPUT_THC)
                {
                    return true;
                }
            }

            // EmergencyStop and RopePull share the single ESRP input type.
            if (outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.EmergencyStop ||
                outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.RopePull)
            {
                if (inputNode.Type == PropertyType.NODE_INPUT_ESRP)
                {
                    return true;
                }
            }

            // Each of the following blocks maps one source device type to one input node type. A
            // source whose type matches but whose target type does not falls through to the later
            // checks instead of returning false.
            if (outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.AdjustableValveMonitor)
            {
                if (inputNode.Type == PropertyType.NODE_INPUT_AVM)
                {
                    return true;
                }
            }

            if (outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.ExternalDeviceMonitoring)
            {
                if (inputNode.Type == PropertyType.NODE_INPUT_EDM)
                {
                    return true;
                }
            }

            // An enabling device source is matched to the enabling-device input type.
            if (outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.EnablingDevice)
            {
                if (inputNode.Type == PropertyType.NODE_INPUT_ENABLING_DEVICE)
                {
                    return true;
                }
            }

            if (outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.BypassSwitch)
            {
                if (inputNode.Type == PropertyType.NODE_INPUT_BYPASS)
                {
                    return true;
                }
            }

            // Mute-enable and cancel-off-delay sources are tested through their interfaces, so any
            // parent implementing them qualifies.
            if (outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.IMuteEnable)
            {
                if (inputNode.Type == PropertyType.NODE_INPUT_MUTE_ENABLE)
                {
                    return true;
                }
            }

            if (outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.ICancelOffDelay)
            {
                if (inputNode.Type == PropertyType.NODE_INPUT_CANCEL_DELAY)
                {
                    return true;
                }
            }

            // This check is non specific allowing connections between primary track.
            if (outputNode.Type == PropertyType.NODE_OUTPUT_PRIMARY && inputNode.Type == PropertyType.NODE_INPUT_PRIMARY &&
                !(outputNode.Owner.Parent is CALVAVO.Model.Element.NonSafetyInput) &&
                !(outputNode.Owner.Parent is CALVAVO.Model.Element.VirtualNonSafetyInput))
            {
                // Reached only when no device-specific pairing above matched. For example, an
                // EmergencyStop output of type NODE_OUTPUT_PRIMARY into a NODE_INPUT_PRIMARY node
                // lands here and returns true. A NonSafetyInput or VirtualNonSafetyInput parent is
                // excluded even when both nodes are primary.
                return true;
            }

            // Anything else is not preferred, including a device-specific source aimed at a
            // non-matching node type.
            return false;
        }

        /// <summary>
        /// Depth-first search backwards from upstreamOwner along the sources of each of its input
        /// nodes. It returns true as soon as any reached owner equals targetOwner. The starting
        /// owner itself is not compared; only the owners that feed it are.
        /// </summary>
        private static bool ReverseDetectFunctionalLoop(Owner targetOwner, Owner upstreamOwner)
        {
            if (targetOwner == null) { throw new System.ArgumentNullException("targetOwner"); }
            if (upstreamOwner == null) { throw new System.ArgumentNullException("upstreamOwner"); }

            // Declared once outside the loops and reassigned for every source visited.
            Owner currentOwner;
            foreach (InputNode inputNode in upstreamOwner.InputNodes)
            {
                foreach (InputNode.Source source in inputNode.ConnectedSources)
                {
                    currentOwner = source.Node.Owner;
                    // A source whose node has no owner aborts the whole search with an exception
                    // rather than being skipped.
                    if (currentOwner == null)
                    {
                        throw new System.Exception("invalid node owner found during search");
                    }

                    if (currentOwner == targetOwner)
                    {
                        return true;
                    }

                    // Continue our search if there is still available upstream and source nodes.
                    if (currentOwner.Parent != null && currentOwner.InputNodes.Count > 0)
                    {
                        // A true from any deeper branch ends the search at once and propagates
                        // straight up through every recursion level.
                        if (ReverseDetectFunctionalLoop(targetOwner, currentOwner) == true)
                        {
                            return true;
                        }
                    }
                }
            }

            // False only after every source of every input node on this owner, and all followed
            // branches, failed to reach the target.
            return false;
        }

        /// <summary>
        /// Prevent creating a functional connection that contains a direct or indirect loop (Rule F1).
        /// This algorithm determines if there is any detectable loop that is present (or is about to
        /// created if the passed arguments are connected).
        /// </summary>
        /// <param name="outputNode">The output node prior to connecting to an input node.</param>
        /// <param name="inputNode">The input node about to be connected to an output node.</param>
        /// <returns>The rule ruling applied to this functional connection determining validity.</returns>
        public static RulingType Case_NNNN_VerifyNoFunctionalLoopPresent(OutputNode outputNode, InputNode inputNode)
        {
            if (outputNode == null) { throw new System.ArgumentException("outputNode"); }
            if (inputNode == null) { throw new System.ArgumentException("inputNode"); }

            // This is the upstream owner where the output node is located.
            Owner upstreamOwner = outputNode.Owner;

            // The new link would run from outputNode.Owner to inputNode.Owner, so a loop exists if
            // inputNode.Owner already sits somewhere upstream of outputNode.Owner. Example: with A
            // feeding B, connecting B's output to A's input searches B's sources, finds A equal to
            // the target, and returns the loop ruling.
            if (ReverseDetectFunctionalLoop(inputNode.Owner, upstreamOwner) == true)
            {
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_LOOP;
            }

            return RulingType.VALID;
        }

        /// <summary>
        /// Prevent creating a functional connection that contains a short circuit (Rule G7).
        /// This algorithm prevents connecting two unique input node types from the same device.
        /// </summary>
        /// <param name="outputNode">The output node prior to connecting to an input node.</param>
        /// <param name="inputNode">The input node about to be connected to an output node.</param>
        /// <returns>The rule ruling applied to this functional connection determining validity.</returns>
        public static RulingType Case_NNNN_VerifyNoFunctionalShortCircuit(OutputNode outputNode, InputNode inputNode)
        {
            if (outputNode == null) { throw new System.ArgumentException("outputNode"); }
            if (inputNode == null) { throw new System.ArgumentException("inputNode"); }

            // Scans every input node of the target owner, including inputNode itself, for one
            // already wired to outputNode. One source feeding two inputs of the same owner is the
            // short circuit. Example: if outputNode already feeds the owner's primary input,
            // proposing it for another input of that owner returns the short-circuit ruling.
            foreach (InputNode connectedInputNode in inputNode.Owner.InputNodes)
            {
                if (connectedInputNode.IsConnectedTo(outputNode) == true)
                {
                    // Safety Control Relay devices should naturally have multiple inputs connected from
                    // the same device to facilitate safety reset. Because of this, latch reset and fault
                    // reset are considered special cases and shouldn't be prevented per rule G7.
                    if (inputNode.Owner.Parent is SafetyOutput)
                    {
                        // Only the fault-reset and latch-reset pair is excused, in either order.
                        // The continue moves on to the next input node, so other existing links to
                        // outputNode can still fail. If inputNode itself is already connected, its
                        // type equals connectedInputNode's type, so even on a SafetyOutput this
                        // falls to the short-circuit ruling.
                        if ((inputNode.Type == PropertyType.NODE_INPUT_FAULT_RESET &&
                            connectedInputNode.Type == PropertyType.NODE_INPUT_LATCH_RESET) ||
                            (inputNode.Type == PropertyType.NODE_INPUT_LATCH_RESET &&
                             connectedInputNode.Type == PropertyType.NODE_INPUT_FAULT_RESET))
                        {
                            continue;
                        }
                        else
                        {
                            return RulingType.INVALID_FUNCTIONAL_CONNECTION_SHORT_CIRCUIT;
                        }
                    }
                    else
                    {
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_SHORT_CIRCUIT;
                    }
                }
            }

            // VALID only when no other input of the owner shares outputNode, or every shared one
            // is the excused reset pair.
            return RulingType.VALID;
        }

        /// <summary>
        /// Run a list of rules validation testing if rules specific to edge cases are met or not by
        /// connecting the arguments.
        /// </summary>
        /// <param name="outputNode">The output node prior to connecting to an input node.</param>
        /// <param name="inputNode">The input node about to be connected to an output node.</param>
        /// <param name="flags">This is a reference to the object that will store flags that are output.</param>
        /// <param name="isSc10">Whether or not the SC10 mode is being used.</param>
        /// <returns>The rule ruling applied to this functional connection determining validity.</returns>
        public static RulingType Case_NNNN_VerifyFunctionalConnectionMeetsAllSpecificRules(OutputNode outputNode, InputNode inputNode, ref ConnectionFlags flags, bool isSc10)
        {
            // The checks below run in a fixed order. The first failing one writes its rule into
            // flags.ConnectionRule and returns the single FAILS_SPECIFIC_RULE ruling. The VALID
            // path leaves flags unchanged. Reordering checks changes which rule is reported when
            // several apply.
            if (outputNode == null) { throw new System.ArgumentException("outputNode"); }
            if (inputNode == null) { throw new System.ArgumentException("inputNode"); }

            // Connecting to or from a safety output that is not availble (not placed) to connect to.
            if (new Func<SafetyOutput, bool>(so => so != null && !so.IsAvailable)(outputNode.Owner.Parent as SafetyOutput) ||
                new Func<SafetyOutput, bool>(so => so != null && !so.IsAvailable)(inputNode.Owner.Parent as SafetyOutput))
            {
                // Each lambda receives the parent cast with as, which yields null for any parent
                // that is not a SafetyOutput. So only a real SafetyOutput with IsAvailable false,
                // on either end, trips L1.
                flags.ConnectionRule = ConnectionRule.L1;
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            /////////////////////////////////
            // Redundant gated connections.
            /////////////////////////////////
            // Rule A3
            if (outputNode.Owner.Parent == inputNode.Owner.Parent)
            {
                // Comparing parents rather than owners means two different owners under one device
                // still count as the same side and fail A3.
                flags.ConnectionRule = ConnectionRule.A3;
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            // An owner is reset-class when its InputClass is set and equals RESET; a null
            // InputClass counts as not reset. Both flags feed the G-rules here and the exceptions
            // in G4 and G6 further down.
            bool outputNodeReset = false;
            if (outputNode.Owner.InputClass != null && outputNode.Owner.InputClass.Value == InputClassType.RESET)
            {
                outputNodeReset = true; 
            }

            bool inputNodeReset = false;
            if (inputNode.Owner.InputClass != null && inputNode.Owner.InputClass.Value == InputClassType.RESET)
            {
                inputNodeReset = true;
            }

            // G5: a primary input on a reset-class owner accepts a source only from an
            // IManualReset parent or from another reset-class owner.
            if (inputNode is InputNodePrimary &&
                inputNodeReset == true &&
                !(outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.IManualReset) &&
                !outputNodeReset)
            {
                flags.ConnectionRule = ConnectionRule.G5;
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            // G2 and G1 apply the same source restriction to latch reset and fault reset inputs on
            // any owner, not only on reset-class ones.
            if (inputNode is InputNodeLatchReset &&
                !(outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.IManualReset) &&
                !outputNodeReset)
            {
                flags.ConnectionRule = ConnectionRule.G2;
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            if (inputNode is InputNodeFaultReset &&
                !(outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.IManualReset) &&
                !outputNodeReset)
            {
                flags.ConnectionRule = ConnectionRule.G1;
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            // G3 narrows the same restriction for plain reset inputs to EnablingDevice function
            // blocks and SafetyOutputs. Reset inputs on other parents skip it here.
            if (inputNode is InputNodeReset)
            {
                if (inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.EnablingDevice ||
                    inputNode.Owner.Parent is CALVAVO.Model.Element.SafetyOutput)
                {
                    if (!(outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.IManualReset) && !outputNodeReset)
                    {
                        flags.ConnectionRule = ConnectionRule.G3;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }
            }

            // Muting Sensor Pairs must be connected to a valid Muting Sensor Pair sensor.
            if (inputNode is InputNodeMutePair1 || inputNode is InputNodeMutePair2)
            {
                // I1 limits mute pair inputs to five source device types. A source that passes
                // must still pass the wiring check I2.
                if (!(outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.MutingSensorPair) &&
                    !(outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.OpticalSensor) &&
                    !(outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.GateSwitch) &&
                    !(outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.SafetyMat) && 
                    !(outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.ProtectiveStop))
                {
                    flags.ConnectionRule = ConnectionRule.I1;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }

                // Muting sensor pairs must also support the proper wiring set.
                if (outputNode.Owner.Circuit.CircuitValue != CircuitDefinition.DualChannel2Terminal &&
                    outputNode.Owner.Circuit.CircuitValue != CircuitDefinition.DualChannel3Terminal &&
                    outputNode.Owner.Circuit.CircuitValue != CircuitDefinition.DualChannel4Terminal &&
                    outputNode.Owner.Circuit.CircuitValue != CircuitDefinition.DualChannelPNPSwitch &&
                    outputNode.Owner.Circuit.CircuitValue != CircuitDefinition.DualComplimentary4Terminal &&
                    outputNode.Owner.Circuit.CircuitValue != CircuitDefinition.DualComplimentary5Terminal &&
                    outputNode.Owner.Circuit.CircuitValue != CircuitDefinition.DualComplimentaryPNPSwitch &&
                    outputNode.Owner.Circuit.CircuitValue != CircuitDefinition.Complimentary2Terminal &&
                    outputNode.Owner.Circuit.CircuitValue != CircuitDefinition.Complimentary3Terminal &&
                    outputNode.Owner.Circuit.CircuitValue != CircuitDefinition.ComplimentaryPNPSwitch &&
                    outputNode.Owner.Circuit.CircuitValue != CircuitDefinition.SafetyMat4Terminal)
                {
                    // I2 fires when the source owner's circuit is none of the eleven dual-channel,
                    // complimentary or safety-mat definitions listed. This path reads Circuit
                    // without a null check, so it assumes the source owner has one.
                    flags.ConnectionRule = ConnectionRule.I2;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            // C1 and C2 form a two-way lock. Cancel-delay inputs take only ICancelOffDelay
            // sources, and such sources may feed only cancel-delay inputs.
            if (inputNode.Type == PropertyType.NODE_INPUT_CANCEL_DELAY &&
                !(outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.ICancelOffDelay))
            {
                flags.ConnectionRule = ConnectionRule.C1;
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            // G4 is the reverse of the G1 to G5 checks. An IManualReset source may reach only
            // latch reset, fault reset, set or reset inputs, or the primary input of a reset-class
            // owner.
            if (outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.IManualReset &&
                !(inputNode is InputNodeLatchReset) &&
                !(inputNode is InputNodeFaultReset) &&
                !(inputNode is InputNodeSet) &&
                !(inputNode is InputNodeReset) &&
                !(inputNode is InputNodePrimary && inputNodeReset == true))
            {
                flags.ConnectionRule = ConnectionRule.G4;
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            // G6 applies the same list of allowed targets to the primary output of a reset-class
            // owner.
            if (outputNode is OutputNodePrimary &&
                outputNodeReset == true &&
                !(inputNode is InputNodeLatchReset) &&
                !(inputNode is InputNodeFaultReset) &&
                !(inputNode is InputNodeSet) &&
                !(inputNode is InputNodeReset) &&
                !(inputNode is InputNodePrimary && inputNodeReset == true))
            {
                flags.ConnectionRule = ConnectionRule.G6;
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            if (outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.ICancelOffDelay &&
                !(inputNode is InputNodeCancelDelay))
            {
                flags.ConnectionRule = ConnectionRule.C2;
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            // D1 binds only EDM sources wired as DualChannel2Terminal to EDM inputs. EDM sources
            // with other circuits pass this check.
            if (outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.ExternalDeviceMonitoring &&
                outputNode.Owner.Circuit.CircuitValue == CircuitDefinition.DualChannel2Terminal &&
                !(inputNode is InputNodeEDM))
            {
                flags.ConnectionRule = ConnectionRule.D1;
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            /////////////////////////////////
            // Circuit/Device specific connections.
            /////////////////////////////////

            // Muting sensor pairs can only be connected to mute pair inputs.
            if (outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.MutingSensorPair &&
                !(inputNode is InputNodeMutePair1) && !(inputNode is InputNodeMutePair2))
            {
                    // I3 is the reverse of I1: a MutingSensorPair source may feed nothing but the
                    // two mute pair inputs.
                    flags.ConnectionRule = ConnectionRule.I3;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            // For Two Hand Control sources, the target's parent picks the branch. Every branch
            // that does not fail then reaches the shared L4 check after it.
            if (outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.TwoHandControl)
            {
                if (inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.MutingTHC ||
                    inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.PressControl)
                {
                    // MutingTHC and PressControl accept a Two Hand Control only on their THC
                    // input.
                    if (inputNode.Type != PropertyType.NODE_INPUT_THC)
                    {
                        flags.ConnectionRule = ConnectionRule.K1;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }
                else if (inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.Bypass)
                {
                    // A Bypass accepts a Two Hand Control only on its primary input.
                    if (inputNode.Type != PropertyType.NODE_INPUT_PRIMARY)
                    {
                        flags.ConnectionRule = ConnectionRule.K1;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }

                    // B2: if the Bypass's primary output already has a destination, only the first
                    // one is inspected. It must be a THC input of a MutingTHC or PressControl. A
                    // Bypass with no destinations passes.
                    if (inputNode.Owner.OutputNodePrimary.Destinations.Count > 0 &&
                        !(inputNode.Owner.OutputNodePrimary.Destinations[0] is InputNodeTHC &&
                         (inputNode.Owner.OutputNodePrimary.Destinations[0].Owner.Parent is FunctionBlock.MutingTHC ||
                          inputNode.Owner.OutputNodePrimary.Destinations[0].Owner.Parent is FunctionBlock.PressControl)))
                    {
                        flags.ConnectionRule = ConnectionRule.B2;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }
                else
                {
                    // Flip-flops reject a Two Hand Control outright. A SafetyOutput primary input
                    // rejects it when the output is off-delay or its latch reset node is
                    // collapsed. Other parents pass this inner branch.
                    if (inputNode.Owner.Parent is CALVAVO.Model.LogicBlock.RSFlipFlop ||
                        inputNode.Owner.Parent is CALVAVO.Model.LogicBlock.SRFlipFlop)
                    {
                        flags.ConnectionRule = ConnectionRule.K1;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                    else if (inputNode.Owner.Parent is CALVAVO.Model.Element.SafetyOutput &&
                             inputNode.Type == PropertyType.NODE_INPUT_PRIMARY)
                    {
                        if (inputNode.Owner.OutputDelay.DelayType == DelayType.OFF_DELAY ||
                            inputNode.Owner.InputNodeLatchReset.Visibility == NodeVisibility.Collapsed)
                        {
                            flags.ConnectionRule = ConnectionRule.K1;
                            return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                        }
                    }
                }

                // L4 holds for every Two Hand Control source: a SafetyOutput primary input in
                // manual power-up fails even when K1 passed.
                if (inputNode.Owner.Parent is CALVAVO.Model.Element.SafetyOutput &&
                    inputNode.Type == PropertyType.NODE_INPUT_PRIMARY &&
                    inputNode.Owner.PowerUpMode.Value == PowerUpType.POWER_UP_MANUAL)
                {
                    flags.ConnectionRule = ConnectionRule.L4;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            // K2 rejects MutingTHC feeding the primary input of an off-delay SafetyOutput. Other
            // SafetyOutput nodes are left to the later checks.
            if (outputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.MutingTHC && 
                inputNode.Owner.Parent is CALVAVO.Model.Element.SafetyOutput && 
                inputNode is CALVAVO.Model.Property.InputNodePrimary &&
                inputNode.Owner.OutputDelay.DelayType == DelayType.OFF_DELAY)
            {
                flags.ConnectionRule = ConnectionRule.K2;
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            // K3 looks one step past an EnablingDevice. If the first destination of either its
            // primary or its secondary output is an off-delay SafetyOutput, feeding MutingTHC into
            // the device's primary input fails.
            if (outputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.MutingTHC &&
                inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.EnablingDevice &&
                inputNode is CALVAVO.Model.Property.InputNodePrimary)
            {
                if (inputNode.Owner.OutputNodePrimary.Destinations.Count > 0 &&
                    inputNode.Owner.OutputNodePrimary.Destinations[0].Owner.Parent is CALVAVO.Model.Element.SafetyOutput &&
                    inputNode.Owner.OutputNodePrimary.Destinations[0].Owner.OutputDelay.Value == DelayType.OFF_DELAY)
                {
                    flags.ConnectionRule = ConnectionRule.K3;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }

                if (inputNode.Owner.OutputNodeSecondary.Destinations.Count > 0 &&
                    inputNode.Owner.OutputNodeSecondary.Destinations[0].Owner.Parent is CALVAVO.Model.Element.SafetyOutput &&
                    inputNode.Owner.OutputNodeSecondary.Destinations[0].Owner.OutputDelay.Value == DelayType.OFF_DELAY)
                {
                    flags.ConnectionRule = ConnectionRule.K3;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            // Bypass cannot connect Pressure Control Mode to also be its input.
            if (inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.Bypass &&
                inputNode is CALVAVO.Model.Property.InputNodePrimary && 
                outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.TwoHandControl)
            {
                // Reached only for a Two Hand Control feeding a Bypass primary input. A missing
                // InputActiveLockout property throws instead of returning a ruling.
                if (inputNode.Owner.InputActiveLockout == null)
                {
                    throw new System.Exception("Bypass Function block missing the Input Active Lockout flag");
                }

                // Connecting output to a Bypass is per rule B5.
                if (inputNode.Owner.InputActiveLockout.Value == false)
                {
                    // With the lockout flag false, B5 fails; with it true, the connection
                    // continues to later checks.
                    flags.ConnectionRule = ConnectionRule.B5;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            // Bypass cannot supply TWOS/THC direct to mode without input version of TWOS/THC first.
            if (inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.Bypass &&
                inputNode is CALVAVO.Model.Property.InputNodePrimary &&
                !(outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.TwoHandControl))
            {
                // For sources other than Two Hand Control, every current primary destination of
                // the Bypass is scanned, not only the first. Any MutingTHC THC input among them
                // gives B2.
                foreach (InputNode bypassDestination in inputNode.Owner.OutputNodePrimary.Destinations)
                {
                    if (bypassDestination.Owner.Parent is CALVAVO.Model.FunctionBlock.MutingTHC &&
                        bypassDestination is CALVAVO.Model.Property.InputNodeTHC)
                    {
                        flags.ConnectionRule = ConnectionRule.B2;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }
            }

            // Bypass cannot be connected to Mode.
            if (outputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.Bypass)
            {
                // For a Bypass that already has a destination, B3 rejects a new link to a
                // MutingTHC THC input. B4 rejects any new link once its first existing destination
                // is one, so that pairing stays exclusive.
                if (outputNode.Destinations.Count >= 1)
                {
                    if (inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.MutingTHC &&
                        inputNode is CALVAVO.Model.Property.InputNodeTHC)
                    {
                        flags.ConnectionRule = ConnectionRule.B3;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }

                    if (outputNode.Destinations[0].Owner.Parent is CALVAVO.Model.FunctionBlock.MutingTHC &&
                        outputNode.Destinations[0] is CALVAVO.Model.Property.InputNodeTHC)
                    {
                        flags.ConnectionRule = ConnectionRule.B4;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }
                else if (outputNode.Owner.InputNodePrimary.ConnectedSources.Count > 0)
                {
                    // For a Bypass without destinations but with a source, what feeds it decides
                    // the outcome. If its first source is a Two Hand Control, it may feed only a
                    // THC input of MutingTHC or PressControl. If it is fed by anything else, it
                    // may not feed a MutingTHC THC input. Both cases fail as J3. A Bypass with
                    // neither destinations nor sources skips this block.
                    if (outputNode.Owner.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is CALVAVO.Model.SafetyInput.TwoHandControl)
                    {
                        if (!(inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.MutingTHC ||
                              inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.PressControl) ||
                            !(inputNode is CALVAVO.Model.Property.InputNodeTHC))
                        {
                            flags.ConnectionRule = ConnectionRule.J3;
                            return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                        }
                    }
                    else if (inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.MutingTHC &&
                        inputNode is CALVAVO.Model.Property.InputNodeTHC)
                    {
                        flags.ConnectionRule = ConnectionRule.J3;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }
            }

            // The THC input of MutingTHC accepts a Two Hand Control directly or through a Bypass fed by one.
            if (inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.MutingTHC &&
                inputNode is CALVAVO.Model.Property.InputNodeTHC &&
                !(outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.TwoHandControl))
            {
                // For a source other than Two Hand Control feeding MutingTHC's THC input: a Bypass
                // passes if it has no source yet or if its first source is a Two Hand Control. Any
                // other source parent fails K1.
                if (outputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.Bypass)
                {
                    if (outputNode.Owner.InputNodePrimary.ConnectedSourcesCount > 0 &&
                        outputNode.Owner.InputNodePrimary.ConnectedSources[0] != null &&
                        !(outputNode.Owner.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is CALVAVO.Model.SafetyInput.TwoHandControl))
                    {
                        flags.ConnectionRule = ConnectionRule.J3;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }
                else
                {
                    flags.ConnectionRule = ConnectionRule.K1;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            // Rule J1
            if (outputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.MutingTHC)
            {
                // J1: a MutingTHC output other than primary is unexpected and throws. Its primary
                // output may feed only EnablingDevice, SafetyOutput, or one of the six logic block
                // types recognised by IsLogicBlock.
                if (outputNode.Type != PropertyType.NODE_OUTPUT_PRIMARY)
                {
                    throw new System.Exception("MutingTHC device output node is unsupported");
                }

                if (!(inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.EnablingDevice) &&
                    !(inputNode.Owner.Parent is CALVAVO.Model.Element.SafetyOutput) &&
                    !(FunctionalDiagram.IsLogicBlock(inputNode.Owner.Parent)))
                {
                    flags.ConnectionRule = ConnectionRule.J1;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            // Rule P5
            if (outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.CycleInitiation)
            {
                // P5 for Cycle Initiation: PressControl's THC input always accepts it. A Bypass
                // primary input accepts it unless the Bypass's first primary destination is a
                // PressControl with IsSingleSignalInitiation false; a Bypass with no destinations
                // passes. Every other target fails.
                if (!((inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.PressControl) &&
                    inputNode.Type == PropertyType.NODE_INPUT_THC))
                {
                    if (inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.Bypass &&
                        inputNode.Type == PropertyType.NODE_INPUT_PRIMARY)
                    {
                        if (inputNode.Owner.OutputNodePrimary.Destinations.Count > 0 &&
                            inputNode.Owner.OutputNodePrimary.Destinations[0].Owner.Parent is CALVAVO.Model.FunctionBlock.PressControl &&
                            (inputNode.Owner.OutputNodePrimary.Destinations[0].Owner.Parent as CALVAVO.Model.FunctionBlock.PressControl).Properties.IsSingleSignalInitiation.Value == false)
                        {
                            flags.ConnectionRule = ConnectionRule.P5;
                            return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                        }
                    }
                    else
                    {
                        flags.ConnectionRule = ConnectionRule.P5;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }
            }

            // Rule P5
            if (outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.FootPedal &&
                !(inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.PressControl ||
                  inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.PressControlInputsWithSQS))
            {
                // Foot pedal sources may feed any node of a PressControl or
                // PressControlInputsWithSQS block, and otherwise only a Bypass primary input.
                if (!(inputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.Bypass && inputNode.Type == PropertyType.NODE_INPUT_PRIMARY))
                {
                    flags.ConnectionRule = ConnectionRule.P5;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            // P8: a PressControl source must end at a SafetyOutput primary input that is neither
            // off-delay nor manual power-up. The chain of || stops at the first true test, so
            // OutputDelay and PowerUpMode are read only for SafetyOutput primary inputs.
            if (outputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.PressControl &&
                (!(inputNode.Owner.Parent is CALVAVO.Model.Element.SafetyOutput) ||
                 inputNode.Type != PropertyType.NODE_INPUT_PRIMARY || 
                 inputNode.Owner.OutputDelay.DelayType == DelayType.OFF_DELAY ||
                 inputNode.Owner.PowerUpMode.Value == PowerUpType.POWER_UP_MANUAL))
            {
                flags.ConnectionRule = ConnectionRule.P8;
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            // Pressure Control direct TWOS can only be connected to THC, or others
            // if it's marked as a single signal. It must also have single signal set to connect.
            if (inputNode.Owner.Parent is FunctionBlock.PressControl)
            {
                // With single-signal initiation set, the THC input takes Cycle Initiation, Two
                // Hand Control, Foot Pedal or Bypass sources. Without it, a Bypass passes unless
                // its first source is a Cycle Initiation, and any other source must be a Two Hand
                // Control or Foot Pedal.
                if (inputNode is InputNodeTHC)
                {
                    if (inputNode.Owner.Parent.Properties.IsSingleSignalInitiation.Value)
                    {
                        if (!(outputNode.Owner.Parent is SafetyInput.CycleInitiation) &&
                            !(outputNode.Owner.Parent is SafetyInput.TwoHandControl) &&
                            !(outputNode.Owner.Parent is SafetyInput.FootPedal) &&
                            !(outputNode.Owner.Parent is FunctionBlock.Bypass))
                        {
                            flags.ConnectionRule = ConnectionRule.P5;
                            return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                        }
                    }
                    else if (outputNode.Owner.Parent is FunctionBlock.Bypass)
                    {
                        if (outputNode.Owner.InputNodePrimary.ConnectedSourcesCount > 0 &&
                            outputNode.Owner.InputNodePrimary.ConnectedSources[0] != null &&
                            outputNode.Owner.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is SafetyInput.CycleInitiation)
                        {
                            flags.ConnectionRule = ConnectionRule.P5;
                            return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                        }
                    }
                    else if (!(outputNode.Owner.Parent is SafetyInput.TwoHandControl || outputNode.Owner.Parent is SafetyInput.FootPedal))
                    {
                        flags.ConnectionRule = ConnectionRule.P5;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }

                // The remaining PressControl inputs each accept one source family: reset from
                // IManualReset, mode from Mode, inputs from either PressControlInputs block, and
                // TOS or BOS from OnOff.
                if (inputNode is InputNodeReset &&
                    !(outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.IManualReset))
                {
                    flags.ConnectionRule = ConnectionRule.K1;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }

                if (inputNode is InputNodePressControlMode &&
                    !(outputNode.Owner.Parent is FunctionBlock.Mode))
                {
                    flags.ConnectionRule = ConnectionRule.K1;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }

                if (inputNode is InputNodePressControlInputs &&
                    !(outputNode.Owner.Parent is FunctionBlock.PressControlInputs || 
                      outputNode.Owner.Parent is FunctionBlock.PressControlInputsWithSQS))
                {
                    flags.ConnectionRule = ConnectionRule.K1;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }

                if ((inputNode is InputNodePressControlTOS || inputNode is InputNodePressControlBOS) &&
                    !(outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.OnOff))
                {
                    flags.ConnectionRule = ConnectionRule.P2;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            // Mode run and inch inputs can only be connected to on/off inputs.
            if (inputNode.Owner.Parent is FunctionBlock.Mode)
            {
                // The run and both inch inputs accept any parent implementing IOnOff; anything
                // else fails P1.
                if ((inputNode is InputNodeModeRun || inputNode is InputNodeModeInchUp || inputNode is InputNodeModeInchDown) &&
                    !(outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.IOnOff))
                {
                    flags.ConnectionRule = ConnectionRule.P1;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            // Pressure Control mode can only be connected to Mode.
            if (outputNode.Owner.Parent is FunctionBlock.Mode)
            {
                // Mode and the two PressControlInputs blocks below are the reverse side of the K1
                // checks above. Their outputs may feed only the matching node on a PressControl.
                if (!(inputNode.Owner.Parent is FunctionBlock.PressControl) ||
                        !(inputNode is InputNodePressControlMode))
                {
                    flags.ConnectionRule = ConnectionRule.K1;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            // Pressure Control inputs can only be connected to Pressure Control Inputs that has a foot pedal (or variant).
            if (outputNode.Owner.Parent is FunctionBlock.PressControlInputs)
            {
                if (!(inputNode.Owner.Parent is FunctionBlock.PressControl) ||
                        !(inputNode is InputNodePressControlInputs))
                {
                    flags.ConnectionRule = ConnectionRule.K1;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            if (outputNode.Owner.Parent is FunctionBlock.PressControlInputsWithSQS)
            {
                if (!(inputNode.Owner.Parent is FunctionBlock.PressControl) ||
                        !(inputNode is InputNodePressControlInputs))
                {
                    flags.ConnectionRule = ConnectionRule.K1;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            // Pressure Control Inputs blocks only accept their specific input devices.
            if (
                (inputNode.Owner.Parent is FunctionBlock.PressControlInputsWithSQS || inputNode.Owner.Parent is FunctionBlock.PressControlInputs))
            {
                // PIP inputs take OnOff sources (P2). Foot pedal inputs take FootPedal or OnOff
                // sources (P7), and mute sensor inputs take PressControlMuteSensor sources (P4).
                if (inputNode is InputNodePressControlPIP && !(outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.OnOff))
                {
                    flags.ConnectionRule = ConnectionRule.P2;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }

                if (inputNode is InputNodePressControlFootPedal &&
                    !(outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.FootPedal) &&
                    !(outputNode.Owner.Parent is CALVAVO.Model.NonSafetyInput.OnOff))
                {
                    flags.ConnectionRule = ConnectionRule.P7;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }

                if (inputNode is InputNodePressControlMuteSensor &&
                    !(outputNode.Owner.Parent is CALVAVO.Model.SafetyInput.PressControlMuteSensor))
                {
                    flags.ConnectionRule = ConnectionRule.P4;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }

                // Mutable safety cannot be connected to ESR/Rope pull, directly or through a latch reset.
                if (inputNode is InputNodePressControlMutableSafety)
                {
                    // A direct EmergencyStop or RopePull source fails F1. Through a LatchReset,
                    // only the first entry of its primary input's Sources is checked, one level
                    // deep, and a match fails F3.
                    if (outputNode.Owner.Parent is SafetyInput.EmergencyStop ||
                        outputNode.Owner.Parent is SafetyInput.RopePull)
                    {
                        flags.ConnectionRule = ConnectionRule.F1;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                    else if (outputNode.Owner.Parent is CALVAVO.Model.FunctionBlock.LatchReset &&
                        outputNode.Owner.InputNodePrimary.Sources.Count > 0)
                    {
                        // Check to see if this mutable safety has an indirect EStop connection.
                        OutputNode connectedSourceOutputNode = outputNode.Owner.InputNodePrimary.Sources[0].Node;
                        // A first source with no node is skipped here rather than treated as an
                        // error.
                        if (connectedSourceOutputNode != null)
                        {
                            if (connectedSourceOutputNode.Owner.Parent is CALVAVO.Model.SafetyInput.EmergencyStop ||
                                connectedSourceOutputNode.Owner.Parent is CALVAVO.Model.SafetyInput.RopePull)
                            {
                                flags.ConnectionRule = ConnectionRule.F3;
                                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                            }
                        }
                    }
                }
            }

            // Enabling devices can only be connected to Enabling device output nodes.
            if (inputNode.Owner.Parent is FunctionBlock.EnablingDevice && inputNode is InputNodeEnablingDevice)
            {
                // Enabling Devices cannot be connected to safety inputs.
                if (outputNode.Owner.Parent is CALVAVO.Model.Element.SafetyInput)
                {
                    // Any SafetyInput parent other than SafetyInput.EnablingDevice fails E3.
                    // NonSafetyInput and SafetyOutput parents fail too, so only sources of none of
                    // these types are accepted.
                    if (!(outputNode.Owner.Parent is SafetyInput.EnablingDevice))
                    {
                        flags.ConnectionRule = ConnectionRule.E3;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }
                else if (outputNode.Owner.Parent is CALVAVO.Model.Element.NonSafetyInput || outputNode.Owner.Parent is SafetyOutput)
                {
                    flags.ConnectionRule = ConnectionRule.E3;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            if (outputNode.Owner.Parent is FunctionBlock.EnablingDevice)
            {
                // An enabling device output must be primary or secondary, otherwise the check
                // throws. E1 then limits its targets to nodes of a SafetyOutput.
                if (outputNode.Type != PropertyType.NODE_OUTPUT_PRIMARY &&
                    outputNode.Type != PropertyType.NODE_OUTPUT_SECONDARY)
                {
                    throw new System.Exception("Enabling device output node is unsupported");
                }

                // Basic parent type connection.
                if (!(inputNode.Owner.Parent is SafetyOutput))
                {
                    flags.ConnectionRule = ConnectionRule.E1;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }

                // Rule E5
                if (outputNode.Owner.InputNodePrimary.ConnectedSources.Count > 0 &&
                    outputNode.Owner.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is FunctionBlock.MutingTHC &&
                    inputNode.Owner.Parent is SafetyOutput && inputNode.Owner.OutputDelay.Value == DelayType.OFF_DELAY)
                {
                    // E5 applies when the Enabling Device's first primary source comes from a
                    // MutingTHC and the target SafetyOutput is off-delay.
                    flags.ConnectionRule = ConnectionRule.E5;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }

                // Rule E6
                if (!(inputNode.Owner.Parent is SafetyOutput))
                {
                    flags.ConnectionRule = ConnectionRule.E6;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }

                // Make sure we are only connecting to the output nodes primary to all other
                // aspects of the safety output
                // Now we need to assert that these are connecting to the input node primary.
                if (inputNode is InputNodePrimary == false)
                {
                    // Once E1 has passed, the target's parent is a SafetyOutput. This check
                    // restricts the link to its primary input, so enabling devices never reach
                    // reset, EDM or other SafetyOutput nodes.
                    flags.ConnectionRule = ConnectionRule.E6;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            // Rule F1
            if (outputNode.Owner.Parent is SafetyInput.EmergencyStop || outputNode.Owner.Parent is SafetyInput.RopePull)
            {
                // EmergencyStop and RopePull sources are barred from the primary input of Muting
                // (F1), EnablingDevice (E2) and Bypass (B6). These three checks test the same
                // source and differ only in target and rule.
                if (inputNode is InputNodePrimary)
                {
                    if (inputNode.Owner.Parent is FunctionBlock.Muting)
                    {
                        flags.ConnectionRule = ConnectionRule.F1;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }
            }

            // Rule E2
            if (outputNode.Owner.Parent is SafetyInput.EmergencyStop || outputNode.Owner.Parent is SafetyInput.RopePull)
            {
                if (inputNode.Owner.Parent is FunctionBlock.EnablingDevice && inputNode is InputNodePrimary)
                {
                    flags.ConnectionRule = ConnectionRule.E2;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            // Rule B6
            if (outputNode.Owner.Parent is SafetyInput.EmergencyStop || outputNode.Owner.Parent is SafetyInput.RopePull)
            {
                if (inputNode.Owner.Parent is FunctionBlock.Bypass && inputNode is InputNodePrimary)
                {
                    flags.ConnectionRule = ConnectionRule.B6;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            if (inputNode.Owner.Parent is SafetyOutput)
            {
                // Counts existing links on the three nodes together. Example: one EDM, one AVM and
                // one reset-enable source sum to 3, so any new link to these nodes fails L99; with
                // a sum of 2 the check passes.
                if (inputNode is InputNodeEDM ||
                    inputNode is InputNodeAVM ||
                    inputNode is InputNodeResetEnable)
                {
                    if ((inputNode.Owner.InputNodeEDM.ConnectedSourcesCount +
                         inputNode.Owner.InputNodeAVM.ConnectedSourcesCount +
                         inputNode.Owner.InputNodeResetEnable.ConnectedSourcesCount) >= 3)
                    {
                        flags.ConnectionRule = ConnectionRule.L99;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }
            }

            // Rule F3
            if (outputNode.Owner.Parent is FunctionBlock.LatchReset)
            {
                // F3 from the LatchReset side: when its first primary source is EmergencyStop or
                // RopePull, it may not feed a Muting or PressControlInputsWithSQS primary input.
                if (inputNode.Owner.Parent is FunctionBlock.Muting && inputNode is InputNodePrimary)
                {
                    if (outputNode.Owner.InputNodePrimary.ConnectedSourcesCount > 0 &&
                        (outputNode.Owner.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is SafetyInput.EmergencyStop ||
                         outputNode.Owner.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is SafetyInput.RopePull))
                    {
                        flags.ConnectionRule = ConnectionRule.F3;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }

                if (inputNode.Owner.Parent is FunctionBlock.PressControlInputsWithSQS && inputNode is InputNodePrimary)
                {
                    if (outputNode.Owner.InputNodePrimary.ConnectedSourcesCount > 0 &&
                        (outputNode.Owner.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is SafetyInput.EmergencyStop ||
                         outputNode.Owner.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is SafetyInput.RopePull))
                    {
                        flags.ConnectionRule = ConnectionRule.F3;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }
            }

            // Rule H1/H2 for SC10
            if (isSc10 && outputNode.Owner.Parent is FunctionBlock.LatchReset &&
                outputNode.Destinations.Count >= 1)
            {
                // Applies only in SC10 mode, and only to a LatchReset that already has a
                // destination. H2 fails any new link once its first destination is a Muting
                // primary input, and H1 fails a new link into one. A LatchReset's first connection
                // is never checked here.
                if (outputNode.Destinations[0] is InputNodePrimary &&
                    outputNode.Destinations[0].Owner.Parent is FunctionBlock.Muting)
                {
                    flags.ConnectionRule = ConnectionRule.H2;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }

                if (inputNode.Owner.Parent is FunctionBlock.Muting &&
                    inputNode is InputNodePrimary)
                {
                    flags.ConnectionRule = ConnectionRule.H1;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            // Rule F2
            if (outputNode.Owner.Parent is SafetyInput.EmergencyStop || outputNode.Owner.Parent is SafetyInput.RopePull)
            {
                // F2 sees the chains blocked by F3 from the other end. An EmergencyStop or
                // RopePull may not feed a LatchReset whose first primary destination is a Muting
                // primary input or a PressControl mutable-safety input.
                if (inputNode.Owner.Parent is FunctionBlock.LatchReset &&
                    inputNode is InputNodePrimary &&
                    inputNode.Owner.OutputNodePrimary.Destinations.Count > 0)
                {
                    if (inputNode.Owner.OutputNodePrimary.Destinations[0] is InputNodePrimary &&
                        inputNode.Owner.OutputNodePrimary.Destinations[0].Owner.Parent is FunctionBlock.Muting)
                    {
                        flags.ConnectionRule = ConnectionRule.F2;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                    else if (inputNode.Owner.OutputNodePrimary.Destinations[0] is InputNodePressControlMutableSafety)
                    {
                        flags.ConnectionRule = ConnectionRule.F2;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }

            }

            // Rule L2
            if (outputNode.Owner.Parent is SafetyInput.ExternalDeviceMonitoring ||
                outputNode.Owner.Parent is SafetyInput.AdjustableValveMonitor ||
                outputNode.Owner.Parent is SafetyInput.MutingSensorPair ||
                outputNode.Owner.Parent is SafetyInput.BypassSwitch ||
                outputNode.Owner.Parent is NonSafetyInput.IManualReset ||
                outputNode.Owner.Parent is NonSafetyInput.IMuteEnable ||
                outputNode.Owner.Parent is NonSafetyInput.ICancelOffDelay)
            {
                // L2: these reset, monitoring, muting and bypass-type sources may feed a
                // SafetyOutput through its other nodes, but never through its primary input.
                if (inputNode.Owner.Parent is SafetyOutput && inputNode is InputNodePrimary)
                {
                    flags.ConnectionRule = ConnectionRule.L2;
                    return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                }
            }

            if (outputNode.Owner.Parent is FunctionBlock.EnablingDevice ||
                outputNode.Owner.Parent is FunctionBlock.MutingTHC ||
                outputNode.Owner.Parent is FunctionBlock.PressControl)
            {
                // These three block types may feed a SafetyOutput only when its latch reset node
                // is visible (otherwise L3) and its power-up mode is not manual (otherwise L4).
                if (inputNode.Owner.Parent is SafetyOutput)
                {
                    if (inputNode.Owner.InputNodeLatchReset.Visibility == NodeVisibility.Collapsed)
                    {
                        flags.ConnectionRule = ConnectionRule.L3;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }

                    if (inputNode.Owner.PowerUpMode.Value == PowerUpType.POWER_UP_MANUAL)
                    {
                        flags.ConnectionRule = ConnectionRule.L4;
                        return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
                    }
                }
            }

            bool outputNodeSafetyESTOP = false;
            bool outputNodeSafetyROPE = false;
            bool inputNodeBypass = false;
            bool inputNodeEnablingDevice = false;

            List<OutputNode> upstreamOutputNodes = new List<OutputNode>();
            List<InputNode> downstreamInputNodes = new List<InputNode>();
            // Both walks include their starting node, so the proposed outputNode and inputNode
            // count themselves. For example, an outputNode on an EmergencyStop sets
            // outputNodeSafetyESTOP below even though earlier checks already saw it directly.
            GetUpstreamOutputNodes(outputNode, ref upstreamOutputNodes);
            GetDownstreamInputNodes(inputNode, ref downstreamInputNodes);

            // Any EmergencyStop or RopePull anywhere upstream sets its flag. Repeated nodes in the
            // list do no harm, since the flags only ever turn true.
            foreach (OutputNode currentOutputNode in upstreamOutputNodes)
            {
                if (currentOutputNode.Owner.Parent is SafetyInput.EmergencyStop)
                {
                    outputNodeSafetyESTOP = true;
                }

                if (currentOutputNode.Owner.Parent is SafetyInput.RopePull)
                {
                    outputNodeSafetyROPE = true;
                }
            }

            // The loop stops at the first Bypass primary input or EnablingDevice enabling-device
            // input it meets. So at most one of the two flags is set, whichever node comes first
            // in walk order.
            foreach (InputNode currentInputNode in downstreamInputNodes)
            {
                if (currentInputNode.Owner.Parent is FunctionBlock.Bypass && currentInputNode is InputNodePrimary)
                {
                    inputNodeBypass = true;
                    break;
                }
                else if (currentInputNode.Owner.Parent is FunctionBlock.EnablingDevice && currentInputNode is InputNodeEnablingDevice)
                {
                    inputNodeEnablingDevice = true;
                    break;
                }
            }

            // Rule B7 
            if ((outputNodeSafetyESTOP || outputNodeSafetyROPE) && inputNodeBypass)
            {
                // B7 and E4 extend F1, E2 and B6 to indirect paths: an emergency stop or rope pull
                // anywhere upstream may not reach a Bypass primary or enabling-device input
                // anywhere downstream.
                flags.ConnectionRule = ConnectionRule.B7;
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            // Rule E4
            if ((outputNodeSafetyESTOP || outputNodeSafetyROPE) && inputNodeEnablingDevice)
            {
                flags.ConnectionRule = ConnectionRule.E4;
                return RulingType.INVALID_FUNCTIONAL_CONNECTION_FAILS_SPECIFIC_RULE;
            }

            // VALID only after every check above has passed, with flags left unchanged.
            return RulingType.VALID;
        }

        /// <summary>
        /// Depth-first collection. It adds outputNode, then recurses into the source node of every
        /// connected source of every input node on its owner. The same list is shared through every
        /// level of recursion. No visited set is kept, so an output reached by two paths is added
        /// twice.
        /// </summary>
        public static void GetUpstreamOutputNodes(OutputNode outputNode, ref List<OutputNode> upstreamOutputNodes)
        {
            // A null node returns with the list untouched, which also ends that branch of the
            // walk.
            if (outputNode == null) { return; }

            // Added before recursing, so the list is in pre-order with the starting node first.
            upstreamOutputNodes.Add(outputNode);

            foreach (InputNode inputNode in outputNode.Owner.InputNodes)
            {
                foreach (InputNode.Source inputNodeSource in inputNode.ConnectedSources)
                {
                    GetUpstreamOutputNodes(inputNodeSource.Node, ref upstreamOutputNodes);
                }
            }
        }

        /// <summary>
        /// Mirror of the upstream walk. It adds inputNode, then follows every destination of every
        /// output node on its owner, with the same pre-order and duplicate behaviour.
        /// </summary>
        private static void GetDownstreamInputNodes(InputNode inputNode, ref List<InputNode> downstreamInputNodes)
        {
            if (inputNode == null) { return; }

            downstreamInputNodes.Add(inputNode);

            foreach (OutputNode outputNode in inputNode.Owner.OutputNodes)
            {
                foreach (InputNode currentInputNode in outputNode.Destinations)
                {
                    GetDownstreamInputNodes(currentInputNode, ref downstreamInputNodes);
                }
            }
        }

        /// <summary>
        /// True for exactly these six logic block types, or for objects that are instances of them;
        /// null or any other object gives false. J1 uses it to admit logic blocks as MutingTHC
        /// targets.
        /// </summary>
        public static Boolean IsLogicBlock(Object obj)
        {
            if ((obj is CALVAVO.Model.LogicBlock.AND) ||
                (obj is CALVAVO.Model.LogicBlock.NAND) ||
                (obj is CALVAVO.Model.LogicBlock.NOR) ||
                (obj is CALVAVO.Model.LogicBlock.NOT) ||
                (obj is CALVAVO.Model.LogicBlock.OR) ||
                (obj is CALVAVO.Model.LogicBlock.XOR))
            {
                return true;
            }
            return false;
        }
    }
}
