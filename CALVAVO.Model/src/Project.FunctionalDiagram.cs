/*
 * Maintains the project's functional diagram: its pages, function blocks, virtual non-safety
 * inputs, page references and the wiring between output and input nodes. Wiring edits reach the
 * project through the two Update...Connections methods. Each compares an edited copy of an
 * element's properties with its live properties and relinks each node pair on both ends. It then
 * records or drops the project-level connection through AddConnection or RemoveConnection, and
 * returns how many changes it made. RemoveConnection also clears what depends on a link: status
 * outputs tracking a safety output, solid-state terminals, mode and press-inputs blocks, and press
 * control closed-loop data. Every public edit here except AddNewFunctionalPage runs inside a
 * ChangeManager change handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ComponentModel;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Resets;
using CALVAVO.Common.Collections;

namespace CALVAVO.Model
{    
    public partial class Project : INotifyPropertyChanged
    {
        /// <summary>
        /// Keeps a press control block's closed-loop output list in step with a newly made link.
        /// Three layouts are checked in turn: an AVM input on a safety output whose primary input
        /// is fed by a press control; a press control output feeding a safety output's primary
        /// input; and a foot pedal output feeding a press control's THC input. The first two write
        /// names and bit indexes through ClosedLoopOutputs.SetAVMInfo. The third unwires and
        /// collapses the foot pedal input of the press control's Press Inputs block.
        /// </summary>
        private void HandlePressControlClosedLoopConnection(Property.InputNode inputNode, Property.OutputNode outputNode)
        {
            //if this is an AVM input node connected to a SafetyOutput, look to see if that safety output has a PressControl connected. If so, update the closed loop connections
            //possible source connections: Single or dual Loader terminals
            if (inputNode is Property.InputNodeAVM)
            {
                // The input node belongs to a property owner whose Parent is the element itself;
                // only solid-state and relay safety outputs take part in this layout.
                var parentElement = inputNode.Owner.Parent;
                if (parentElement is SolidStateSafetyOutput || parentElement is RelaySafetyOutput)
                {
                    // Only the first connected source of the safety output's primary input is
                    // examined. With no primary source there is no closed loop yet, and the second
                    // case records this AVM link once a press control is wired to the primary.
                    var primaryInputSources = inputNode.Owner.InputNodePrimary.ConnectedSources;
                    if (primaryInputSources.Count > 0)
                    {
                        var primarySource = primaryInputSources[0];
                        // A source slot whose Node is null is skipped, so the Owner chain below is
                        // never read from it.
                        if (primarySource.Node != null)
                        {
                            if (primarySource.Node.Owner.Parent is FunctionBlock.PressControl)
                            {
                                //we found a valid closed loop configuration...
                                var pce = primarySource.Node.Owner.Parent;
                                // This ClosedLoopOutputs object on the press control is the shared
                                // record that HandlePressControlClosedLoopDisconnection later
                                // edits with the same keys.
                                Property.ClosedLoopOutputs closedLoopOutputs = pce.Properties.ClosedLoopOutputs;
                                List<string> names = new List<string>();

                                // Set connected Safety Output Name
                                names.Add(outputNode.Owner.Name.Value);

                                // Set connected Safety Output Index Value
                                Element.Base sourceElement = outputNode.Owner.Parent;
                                // Only the single output node just wired to the AVM input is
                                // recorded here; its bit index comes from the element that owns
                                // that output node, looked up through BitIndexes.
                                int index = BitIndexes.GetBitIndexViaElement(sourceElement);
                                Dictionary<string, int> indexes = new Dictionary<string, int>();
                                indexes[outputNode.Owner.Name.Value] = index;
                                // The entry is keyed by the type of the press control output node
                                // feeding the primary input, with a name list and a name-to-index
                                // map; e.g. an AVM fed by an output named X whose element has bit
                                // index 3 gives names [X] and indexes {X: 3}.
                                closedLoopOutputs.SetAVMInfo(primarySource.Node.Type, names, indexes);
                            }
                        }
                    }
                }
            }

            //possible target connections: SO LoaderX, SO Compl Not, Dual Loader Safety Output block.
            var parentElementOfSafetyOutput = inputNode.Owner.Parent;

            // Second case: the new link runs from a press control output into the primary input of
            // a safety output. Together with the first case this makes wiring order irrelevant,
            // because whichever of the two links is made last completes the closed-loop entry.
            if (outputNode.Owner.Parent is FunctionBlock.PressControl && inputNode is Property.InputNodePrimary)
            {
                // parentElementOfSafetyOutput is simply the element owning the input node,
                // whatever its kind; the third case below reuses the same variable as a press
                // control.
                if (parentElementOfSafetyOutput is SolidStateSafetyOutput || parentElementOfSafetyOutput is RelaySafetyOutput)
                {
                    // InputNodeAVM on the same owner is the safety output's AVM input; with no AVM
                    // sources wired yet, nothing is recorded.
                    var AVMSources = inputNode.Owner.InputNodeAVM.ConnectedSources;
                    if (AVMSources.Count > 0)
                    {
                        var closedLoopOutputs = outputNode.Owner.Parent.Properties.ClosedLoopOutputs;
                        List<string> names = new List<string>();
                        Dictionary<string, int> indexes = new Dictionary<string, int>();

                        // Set connected Safety Output Name
                        foreach (var source in AVMSources)
                        {
                            // Each AVM source adds its owner's name and the bit index of that
                            // owner's element. Two sources with the same name put the name in the
                            // list twice, while the map keeps the index of the later one.
                            var owner = source.Node.Owner;
                            string name  = owner.Name.Value;
                            int index = BitIndexes.GetBitIndexViaElement(owner.Parent);
                            names.Add(name);
                            indexes[name] = index;
                        }

                        // Here the key is the type of the newly wired press control output node
                        // itself.
                        closedLoopOutputs.SetAVMInfo(outputNode.Type, names, indexes);
                    }
                }
            }

            // fix up closed loop configuration for "Press Inputs" connection between Safety Gate "Gate Closed" or "Guard Locked" and the foot 
            // pedal. If the configuration has been changed so now the Safety Gate (that was connected to the foot pedal) is connected to something 
            // other than the foot pedal (i.e. not always required THC) then the "Press Inputs function block" that was created should be disabled 
            // and hidden and the foot pedal not required...
            
            // INFO: Rule B. The "Press Inputs" function block and associated wiring to foot pedal on the page, must be set to "Not In Use" whenever 
            // either Safety Gate - Gate Closed or Safety Gate - Guard Locked is used to control the press, and NOT also being used as an input to 
            // some other safety output. This is because that safety gate no longer determines if the press should be closed when the foot pedal 
            // asserts the press close (the safety gate no longer has a directed link to the foot pedal).

            if (parentElementOfSafetyOutput is FunctionBlock.PressControl && inputNode is Property.InputNodeTHC)
            {
                // Third case: the input is a THC input on a press control, so the element owning
                // the output node is the device driving it; only a foot pedal starts the fix-up
                // below.
                var outputSourceOwner = outputNode.Owner.Parent;

                // The "Press Inputs" function block and associated wiring to foot pedal on the page, must be set to "Not In Use" whenever either Safety
                // Gate - Gate Closed or Safety Gate - Guard Locked is used to control the press,...
                // If foot pedal is connected to some other source, fine. Else, we need to fix-up the foot pedal closed loop config...

                if (outputSourceOwner is CALVAVO.Model.SafetyInput.FootPedal)
                {
                    // get key info...
                    var pce = parentElementOfSafetyOutput as FunctionBlock.PressControl;
                    var inputsFunctionBlock = pce.PressInputsFunctionBlock;

                    // The whole foot pedal thing is optional, so handle the case when it's missing...
                    if (inputsFunctionBlock != null)
                    {
                        // The foot pedal input lives on the Press Inputs block, not on the press
                        // control itself.
                        var pcInputNode = inputsFunctionBlock.Properties.InputNodePressControlFootPedal;

                        // is the foot pedal visible? It might not be! If not visible there's nothing to fix...
                        if (pcInputNode.Visibility != NodeVisibility.Visible)
                        {
                            // This return leaves the whole method, not just this case; any step
                            // added after this block would be skipped whenever the foot pedal
                            // input is already hidden.
                            return;
                        }

                        // ok, foot pedal is visible, so it must not be connected to Gate Closed, determine Connected Count...
                        if (pcInputNode.ConnectedSources.Count > 0)
                        {
                            // Walks the enabled source slots. For each connected slot, the link is
                            // removed on the source's side, its project connection is dropped
                            // through RemoveConnection, which also runs the disconnection
                            // clean-up, the former source's element is told to refresh, and the
                            // slot is cleared by index.
                            for (int i = 0; i < pcInputNode.EnabledSourcesCount; ++i)
                            {
                                // get the pce foot pedal source and check if connected...
                                var pceSource = pcInputNode.EnabledSources[i];
                                
                                if(pceSource.IsConnected)
                                {
                                    // found a foot pedal connection so need to move it.
                                    pceSource.Node.RemoveDestination(pcInputNode);
                                    // RemoveConnection accepts its two nodes in either order and
                                    // sorts them itself.
                                    RemoveConnection(pcInputNode, pceSource.Node);
                                    pceSource.Node.Owner.Parent.FireEventUpdated();

                                    // ok, removal of foot pedal done, go back and remove the foot pedal source...
                                    pcInputNode.RemoveSource(i);
                                }
                            }
                        }

                        // next, hide and disable the foot pedal...
                        pcInputNode.Visibility = NodeVisibility.Collapsed;

                        // remove wiring in input node...
                        inputsFunctionBlock.Properties.InputNodes.Remove(pcInputNode);                        
                        // The node has already been collapsed and removed from InputNodes, so the
                        // block raises its update event with the node gone from its list.
                        inputsFunctionBlock.FireEventUpdated();
                    }
                }
            }            
        }

        /// <summary>
        /// Drops the project-level record of one link and the things that depend on it. The nodes'
        /// own source and destination lists are not touched, so each caller in this file unlinks
        /// them around this call. Throws when the link was never registered, or when removing it
        /// from _FunctionalConnections fails.
        /// </summary>
        private void RemoveConnection(Property.Node node1, Property.Node node2)
        {
            Property.InputNode inputNode = null;
            Property.OutputNode outputNode = null;

            // The two nodes may arrive in either order; they are sorted into input and output here
            // before the lookup.
            if (node1 is Property.InputNode && node2 is Property.OutputNode)
            {
                inputNode = (Property.InputNode)node1;
                outputNode = (Property.OutputNode)node2;
            }
            else if (node2 is Property.InputNode && node1 is Property.OutputNode)
            {
                inputNode = (Property.InputNode)node2;
                outputNode = (Property.OutputNode)node1;
            }

            Functional.Connection connection = null;
            SafetyOutput safetyOutput = null;
            SolidStateSafetyOutput solidStateSafetyOutput = null;
            List<StatusOutput> statusOutputsToDelete = new List<StatusOutput>();
            List<VirtualStatusOutput> virtualStatusOutputsToDelete = new List<VirtualStatusOutput>();

            connection = LookupExistingConnection(inputNode, outputNode);
            if (connection == null) { throw new Exception("Attempt to delete a non-existing connection"); };

            // solidStateSafetyOutput is only set inside this check, so when it is not null it
            // names the same element as safetyOutput.
            if (inputNode.Owner.Parent is SafetyOutput)
            {
                safetyOutput = inputNode.Owner.Parent as SafetyOutput;
                if (inputNode.Owner.Parent is SolidStateSafetyOutput)
                    solidStateSafetyOutput = inputNode.Owner.Parent as SolidStateSafetyOutput;
            }

            // These checks run while the connection is still in _FunctionalConnections, before the
            // removal below. When IsElementPartiallyConnected reports false, status outputs bound
            // to this safety output are removed.
            if (safetyOutput != null && !IsElementPartiallyConnected(safetyOutput))
            {
                foreach (StatusOutput statusOutput in this._StatusOutputs)
                {
                    // Only the four kinds that track a safety output are candidates, and each must
                    // select this exact safety output through its SafetyOutputSelector.
                    if (statusOutput.Type == ElementType.STATUS_OUTPUT_TRACK_OUTPUT ||
                        statusOutput.Type == ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT ||
                        statusOutput.Type == ElementType.STATUS_OUTPUT_TRACK_OUTPUT_LOGICAL_STATE ||
                        statusOutput.Type == ElementType.STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS)
                    {
                        if (statusOutput.Properties.SafetyOutputSelector.Value == safetyOutput)
                            statusOutputsToDelete.Add(statusOutput);
                    }
                }

                foreach (VirtualStatusOutput virtualStatusOutput in this._VirtualStatusOutputs)
                {
                    if (virtualStatusOutput.Type == ElementType.STATUS_OUTPUT_TRACK_OUTPUT ||
                        virtualStatusOutput.Type == ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT ||
                        virtualStatusOutput.Type == ElementType.STATUS_OUTPUT_TRACK_OUTPUT_LOGICAL_STATE ||
                        virtualStatusOutput.Type == ElementType.STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS)
                    {
                        if (virtualStatusOutput.Properties.SafetyOutputSelector.Value == safetyOutput)
                            virtualStatusOutputsToDelete.Add(virtualStatusOutput);
                    }
                }

                // Matches are collected first and deleted afterwards, so the lists enumerated
                // above are not edited while they are being scanned.
                foreach (StatusOutput statusOutput in statusOutputsToDelete)
                {
                    DeleteEquipmentElement(statusOutput);
                }

                foreach (VirtualStatusOutput virtualStatusOutput in virtualStatusOutputsToDelete)
                {
                    DeleteVirtualStatusOutput(virtualStatusOutput);
                }
            }

            // Passing safetyOutput here is the same as passing solidStateSafetyOutput, because
            // both refer to one element. Terminals are released only when the output is bound to
            // all of them; otherwise the call throws before anything is released.
            if (solidStateSafetyOutput != null && !IsElementPartiallyConnected(safetyOutput))
            {
                if (!IsElementBoundToAllTerminals(solidStateSafetyOutput))
                {
                    throw new Exception("Internal error releasing safety output terminals");
                }
                ReleaseAllSafetyOutputTerminals(solidStateSafetyOutput);
            }

            // Remove returns false when the connection is not in the list, which is treated as an
            // error even though the lookup above found it.
            if (!_FunctionalConnections.Remove(connection))
            {
                throw new Exception("Remove existing connection from list failed");
            }

            // this handles when the connections is between a mode block and press control
            if (inputNode is Property.InputNodePressControlMode)
            {
                // The mode input is hidden first; DeleteModeFunctionBlock then receives the
                // element that owns this input node, not the element on the output side.
                inputNode.Visibility = NodeVisibility.Collapsed;
                DeleteModeFunctionBlock(inputNode.Owner.Parent);
            }
            // this handles when the connections is between inputs and a press control
            if (inputNode is Property.InputNodePressControlInputs)
            {
                // Same pattern for the press-inputs link: the input is hidden and
                // DeletePressControlInputsFunctionBlock receives the element owning the input.
                inputNode.Visibility = NodeVisibility.Collapsed;
                DeletePressControlInputsFunctionBlock(inputNode.Owner.Parent);
            }

            // Closed-loop clean-up runs last, after the link has left _FunctionalConnections, and
            // reads the safety output's remaining sources.
            HandlePressControlClosedLoopDisconnection(inputNode, outputNode);
        }

        /// <summary>
        /// Reverses what HandlePressControlClosedLoopConnection recorded for its first two layouts.
        /// Names are passed without bit indexes to RemoveAVMInfoAfterDisconnect, under the same
        /// keys used when the link was made. The foot pedal layout has no counterpart here.
        /// </summary>
        private void HandlePressControlClosedLoopDisconnection(Property.InputNode inputNode, Property.OutputNode outputNode)
        {
            //if this is an AVM input node connected to a SafetyOutput, look to see if that safety output has a PressControl connected. If so, update the closed loop connections
            if (inputNode is Property.InputNodeAVM)
            {
                var parentElement = inputNode.Owner.Parent;
                if (parentElement is SolidStateSafetyOutput || parentElement is RelaySafetyOutput)
                {
                    var primaryInputSources = inputNode.Owner.InputNodePrimary.ConnectedSources;
                    if (primaryInputSources.Count > 0)
                    {
                        // As when connecting, only the first primary source is considered.
                        var primarySource = primaryInputSources[0];
                        if (primarySource.Node != null)
                        {
                            if (primarySource.Node.Owner.Parent is FunctionBlock.PressControl)
                            {
                                //we found a valid closed loop configuration...
                                var pce = primarySource.Node.Owner.Parent;
                                Property.ClosedLoopOutputs closedLoopOutputs = pce.Properties.ClosedLoopOutputs;
                                List<string> names = new List<string>();

                                names.Add(outputNode.Owner.Name.Value);
                                // Only the name of the output node's owner being cut from the AVM
                                // input is removed from that press control output's entry.
                                closedLoopOutputs.RemoveAVMInfoAfterDisconnect(primarySource.Node.Type, names);
                            }
                        }
                    }
                }
            }

            // Press control output cut from a safety output's primary input: every AVM source
            // still wired to that safety output is removed from the press control's list, under
            // this output node's type.
            if (outputNode.Owner.Parent is FunctionBlock.PressControl)
            {
                var parentElement = inputNode.Owner.Parent;
                if (inputNode is Property.InputNodePrimary)
                {
                    if (parentElement is SolidStateSafetyOutput || parentElement is RelaySafetyOutput)
                    {
                        var AVMSources = inputNode.Owner.InputNodeAVM.ConnectedSources;
                        if (AVMSources.Count > 0)
                        {
                            var closedLoopOutputs = outputNode.Owner.Parent.Properties.ClosedLoopOutputs;
                            List<string> names = new List<string>();

                            foreach (var source in AVMSources)
                            {
                                names.Add(source.Node.Owner.Name.Value);
                            }

                            closedLoopOutputs.RemoveAVMInfoAfterDisconnect(outputNode.Type, names);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called by the add methods below for a new element whose nodes already hold their links.
        /// Each link is copied onto the node at the other end, registered through AddConnection,
        /// and the far element is told to refresh. Input-side links are registered as (destination,
        /// source) and output-side ones as (source, destination). Throws ArgumentNullException for
        /// null properties.
        /// </summary>
        private void InitializeFunctionalNodeConnections(Property.Owner properties)
        {
            if (properties == null)
                throw new ArgumentNullException("properties");

            foreach (Property.InputNode destination in properties.InputNodes)
            {
                foreach (Property.InputNode.Source source in destination.ConnectedSources)
                {
                    source.Node.AddDestination(destination);
                    AddConnection(destination, source.Node);
                    source.Node.Owner.Parent.FireEventUpdated();
                }
            }

            foreach (Property.OutputNode source in properties.OutputNodes)
            {
                foreach (Property.InputNode destination in source.Destinations)
                {
                    destination.AddSourceNode(source);
                    AddConnection(source, destination);
                    destination.Owner.Parent.FireEventUpdated();
                }
            }
        }

        /// <summary>
        /// Given the existing WARNING-FREE actual properties, updates the destination connections with the 
        /// revised source properties.
        /// 
        /// This is intended to be called when the wiring modal dialog closes - a revised set of properties is
        /// submitted and the wiring must be made to support it.
        /// </summary>
        private int UpdateFunctionalInputNodeConnections(Property.Owner actualProperties, Property.Owner revisedProperties)
        {
            int result = 0;

            if (actualProperties == null)
                throw new ArgumentNullException("actualProperties");

            if (revisedProperties == null)
                throw new ArgumentNullException("revisedProperties");

            result = 0;

            List<Property.InputNode> actualDestinations = actualProperties.InputNodes;
            List<Property.InputNode> revisedDestinations = revisedProperties.InputNodes;

            // Both property sets must list the same nodes in the same order. The count is checked
            // before any change, but a type mismatch is found per node, so nodes before it may
            // already be updated when it throws.
            if (actualDestinations.Count != revisedDestinations.Count)
                throw new Exception("connection property count mismatch");

            for (int i = 0; i < actualDestinations.Count; ++i)
            {
                Property.InputNode actualDestination = actualDestinations[i];
                Property.InputNode revisedDestination = revisedDestinations[i];

                if (actualDestination.Type != revisedDestination.Type)
                    throw new Exception("connection property type mismatch");

                // Visibility is copied only when both nodes can collapse, and each copy counts one
                // change.
                if (actualDestination.IsCollapsible && revisedDestination.IsCollapsible)
                {
                    if (actualDestination.Visibility != revisedDestination.Visibility)
                    {
                        actualDestination.Visibility = revisedDestination.Visibility;
                        ++result;

                        // Showing the latch reset input on a safety output whose primary input is
                        // fed by a muting THC or enabling device block removes that primary link
                        // through DeleteFunctionalConnection. The lookup passes the source node
                        // first and the primary input second.
                        if (actualDestination.Visibility == NodeVisibility.Visible && actualDestination is Property.InputNodeLatchReset &&
                            actualDestination.Owner.Parent is Element.SafetyOutput && actualProperties.InputNodePrimary.ConnectedSourcesCount > 0)
                        {
                            if (actualProperties.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is FunctionBlock.MutingTHC ||
                                actualProperties.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is FunctionBlock.EnablingDevice)
                            {
                                Functional.Connection connection = LookupExistingConnection(actualProperties.InputNodePrimary.ConnectedSources[0].Node, actualProperties.InputNodePrimary);
                                if (connection == null)
                                    throw new Exception("Expected connection not found when disconnecting THC block from Safety Output when Latched Reset Is Enabled.");
                                DeleteFunctionalConnection(connection);
                            }
                        }

                        // Hiding the bypass input of a muting block deletes every Bypass status
                        // output that selects that block; they are collected before deletion so
                        // _StatusOutputs is not edited while it is being enumerated.
                        if (actualDestination.Visibility == NodeVisibility.Collapsed &&
                            actualDestination is Property.InputNodeBypass && actualDestination.Owner.Parent is FunctionBlock.Muting)
                        {
                            List<StatusOutput> statusOutputsToDelete = new List<StatusOutput>();

                            foreach (StatusOutput statusOutput in this._StatusOutputs)
                            {
                                if (statusOutput is CALVAVO.Model.StatusOutputs.Bypass && statusOutput.Properties.BypassBlockSelector.Value == actualDestination.Owner.Parent)
                                {
                                    statusOutputsToDelete.Add(statusOutput);
                                }
                            }

                            foreach (StatusOutput statusOutput in statusOutputsToDelete)
                            {
                                DeleteEquipmentElement(statusOutput);
                            }
                        }
                    }
                }

                // Slots from the revised count up to the actual count are about to be dropped, so
                // any that are still connected are unlinked first. E.g. with 4 slots enabled and 2
                // revised, slots 2 and 3 are checked; if only slot 3 is wired, the result rises by
                // 1.
                for (int index = revisedDestination.EnabledSourcesCount; index < actualDestination.EnabledSourcesCount; ++index)
                {
                    Property.InputNode.Source actualSource = actualDestination.EnabledSources[index];

                    if (actualSource.IsConnected)
                    {
                        actualSource.Node.RemoveDestination(actualDestination);
                        RemoveConnection(actualDestination, actualSource.Node);
                        actualSource.Node.Owner.Parent.FireEventUpdated();
                        actualDestination.RemoveSource(index);
                        ++result;
                    }
                }

                // The enabled-source count is copied once the surplus slots are unwired, because
                // connected slots stay enabled. The loop below then indexes both nodes within the
                // revised count.
                if (actualDestination.EnabledSourcesCount != revisedDestination.EnabledSourcesCount)
                {
                    actualDestination.EnabledSourcesCount = revisedDestination.EnabledSourcesCount;
                    ++result;
                }

                // For each slot kept by the revision, the actual source is compared with the
                // revised one. The same node leaves the link alone. A different node is unlinked
                // and relinked for one change, a cut link is removed, and a new link is added.
                // Each branch updates both ends, the project connection and the far element's
                // refresh.
                for (int index = 0; index < revisedDestination.EnabledSourcesCount; ++index)
                {
                    Property.InputNode.Source actualSource = actualDestination.EnabledSources[index];
                    Property.InputNode.Source revisedSource = revisedDestination.EnabledSources[index];

                    if (actualSource.IsConnected)
                    {
                        if (revisedSource.IsConnected)
                        {
                            //Remove and re-make the connection. This is necessary since the source must be stored for each node independently.
                            if (actualSource.Node != revisedSource.Node)
                            {
                                actualSource.Node.RemoveDestination(actualDestination);
                                RemoveConnection(actualDestination, actualSource.Node);
                                actualSource.Node.Owner.Parent.FireEventUpdated();
                                actualDestination.RemoveSource(index);
                                // The old source is cleared by index before the new node is
                                // written into the same slot, then the new node gains this
                                // destination.
                                actualDestination.SetSourceNode(index, revisedSource.Node);
                                revisedSource.Node.AddDestination(actualDestination);
                                AddConnection(actualDestination, revisedSource.Node);
                                revisedSource.Node.Owner.Parent.FireEventUpdated();
                                ++result;
                            }
                        }
                        else
                        {
                            actualSource.Node.RemoveDestination(actualDestination);
                            RemoveConnection(actualDestination, actualSource.Node);
                            actualSource.Node.Owner.Parent.FireEventUpdated();
                            actualDestination.RemoveSource(index);
                            ++result;
                        }
                    }
                    else
                    {
                        if (revisedSource.IsConnected)
                        {
                            // An empty slot that the revision wires receives the revised node,
                            // which also gains this input as a destination.
                            actualDestination.SetSourceNode(index, revisedSource.Node);
                            revisedSource.Node.AddDestination(actualDestination);
                            AddConnection(actualDestination, revisedSource.Node);
                            revisedSource.Node.Owner.Parent.FireEventUpdated();
                            ++result;
                        }
                    }
                }

                //For all matching destination sources, update polarity and monitoring time
                for (int index = 0; index < actualDestination.EnabledSourcesCount && index < revisedDestination.EnabledSourcesCount; ++index)
                {
                    // By now both counts are equal, so this loop covers every kept slot. Polarity,
                    // AVM monitoring time and mutability are each copied, and each difference
                    // counts one change; e.g. a slot whose polarity and mutability both differ
                    // adds 2.
                    Property.InputNode.Source actualSource = actualDestination.EnabledSources[index];
                    Property.InputNode.Source revisedSource = revisedDestination.EnabledSources[index];

                    if (actualSource.Polarity != revisedSource.Polarity)
                    {
                        actualSource.Polarity = revisedSource.Polarity;
                        ++result;
                    }

                    // Monitoring time exists only on AVM sources, so it is copied only when both
                    // sides are AVMSource.
                    if (actualSource is Property.InputNodeAVM.AVMSource && revisedSource is Property.InputNodeAVM.AVMSource)
                    {
                        Property.InputNodeAVM.AVMSource actualAVMSource = (actualSource as Property.InputNodeAVM.AVMSource);
                        Property.InputNodeAVM.AVMSource revisedAVMSource = (revisedSource as Property.InputNodeAVM.AVMSource);

                        if (revisedAVMSource.MonitoringTimeLimit != actualAVMSource.MonitoringTimeLimit)
                        {
                            actualAVMSource.MonitoringTimeLimit = revisedAVMSource.MonitoringTimeLimit;
                            ++result;
                        }
                    }

                    if (actualSource.Mutability != revisedSource.Mutability)
                    {
                        actualSource.Mutability = revisedSource.Mutability;
                        ++result;
                    }
                }
            }

            // The total number of changes made across all input nodes; 0 means the revision
            // already matched the live wiring.
            return result;
        }

        /// <summary>
        /// Given the existing WARNING-FREE actual properties, updates the source connections with the 
        /// revised destination properties.
        /// 
        /// This is intended to be called when the wiring modal dialog closes - a revised set of properties is
        /// submitted and the wiring must be made to support it.
        /// </summary>
        private int UpdateFunctionalOutputNodeConnections(Property.Owner actualProperties, Property.Owner revisedProperties)
        {
            int result = 0;

            if (actualProperties == null)
                throw new ArgumentNullException("actualProperties");

            if (revisedProperties == null)
                throw new ArgumentNullException("revisedProperties");

            result = 0;

            List<Property.OutputNode> actualSources = actualProperties.OutputNodes;
            List<Property.OutputNode> revisedSources = revisedProperties.OutputNodes;

            // Output nodes are paired by position, and the count and each pair's type must match.
            if (actualSources.Count != revisedSources.Count)
                throw new Exception("connection property count mismatch");

            for (int i = 0; i < actualSources.Count; ++i)
            {
                Property.OutputNode actualSource = actualSources[i];
                Property.OutputNode revisedSource = revisedSources[i];

                if (actualSource.Type != revisedSource.Type)
                    throw new Exception("connection property type mismatch");

                // Visibility and polarity are each copied only when both nodes allow it, counting
                // one change apiece.
                if (actualSource.IsCollapsible && revisedSource.IsCollapsible && actualSource.Visibility != revisedSource.Visibility)
                {
                    actualSource.Visibility = revisedSource.Visibility;
                    ++result;
                }

                if (actualSource.IsInvertible && revisedSource.IsInvertible && actualSource.Polarity != revisedSource.Polarity)
                {
                    actualSource.Polarity = revisedSource.Polarity;
                    ++result;
                }

                // A revised node with no destinations cuts every existing link. Each destination
                // drops this source and the project connection is removed, adding one change per
                // link. The destination list is cleared once after the loop, so the list being
                // enumerated is not changed inside it.
                if (revisedSource.Destinations.Count < 1)
                {
                    if (actualSource.Destinations.Count > 0)
                    {
                        foreach (Property.InputNode actualDestination in actualSource.Destinations)
                        {
                            actualDestination.RemoveSourceNode(actualSource);
                            RemoveConnection(actualSource, actualDestination);
                            actualDestination.Owner.Parent.FireEventUpdated();
                            ++result;
                        }
                        actualSource.ClearAllDestinations();
                    }
                }
                else
                {
                    // Removing a destination changes actualSource.Destinations, so after each
                    // removal the scan breaks out and starts again from the top. It stops once a
                    // full pass finds every destination still wanted. E.g. actual {A, B} and
                    // revised {B, C}: the first pass drops A, and the second finds B kept and
                    // ends.
                    bool keepChecking = true;
                    while (keepChecking)
                    {
                        keepChecking = false;

                        foreach (Property.InputNode actualDestination in actualSource.Destinations)
                        {
                            if (!revisedSource.IsConnectedTo(actualDestination))
                            {
                                actualSource.RemoveDestination(actualDestination);
                                actualDestination.RemoveSourceNode(actualSource);
                                RemoveConnection(actualSource, actualDestination);
                                actualDestination.Owner.Parent.FireEventUpdated();
                                ++result;
                                keepChecking = true;
                                break;
                            }
                        }
                    }

                    // Each revised destination not yet linked is then added on both ends and
                    // registered. Continuing the example, C is added, so the destination changes
                    // total 2.
                    foreach (Property.InputNode revisedDestination in revisedSource.Destinations)
                    {
                        if (!actualSource.IsConnectedTo(revisedDestination))
                        {
                            actualSource.AddDestination(revisedDestination);
                            revisedDestination.AddSourceNode(actualSource);
                            AddConnection(actualSource, revisedDestination);
                            revisedDestination.Owner.Parent.FireEventUpdated();
                            ++result;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Places a new element on the diagram and returns its page. With autoPlacement false, the
        /// element's MasterLocation must already name a page and a free cell, and the element must
        /// not already be on that page; otherwise it throws. With autoPlacement true, the chosen
        /// location is written into the element.
        /// </summary>
        private Page AddNewElementToDiagram(ref Element.Base newElement, bool autoPlacement)
        {
            if (newElement == null)
                throw new ArgumentNullException("newElement");

            if (!autoPlacement)
            {
                Functional.Page page = newElement.Properties.MasterLocation.Value.Page;

                if (page == null)
                    throw new Exception("User specified placement error - invalid page detected");

                if (page.HasElementEntry(newElement))
                    throw new Exception("The specified entry is already contained on the page");

                if (page.HasEntry(newElement.Properties.MasterLocation.Value.Row, newElement.Properties.MasterLocation.Value.Column))
                    throw new Exception("The specified entry location is already occupied.");

                page.AddElementEntry(newElement, newElement.Properties.MasterLocation.Value);
                return page;
            }
            else
            {
                // Pages are tried in list order. The first one that reports a free row through
                // GetNextAvailableRow takes the element at column 0 of that row.
                foreach (Functional.Page page in _FunctionalPages)
                {
                    int row = 0;
                    if (page.GetNextAvailableRow(0, 1, out row))
                    {
                        newElement.Properties.MasterLocation.Value.Page = page;
                        newElement.Properties.MasterLocation.Value.Row = row;
                        newElement.Properties.MasterLocation.Value.Column = 0;
                        page.AddElementEntry(newElement, newElement.Properties.MasterLocation.Value);
                        return page;
                    }
                }

                {
                    // When no page has room, a new page is appended and the element goes to row 0,
                    // column 0; AddNewFunctionalPage throws once the page limit has been reached.
                    Functional.Page page = this.AddNewFunctionalPage();

                    newElement.Properties.MasterLocation.Value.Page = page;
                    newElement.Properties.MasterLocation.Value.Row = 0;
                    newElement.Properties.MasterLocation.Value.Column = 0;
                    page.AddElementEntry(newElement, newElement.Properties.MasterLocation.Value);
                    return page;
                }
            }
        }

        /// <summary>
        /// Appends an empty page, and throws when MAXIMUM_FUNCTIONAL_DIAGRAM_PAGES pages already
        /// exist. Unlike the other public edits here, it opens no change handle.
        /// </summary>
        public Page AddNewFunctionalPage()
        {
            if (this._FunctionalPages.Count >= Constants.MAXIMUM_FUNCTIONAL_DIAGRAM_PAGES)
                throw new Exception("Attempt to add functional page when all pages have been added");

            Functional.Page page = new Functional.Page(this);

            this._FunctionalPages.Add(page);

            return page;
        }

        /// <summary>
        /// Removes the page from the project's list inside a change handle; the elements placed on
        /// it are not touched here.
        /// </summary>
        public void DeleteFunctionalPage(Functional.Page page)
        {
            using (this.ChangeManager.CreateChangeHandle())
            {
                this._FunctionalPages.Remove(page);
            }
        }

        /// <summary>
        /// Builds a block from the descriptor and adds it to both the function block list and the
        /// functional element list. It then copies its existing links to the far ends and places it
        /// at its MasterLocation page and cell. Unlike AddNewElementToDiagram, it makes no
        /// occupancy check, and the location's page must already be set.
        /// </summary>
        public Element.Block AddNewFunctionalBlock(BlockElementDescriptor descriptor, Property.Owner initialProperties)
        {
            Element.Block newElement = null;

            if (descriptor == null)
                throw new ArgumentNullException("Descriptor");

            if (initialProperties == null)
                throw new ArgumentNullException("InitialProperties");

            // create the block
            newElement = descriptor.CreateBlock(initialProperties);
            if (newElement == null)
                throw new Exception("Failure creating new logic block");


            using (this.ChangeManager.CreateChangeHandle())
            {
                this._FunctionBlocks.Add(newElement);
                this._FunctionalElements.Add(newElement);
                InitializeFunctionalNodeConnections(newElement.Properties);
                newElement.Properties.MasterLocation.Value.Page.AddElementEntry(newElement, newElement.Properties.MasterLocation.Value);

                //Apply initial properties, such as I/O fault settings (note - do not apply them before adding the module to the collection,
                //or I/O related to template applications cannot be resolved).
                HandleGenericPropertyChanges(newElement.Properties, initialProperties);
            }

            return newElement;
        }

        /// <summary>
        /// Adds a virtual non-safety input to the input list, the ordered virtual input list and
        /// the functional elements, then copies its links to the far ends and places it on its
        /// page. After the initial properties are applied, an element that implements IManualReset
        /// has its reset options applied by the reset manager.
        /// </summary>
        public Element.VirtualNonSafetyInput AddNewVirtualNonSafetyInput(VirtualNonSafetyInputDescriptor descriptor, Property.Owner initialProperties)
        {
            if (descriptor == null)
                throw new ArgumentNullException("Descriptor");

            if (initialProperties == null)
                throw new ArgumentNullException("InitialProperties");

            // create the block
            Element.VirtualNonSafetyInput newElement = descriptor.Create(initialProperties);

            if (newElement == null)
                throw new Exception("Failure creating new logic block");

            using (this.ChangeManager.CreateChangeHandle())
            {
                this._Inputs.Add(newElement);

                // The insert index is the number of existing entries that the new element compares
                // greater than, so a list already in CompareTo order stays ordered; e.g. if it is
                // greater than two entries, it goes in at index 2.
                int index = this._VirtualNonSafetyInputs.Count(existing => newElement.CompareTo(existing) > 0);
                this._VirtualNonSafetyInputs.Insert(index, newElement);

                this._FunctionalElements.Add(newElement);
                InitializeFunctionalNodeConnections(newElement.Properties);
                // A full input column places the input on a new page (GetNextAvailableFunctionalInputLocation).
                if (!this._FunctionalPages.Contains(newElement.Properties.MasterLocation.Value.Page))
                {
                    // The page is added to the project's list before the entry below is placed on
                    // it, so it is never missing from _FunctionalPages.
                    this._FunctionalPages.Add(newElement.Properties.MasterLocation.Value.Page);
                }
                newElement.Properties.MasterLocation.Value.Page.AddElementEntry(newElement, newElement.Properties.MasterLocation.Value);

                //Apply initial properties, such as I/O fault settings (note - do not apply them before adding the module to the collection,
                //or I/O related to template applications cannot be resolved).
                HandleGenericPropertyChanges(newElement.Properties, initialProperties);

                if (newElement is NonSafetyInput.IManualReset)
                {
                    this._ResetManager.ApplyResets(newElement as NonSafetyInput.IManualReset, newElement.Properties.ResetOptions.Value);
                }
            }

            return newElement;
        }

        /// <summary>
        /// Places a reference to an output node on a page cell and records that placement in the
        /// output element's ReferenceLocations. Row must be 0 to FUNCTIONAL_DIAGRAM_ROWS - 1 and
        /// column 0 to FUNCTIONAL_DIAGRAM_COLUMNS - 2, so the last column never takes a reference.
        /// A page holds at most one reference per output node, and the cell must be empty.
        /// </summary>
        public void AddReferenceToPage(Property.OutputNode outputNode, GridPlacement gridPlacement)
        {
            if (outputNode == null)
                throw new ArgumentNullException("outputNode");

            if (gridPlacement == null)
                throw new ArgumentNullException("gridPlacement");

            if (gridPlacement.Page == null)
                throw new ArgumentNullException("gridPlacement.Page");

            if (gridPlacement.Row < 0 || gridPlacement.Row >= Constants.FUNCTIONAL_DIAGRAM_ROWS)
                throw new ArgumentOutOfRangeException("row");

            if (gridPlacement.Column < 0 || gridPlacement.Column >= Constants.FUNCTIONAL_DIAGRAM_COLUMNS - 1)
                throw new ArgumentOutOfRangeException("column");

            if (gridPlacement.Page.HasReferenceEntry(outputNode))
                throw new Exception("element already exists on the specified page");

            if (gridPlacement.Page.HasEntry(gridPlacement.Row, gridPlacement.Column))
                throw new Exception("specified page cell is already filled");

            using (this.ChangeManager.CreateChangeHandle())
            {
                gridPlacement.Page.AddReferenceEntry(outputNode, gridPlacement);
                outputNode.Owner.Parent.Properties.ReferenceLocations.Value.Add(gridPlacement);
                outputNode.Owner.Parent.FireEventUpdated();
            }
        }

        /// <summary>
        /// Removes a function block in one change handle. It disconnects the block, drops its page
        /// references, and deletes status outputs that select it, then removes the block from the
        /// element and block lists. Throws when the block is null or not in _FunctionBlocks;
        /// otherwise returns true.
        /// </summary>
        public bool DeleteFunctionalBlock(Element.Block targetBlock)
        {
            List<VirtualStatusOutput> virtualOutputsToDelete = new List<VirtualStatusOutput>();
            List<StatusOutput> statusOutputsToDelete = new List<StatusOutput>();

            if (targetBlock == null)
                throw new ArgumentNullException("targetElement");

            if (!this._FunctionBlocks.Contains(targetBlock))
                throw new Exception("specified delete element was not found");

            using (this.ChangeManager.CreateChangeHandle())
            {
                // Links are cut first, while the block is still in the project lists, and page
                // references are removed before any status output is looked at.
                DisconnectFunctionalElement(targetBlock);
                RemoveAllFunctionalPageReferences(targetBlock);

                // Muting blocks are also matched through the muting and bypass selectors. The
                // Contains checks keep an output that selects the block through more than one
                // property from being listed twice.
                if (targetBlock is FunctionBlock.MutingBase)
                {
                    foreach (StatusOutput statusOutput in _StatusOutputs)
                    {
                        if (statusOutput.Properties.MutingBlockSelector != null &&
                            statusOutput.Properties.MutingBlockSelector.Value == (targetBlock as FunctionBlock.MutingBase) &&
                            !statusOutputsToDelete.Contains(statusOutput))
                        {
                            statusOutputsToDelete.Add(statusOutput);
                        }

                        if (statusOutput.Properties.BypassBlockSelector != null &&
                            statusOutput.Properties.BypassBlockSelector.Value == (targetBlock as Element.FunctionBlock) &&
                            !statusOutputsToDelete.Contains(statusOutput))
                        {
                            statusOutputsToDelete.Add(statusOutput);
                        }
                    }

                    foreach (VirtualStatusOutput virtualStatusOutput in _VirtualStatusOutputs)
                    {
                        if (virtualStatusOutput.Properties.MutingBlockSelector != null &&
                            virtualStatusOutput.Properties.MutingBlockSelector.Value == (targetBlock as FunctionBlock.MutingBase) &&
                            !virtualOutputsToDelete.Contains(virtualStatusOutput))
                        {
                            virtualOutputsToDelete.Add(virtualStatusOutput);
                        }

                        if (virtualStatusOutput.Properties.BypassBlockSelector != null &&
                            virtualStatusOutput.Properties.BypassBlockSelector.Value == (targetBlock as Element.FunctionBlock) &&
                            !virtualOutputsToDelete.Contains(virtualStatusOutput))
                        {
                            virtualOutputsToDelete.Add(virtualStatusOutput);
                        }
                    }
                }

                // For each block, status outputs that select it through the bypass, function block
                // or press function block selector are added; a selector property that is null is
                // skipped.
                foreach (StatusOutput statusOutput in _StatusOutputs)
                {
                    if (statusOutput.Properties.BypassBlockSelector != null &&
                        statusOutput.Properties.BypassBlockSelector.Value == (targetBlock as FunctionBlock.Bypass) &&
                        !statusOutputsToDelete.Contains(statusOutput))
                    {
                        statusOutputsToDelete.Add(statusOutput);
                    }

                    if (statusOutput.Properties.FunctionBlockSelector != null &&
                        statusOutput.Properties.FunctionBlockSelector.Value == targetBlock &&
                        !statusOutputsToDelete.Contains(statusOutput))
                    {
                        statusOutputsToDelete.Add(statusOutput);
                    }

                    if (statusOutput.Properties.PressFunctionBlockSelector != null &&
                        statusOutput.Properties.PressFunctionBlockSelector.Value == targetBlock &&
                        !statusOutputsToDelete.Contains(statusOutput))
                    {
                        statusOutputsToDelete.Add(statusOutput);
                    }
                }

                foreach (VirtualStatusOutput virtualStatusOutput in _VirtualStatusOutputs)
                {
                    if (virtualStatusOutput.Properties.BypassBlockSelector != null &&
                        virtualStatusOutput.Properties.BypassBlockSelector.Value == (targetBlock as FunctionBlock.Bypass) &&
                        !virtualOutputsToDelete.Contains(virtualStatusOutput))
                    {
                        virtualOutputsToDelete.Add(virtualStatusOutput);
                    }

                    if (virtualStatusOutput.Properties.FunctionBlockSelector != null &&
                        virtualStatusOutput.Properties.FunctionBlockSelector.Value == targetBlock &&
                        !virtualOutputsToDelete.Contains(virtualStatusOutput))
                    {
                        virtualOutputsToDelete.Add(virtualStatusOutput);
                    }
                }

                foreach (VirtualStatusOutput virtualStatusOutput in virtualOutputsToDelete)
                {
                    DeleteVirtualStatusOutput(virtualStatusOutput);
                }

                // Plain status outputs are taken off their parent module and out of _StatusOutputs
                // directly, while virtual ones go through DeleteVirtualStatusOutput.
                foreach (StatusOutput statusOutput in statusOutputsToDelete)
                {
                    statusOutput.ParentModule.RemoveExistingElement(statusOutput);
                    this._StatusOutputs.Remove(statusOutput);
                }

                // The block leaves both lists last, once its links, references and dependent
                // status outputs are gone.
                this._FunctionalElements.Remove(targetBlock);
                this._FunctionBlocks.Remove(targetBlock);
            }

            return true;
        }
    }
}
