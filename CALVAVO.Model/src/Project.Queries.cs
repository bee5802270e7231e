/*
 * Answers selection queries over the project: free terminals on a module, legal connection targets
 * for a functional node, addable virtual status outputs, free status output numbers, and Profinet
 * and EtherCAT group and location choices. Most queries fill a ResultSet in which each candidate
 * is stored with an availability flag, so rejected candidates stay listed beside allowed ones. The
 * connection queries choose a search direction from the starting node and then run
 * GetQueryConnectionFlags against every opposite-direction node of each functional element; only
 * A4 results are left out. The Profinet and EtherCAT group queries share one mapping from element
 * type to group, and the location queries enumerate fixed index ranges per group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALVAVO.Common.Collections;
using CALVAVO.Device;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Query;
using CALVAVO.Model.Rules;
using CALVAVO.Model.Terminals;
using ModuleType = CALVAVO.Device.ModuleType;

namespace CALVAVO.Model
{
    public partial class Project : INotifyPropertyChanged
    {
        #region Public Query Methods - Generic

        /// <summary>
        /// Gets the terminals of a module that can take the given circuit pin, with excludeUser
        /// passed straight to the module's terminal list. The result is then rebuilt in ascending
        /// order of the numeric Type value. Every entry is marked available.
        /// </summary>
        public ResultSet<Terminal> QueryAvailableTerminals(Module parentModule, CircuitPin circuitPin, User excludeUser)
        {
            var result = new ResultSet<Terminal>();
            // A null module is treated as an empty answer rather than an error, while a null pin
            // below throws.
            if (parentModule == null)
            {
                return result;
            }
            if (circuitPin == null)
            {
                throw new ArgumentNullException("circuitPin");
            }
            foreach (var terminal in parentModule.Terminals.GetAvailableTerminals(circuitPin, excludeUser))
            {
                result.AddResult(terminal, true);
            }
            // OrderBy is stable, so terminals with the same Type keep the order
            // GetAvailableTerminals gave them. OrderBy takes the first ResultSet as its source
            // when it is called, so pointing result at a new set on the next line does not change
            // what gets sorted. The sort runs lazily inside the foreach.
            var sorted = result.OrderBy(t => (int)t.Value.Type);
            result                                                = new ResultSet<Terminal>();
            foreach (var res in sorted) result.AddResult(res.Value, res.IsAvailable);
            return result;
        }

        #endregion public Query methods - Generic

        #region Public Query Methods - Functional Routing

        /// <summary>
        /// Dispatches on the runtime type of the node. An input node searches for outputs and an
        /// output node searches for inputs. Any other Node subclass throws.
        /// </summary>
        public ResultSet<ConnectionTarget> QueryValidConnectionTargets(Property.Node startingNode)
        {
            if (startingNode == null)
            {
                throw new ArgumentNullException("startingNode");
            }

            if (startingNode is Property.InputNode)
            {
                return QueryValidConnectionOutputs(startingNode as Property.InputNode);
            }
            else if (startingNode is Property.OutputNode)
            {
                return QueryValidConnectionInputs(startingNode as Property.OutputNode);
            }
            else
            {
                throw new Exception("Invalid not type detected");
            }
        }

        /// <summary>
        /// Rates one candidate link and returns flags holding a rule code. Checks run in a fixed
        /// order and stop at the first failure: same direction gives A4, a collapsed input A95, a
        /// collapsed output A96, a full input A97, a full output A5, then short circuit A2, loop
        /// A1, then the type-specific rules. Example: if the input is collapsed and the output is
        /// full, the result is A95, because visibility is tested before fullness. isSc10 is only
        /// passed on to the specific-rules check.
        /// </summary>
        private static ConnectionFlags GetQueryConnectionFlags(Property.Node startNode, Property.Node otherNode, bool isSc10)
        {
            var       result = new ConnectionFlags();

            if (startNode == null)
            {
                throw new ArgumentException("startNode");
            }
            if (otherNode == null)
            {
                throw new ArgumentException("otherNode");
            }

            // First determine what the "input" node is and what the "output" node is
            Property.OutputNode outputNode;
            Property.InputNode  inputNode;

            // Puts the two nodes into input and output roles whichever one the query started from,
            // so the later checks can always be written as output-to-input.
            if (startNode.NodeDirection == NodeDirection.INPUT && otherNode.NodeDirection == NodeDirection.OUTPUT)
            {
                inputNode  = startNode  as Property.InputNode;
                outputNode = otherNode as Property.OutputNode;
            }
            else if (startNode.NodeDirection == NodeDirection.OUTPUT && otherNode.NodeDirection == NodeDirection.INPUT)
            {
                outputNode = startNode  as Property.OutputNode;
                inputNode  = otherNode as Property.InputNode;
            }
            else
            {
                // we do not consider the case of one input connecting to another input....
                result.ConnectionRule = ConnectionRule.A4;
                return result;
            }

            // Visibility and fullness are each tested on the input side before the output side.
            // Reordering these checks would change which rule code is reported when both sides
            // fail.
            if (inputNode.Visibility == NodeVisibility.Collapsed)
            {
                result.ConnectionRule = ConnectionRule.A95;
                return result;
            }

            if (outputNode.Visibility == NodeVisibility.Collapsed)
            {
                result.ConnectionRule = ConnectionRule.A96;
                return result;
            }

            if (inputNode.IsFull)
            {
                result.ConnectionRule = ConnectionRule.A97;
                return result;
            }

            if (outputNode.IsFull)
            {
                result.ConnectionRule = ConnectionRule.A5;
                return result;
            }

            // An existing link is only flagged here, not rejected. Evaluation carries on, so the
            // flags can say both connected and allowable or disallowed.
            if (inputNode.IsConnectedTo(outputNode) ||
                outputNode.IsConnectedTo(inputNode))
            {
                // This certainly doesn't violate any rules, but it is a degenerative case
                result.IsConnected = true;
            }
            // Before checking the specific rules, always check the general rules that
            // apply to all connection cases.  These will produce A1 or A2.
            RulingType rc;

            // The short-circuit check runs before the loop check, so a candidate that fails both
            // reports A2.
            rc = FunctionalDiagram.Case_NNNN_VerifyNoFunctionalShortCircuit(outputNode, inputNode);
            if (rc != RulingType.VALID)
            {
                result.ConnectionRule = ConnectionRule.A2;
                return result;
            }

            rc = FunctionalDiagram.Case_NNNN_VerifyNoFunctionalLoopPresent(outputNode, inputNode);
            if (rc != RulingType.VALID)
            {
                result.ConnectionRule = ConnectionRule.A1;
                return result;
            }

            // Basic connection rules are satisfied, now based on the type of node that
            // started this query, validate the rules mentioned for that case

            rc = FunctionalDiagram.Case_NNNN_VerifyFunctionalConnectionMeetsAllSpecificRules(outputNode, inputNode, ref result, isSc10);

            // On failure the specific-rules check has already written its rule code into result
            // through the ref argument, and that code is returned unchanged.
            if (rc != RulingType.VALID)
            {
                return result;
            }

            // if you get to here, there should be no more doubt about the connection validity

            if (!result.IsAllowable)
            {
                // A VALID ruling is expected to leave IsAllowable true. If the two disagree, this
                // throws instead of returning flags that contradict each other.
                throw new Exception("internal error determining connection validity");
            }

            // check if the connection is the preferred one..

            if (FunctionalDiagram.Case_NNNN_IsFunctionalConnectionPreferred(outputNode, inputNode))
            {
                // Preferred is only ever set on connections that passed every check above.
                result.IsPreferred = true;
            }

            return result;
        }

        /// <summary>
        /// Lists every input node of every functional element as a target for the given output.
        /// Each target carries its flags, including the rule code, and is marked available only
        /// when the flags are allowable. A full or collapsed starting output returns an empty set.
        /// </summary>
        public ResultSet<ConnectionTarget> QueryValidConnectionInputs(Property.OutputNode startingOutputNode)
        {
            var  result = new ResultSet<ConnectionTarget>();
            bool isSc10 = false;
            if (startingOutputNode == null)
            {
                throw new ArgumentNullException("startingNode");
            }
            if (startingOutputNode.IsFull)
            {
                return result;
            }
            if (startingOutputNode.Visibility == NodeVisibility.Collapsed)
            {
                return result;
            }

            foreach (var element in _FunctionalElements)
            {
                // Only the first RelaySafetyOutput found decides the SC10 flag for the whole
                // query. If there is none, the flag stays false.
                if (element is RelaySafetyOutput)
                {
                    isSc10 = (element as RelaySafetyOutput).Properties.Module.Value.ModuleType == ModuleType.SC10_2ROE;
                    break;
                }
            }

            foreach (var otherElement in _FunctionalElements)
            {
                bool available = true;
                // Only SolidStateSafetyOutput elements can be marked unavailable here; every other
                // element type counts as available.
                if (otherElement is SolidStateSafetyOutput)
                {
                    available = (otherElement as SolidStateSafetyOutput).IsAvailable;
                }

                foreach (var otherNode in otherElement.Properties.InputNodes)
                {
                    ConnectionFlags outputToInputFlags;

                    if (available)
                    {
                        outputToInputFlags = GetQueryConnectionFlags(startingOutputNode, otherNode, isSc10);
                    }
                    else
                    {
                        // An unavailable solid-state output gets L1 without running any rule
                        // checks, so its inputs are still listed with that code.
                        outputToInputFlags = new ConnectionFlags();
                        outputToInputFlags.ConnectionRule = ConnectionRule.L1;
                    }

                    // A4 is the only rule that doesn't return the item as an option
                    if (outputToInputFlags.ConnectionRule != ConnectionRule.A4)
                    {
                        // Targets that fail a rule other than A4 are still added. The availability
                        // flag and the stored rule code tell them apart from allowed ones.
                        ConnectionTarget tgt = new ConnectionTarget(otherElement, otherNode, outputToInputFlags);
                        result.AddResult(tgt, outputToInputFlags.IsAllowable);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Mirror of QueryValidConnectionInputs: it lists output nodes for a starting input. Here
        /// the SSO availability check applies to the starting node's element rather than to each
        /// candidate element.
        /// </summary>
        public ResultSet<ConnectionTarget> QueryValidConnectionOutputs(Property.InputNode startingInputNode)
        {
            var  result = new ResultSet<ConnectionTarget>();
            bool isSc10 = false;
            if (startingInputNode == null)
            {
                throw new ArgumentNullException("startingNode");
            }
            if (startingInputNode.IsFull)
            {
                return result;
            }
            if (startingInputNode.Visibility == NodeVisibility.Collapsed)
            {
                return result;
            }

            // Is the other node we are starting from a non-available SSO?  If so, nothing can already be connected
            // to it (i.e. we can't pass L1)

            if (startingInputNode.Owner.Parent is SolidStateSafetyOutput && !(startingInputNode.Owner.Parent as SolidStateSafetyOutput).IsAvailable)
            {
                return result;
            }

            foreach (var element in _FunctionalElements)
            {
                if (element is RelaySafetyOutput)
                {
                    isSc10 = (element as RelaySafetyOutput).Properties.Module.Value.ModuleType == ModuleType.SC10_2ROE;
                    break;
                }
            }

            foreach (var otherElement in _FunctionalElements)
            {
                foreach (var otherNode in otherElement.Properties.OutputNodes)
                {
                    // Which way does the connection go?  We will base our decision on the first selected node, so
                    // switch the semantics around
                    ConnectionFlags outputToInputFlags;

                    // The input is passed as the start node. GetQueryConnectionFlags swaps the
                    // roles itself, so the returned flags still describe output-to-input.
                    outputToInputFlags = GetQueryConnectionFlags(startingInputNode, otherNode, isSc10);

                    // A4 is the only rule that results in this node being exluded from the options provided...
                    if (outputToInputFlags.ConnectionRule != ConnectionRule.A4)
                    {
                        ConnectionTarget tgt = new ConnectionTarget(otherElement, otherNode, outputToInputFlags);
                        result.AddResult(tgt, outputToInputFlags.IsAllowable);
                    }
                }
            }
            return result;
        }

        #endregion Public Query methods - Functional Routing

        #region Public Query methods - Virtual Status Outputs

        /// <summary>
        /// Builds one entry per virtual status output descriptor. Availability comes from a
        /// type-specific query and is then forced false when no virtual status outputs remain.
        /// Every descriptor is listed either way, and the type-specific queries still run even when
        /// the count is zero.
        /// </summary>
        public ResultSet<VirtualElementDescriptor> QueryAddableVirtualStatusOutputs()
        {
            // Look through all the virtual status outputs and indicate which ones our logic says should work.

            var result          = new ResultSet<VirtualElementDescriptor>();
            // Read once before the loop. Example: with TotalRemainingVirtualStatusOutputs at 0,
            // every descriptor is added with availability false.
            var outputAvailable = TotalRemainingVirtualStatusOutputs > 0;

            foreach (var desc in _VirtualStatusOutputDescriptors)
            {
                bool available = false;

                // Most types are available only when the matching source query returns at least
                // one candidate.
                switch (desc.ElementType)
                {
                    case ElementType.STATUS_OUTPUT_BYPASS:
                    available = QueryAvailableBypassBlocks().Any();
                    break;

                    case ElementType.STATUS_OUTPUT_MUTE:
                    available = QueryAvailableMutingBlocks().Any();
                    break;

                    case ElementType.STATUS_OUTPUT_SYSTEM_LOCKOUT:
                    // System lockout does not depend on any other element, so only the remaining
                    // count can block it.
                    available = true;
                    break;

                    case ElementType.STATUS_OUTPUT_TRACK_INPUT:
                    case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT:
                    available = QueryAvailableStatusOutputInputs(desc.ElementType, true).Any();
                    break;

                    case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP1:
                    case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2:
                    case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP3:
                    available = QueryAvailableStatusOutputInputs(desc.ElementType, true).Any();
                    break;

                    case ElementType.STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS:
                    case ElementType.STATUS_OUTPUT_TRACK_OUTPUT:
                    case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT:
                    case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_LOGICAL_STATE:
                    available = QueryAvailableStatusOutputSafetyOutputs(desc.ElementType).Any();
                    break;

                    case ElementType.STATUS_OUTPUT_WAITING_FOR_MANUAL_RESET:
                    available = QueryAvailableManualResetInputs().Any();
                    break;

                    case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL:
                    case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL:
                    // The fault-all types likewise depend only on the remaining count.
                    available = true;
                    break;

                    case ElementType.STATUS_OUTPUT_TRACK_FUNCTION_BLOCK:
                    available = QueryAvailableFunctionBlocksForStatusOutput().Any();
                    break;

                    default:
                    // Any element type without a case here throws. A new status output descriptor
                    // type therefore needs its own case.
                    throw new Exception("Unknown status output type detected");
                }

                if (!outputAvailable)
                {
                    available = false;
                }
                result.AddResult(desc, available);
            }
            return result;
        }

        /// <summary>
        /// Lists every number from 0 up to MAXIMUM_VIRTUAL_STATUS_OUTPUTS minus one. A number is
        /// available when its slot in _VirtualStatusAssignments is empty or belongs to the given
        /// VSO. Example: if the existing VSO holds 3 and slot 5 is taken by another VSO, 3 is
        /// available and 5 is not.
        /// </summary>
        public ResultSet<int> QueryAvailableVirtualStatusNumbers(Base existingVSO)
        {
            // Consider a number available if it is not used by any VSO

            var result = new ResultSet<int>();
            // -1 matches no index. A null VSO, or one without a number, therefore gets no
            // exception for an occupied slot.
            var thisID = -1;
            if (existingVSO != null && existingVSO.Properties.VirtualStatusOutputNumber != null)
            {
                thisID = existingVSO.Properties.VirtualStatusOutputNumber.Value;
            }
            for (int i = 0; i < Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS; i++)
            {
                bool available = false;
                // _VirtualStatusAssignments is indexed directly by number, so it must hold at
                // least MAXIMUM_VIRTUAL_STATUS_OUTPUTS entries.
                if (_VirtualStatusAssignments[i] != null)
                {
                    if (i == thisID)
                    {
                        // This is the ID of the existing VSO - always allow it to keep its ID
                        available = true;
                    }
                    else
                    {
                        // This ID belongs to another VSO - not available
                        available = false;
                    }
                }
                else
                {
                    // Unused IDs are available
                    available = true;
                }
                result.AddResult(i, available);
            }

            return result;
        }

        /// <summary>
        /// Iterator that yields at most one type-specific group and then USER_DEFINED. Bypass,
        /// mute, manual-reset and function-block types, and any type not listed, yield only
        /// USER_DEFINED. Because this is an iterator, the descriptor is not read until enumeration
        /// begins.
        /// </summary>
        public IEnumerable<Property.Selections.ProfinetLocation.ProfinetGroup> QueryLegalProfinetGroups(VirtualElementDescriptor descriptor)
        {
            switch (descriptor.ElementType)
            {
                case ElementType.STATUS_OUTPUT_SYSTEM_LOCKOUT:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL:
                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT:
                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL:
                yield return Property.Selections.ProfinetLocation.ProfinetGroup.FAULTS;
                break;

                case ElementType.STATUS_OUTPUT_TRACK_INPUT:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP1:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP3:
                yield return Property.Selections.ProfinetLocation.ProfinetGroup.INPUTS;
                break;

                case ElementType.STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS:
                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT:
                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_LOGICAL_STATE:
                yield return Property.Selections.ProfinetLocation.ProfinetGroup.OUTPUTS;
                break;

                case ElementType.STATUS_OUTPUT_BYPASS:
                case ElementType.STATUS_OUTPUT_MUTE:
                case ElementType.STATUS_OUTPUT_WAITING_FOR_MANUAL_RESET:
                case ElementType.STATUS_OUTPUT_TRACK_FUNCTION_BLOCK:
                break;
            }
            // The breaks above leave only the switch, so USER_DEFINED is always yielded last.
            yield return Property.Selections.ProfinetLocation.ProfinetGroup.USER_DEFINED;
        }

        /// <summary>
        /// Same type-to-group mapping as QueryLegalProfinetGroups, expressed in EtherCAT groups.
        /// The two should be changed together.
        /// </summary>
        public IEnumerable<Property.Selections.EthercatLocation.EthercatGroup> QueryLegalEthercatGroups(VirtualElementDescriptor descriptor)
        {
            switch (descriptor.ElementType)
            {
                case ElementType.STATUS_OUTPUT_SYSTEM_LOCKOUT:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL:
                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT:
                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL:
                yield return Property.Selections.EthercatLocation.EthercatGroup.FAULTS;
                break;

                case ElementType.STATUS_OUTPUT_TRACK_INPUT:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP1:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP3:
                yield return Property.Selections.EthercatLocation.EthercatGroup.INPUTS;
                break;

                case ElementType.STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS:
                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT:
                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_LOGICAL_STATE:
                yield return Property.Selections.EthercatLocation.EthercatGroup.OUTPUTS;
                break;

                case ElementType.STATUS_OUTPUT_BYPASS:
                case ElementType.STATUS_OUTPUT_MUTE:
                case ElementType.STATUS_OUTPUT_WAITING_FOR_MANUAL_RESET:
                case ElementType.STATUS_OUTPUT_TRACK_FUNCTION_BLOCK:
                break;
            }
            yield return Property.Selections.EthercatLocation.EthercatGroup.USER_DEFINED;
        }

        /// <summary>
        /// Yields every Profinet location in group order USER_DEFINED, FAULTS, INPUTS, OUTPUTS,
        /// with 64, 64, 160 and 96 indices from zero. That makes 384 values in total.
        /// </summary>
        public IEnumerable<Property.Selections.ProfinetLocation.ProfinetLocationValue> QueryAllProfinetLocations()
        {
            // OK, a little long to iterate over each value, but it's not like we're going to do this very often...

            foreach (var value in
                     from idx in Enumerable.Range(0, 64)
                     select new Property.Selections.ProfinetLocation.ProfinetLocationValue(Property.Selections.ProfinetLocation.ProfinetGroup.USER_DEFINED, idx))
            {
                yield return value;
            }
            foreach (var value in
                     from idx in Enumerable.Range(0, 64)
                     select new Property.Selections.ProfinetLocation.ProfinetLocationValue(Property.Selections.ProfinetLocation.ProfinetGroup.FAULTS, idx))
            {
                yield return value;
            }
            foreach (var value in
                     from idx in Enumerable.Range(0, 160)
                     select new Property.Selections.ProfinetLocation.ProfinetLocationValue(Property.Selections.ProfinetLocation.ProfinetGroup.INPUTS, idx))
            {
                yield return value;
            }
            foreach (var value in
                     from idx in Enumerable.Range(0, 96)
                     select new Property.Selections.ProfinetLocation.ProfinetLocationValue(Property.Selections.ProfinetLocation.ProfinetGroup.OUTPUTS, idx))
            {
                yield return value;
            }
        }

        /// <summary>
        /// Yields the locations in the descriptor's legal groups that no other virtual status
        /// output holds. Because existing is excluded from the used set, its own current location
        /// is offered again. Groups come in the order FAULTS, INPUTS, OUTPUTS, USER_DEFINED, which
        /// differs from QueryAllProfinetLocations. Example: a track-input descriptor yields the
        /// free INPUTS indices 0 to 159, then the free USER_DEFINED indices 0 to 63.
        /// </summary>
        public IEnumerable<Property.Selections.ProfinetLocation.ProfinetLocationValue> QueryAvailableProfinetLocations(VirtualElementDescriptor descriptor, VirtualStatusOutput existing)
        {
            // Outputs without a Profinet location are skipped. The used list is captured once,
            // when enumeration starts, and each Contains check below scans this array.
            var used = (from vso in _VirtualStatusOutputs
                        where vso != existing
                        select vso.Properties.ProfinetLocation
                        into loc
                        where loc != null
                        select loc.Value).ToArray();

            // Materialized once so the four Contains checks below do not rerun the group iterator.
            var legalGroups = QueryLegalProfinetGroups(descriptor).ToArray();

            if (legalGroups.Contains(Property.Selections.ProfinetLocation.ProfinetGroup.FAULTS))
            {
                foreach (var value in from idx in Enumerable.Range(0, 64)
                                      select new Property.Selections.ProfinetLocation.ProfinetLocationValue(Property.Selections.ProfinetLocation.ProfinetGroup.FAULTS, idx) into pl
                                      where !used.Contains(pl)
                                      select pl)
                {
                    yield return value;
                }
            }
            if (legalGroups.Contains(Property.Selections.ProfinetLocation.ProfinetGroup.INPUTS))
            {
                foreach (var value in from idx in Enumerable.Range(0, 160)
                                      select new Property.Selections.ProfinetLocation.ProfinetLocationValue(Property.Selections.ProfinetLocation.ProfinetGroup.INPUTS, idx) into pl
                                      where !used.Contains(pl)
                                      select pl)
                {
                    yield return value;
                }
            }
            if (legalGroups.Contains(Property.Selections.ProfinetLocation.ProfinetGroup.OUTPUTS))
            {
                foreach (var value in from idx in Enumerable.Range(0, 96)
                                      select new Property.Selections.ProfinetLocation.ProfinetLocationValue(Property.Selections.ProfinetLocation.ProfinetGroup.OUTPUTS, idx) into pl
                                      where !used.Contains(pl)
                                      select pl)
                {
                    yield return value;
                }
            }
            if (legalGroups.Contains(Property.Selections.ProfinetLocation.ProfinetGroup.USER_DEFINED))
            {
                foreach (var value in from idx in Enumerable.Range(0, 64)
                                      select new Property.Selections.ProfinetLocation.ProfinetLocationValue(Property.Selections.ProfinetLocation.ProfinetGroup.USER_DEFINED, idx) into pl
                                      where !used.Contains(pl)
                                      select pl)
                {
                    yield return value;
                }
            }
        }

        #endregion Public Query methods - Virtual Status Outputs
    }
}
