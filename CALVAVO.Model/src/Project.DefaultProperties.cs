/*
 * Removes functional references and connections from the project, and builds default property sets
 * for new module elements, virtual non-safety inputs and blocks. DeleteFunctionalReference first
 * collects the connections to destinations whose master location is on the target page. It deletes
 * each one through DeleteFunctionalConnection, then removes the grid placement from the owner's
 * reference list and from the page. CreateDefaultElementProperties checks that the descriptor
 * belongs to the module, names the element, picks a circuit and then one terminal per circuit pin,
 * fills each optional selector from its query and places the element. The virtual input and block
 * builders only name, place and, for virtual inputs, assign bit indexes.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using CALVAVO.Common.Collections;
using CALVAVO.Device;
using CALVAVO.Model.Element;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using CALVAVO.Model.Query;
using CALVAVO.Model.Terminals;
using Base = CALVAVO.Model.Element.Base;

namespace CALVAVO.Model
{
    public partial class Project : INotifyPropertyChanged
    {
        /// <summary>
        /// Removes one reference to outputNode's owning element from targetPage. Every failure
        /// throws rather than returning false, so a returned value is always true. The owner must
        /// expose ReferenceLocations and OutputNodes, and the page must hold an entry for
        /// outputNode.
        /// </summary>
        public bool DeleteFunctionalReference(OutputNode outputNode, Page targetPage)
        {
            Connection connection = null;
            List<Connection> connectionsToDelete = new List<Connection>();

            if (outputNode == null) { throw new ArgumentNullException(nameof(outputNode)); };
            if (targetPage == null) { throw new ArgumentNullException(nameof(targetPage)); };

            // The owner is the element above the node's property owner; its reference list and
            // update event are the ones changed below.
            Base owner = outputNode.Owner.Parent;

            if (owner.Properties.ReferenceLocations == null)
            { throw new Exception("page reference does not have references property"); }

            if (owner.Properties.OutputNodes == null)
            { throw new Exception("page reference with not output node was found"); }

            int row;
            int column;

            // row and column identify the entry on targetPage. They are used to
            // build the GridPlacement that is later removed from the owner's list.
            if (!targetPage.HasReferenceEntry(outputNode, out row, out column))
            { throw new Exception("Attempt to remove reference that is not on the specified page"); }

            // All deletions below run under one change handle, which the using block releases even
            // when an exception is thrown part-way.
            using (ChangeManager.CreateChangeHandle())
            {
                // Remove further down succeeds only if the stored entry is considered equal to
                // this newly built placement; otherwise the method throws.
                GridPlacement placement = new GridPlacement(targetPage, row, column);

                //find functional connections with input nodes for this removal so they can be deleted first
                foreach (var n in outputNode.Destinations)
                {
                    // Only connections to inputs whose element's master location is on targetPage
                    // are removed; connections to elements placed on other pages are kept. They
                    // are collected here and deleted in a separate loop because
                    // DeleteFunctionalConnection removes destinations from the collection this
                    // loop is iterating.
                    if (n.Owner.MasterLocation.Value.Page == targetPage)//only delete connections that will no longer exist because the input is no longer referenced. 
                    {
                        connection = LookupExistingConnection(outputNode, n);
                        if (connection != null)
                        { connectionsToDelete.Add(connection); }
                    }
                }

                //delete the connections
                foreach (var c in connectionsToDelete)
                { DeleteFunctionalConnection(c); }

                //delete the entry from the project
                if (!owner.Properties.ReferenceLocations.Value.Remove(placement))
                { throw new Exception("Internal error removing element reference from its own list"); }

                //delete the reference from the page the refers to it if it is still there
                targetPage.RemoveReferenceEntry(outputNode, placement);

                // Raised once after every edit, so listeners see the owner with both the
                // connections and the reference already gone.
                owner.FireEventUpdated();
            }

            return true;
        }

        /// <summary>
        /// Unlinks both ends of a connection, removes it from the project and raises updates on
        /// both elements. It throws on null or when the connection is not in
        /// _FunctionalConnections, and otherwise returns true.
        /// </summary>
        public bool DeleteFunctionalConnection(Connection targetConnection)
        {
            if (targetConnection == null) { throw new ArgumentNullException("targetConnection"); };
            if (!_FunctionalConnections.Contains(targetConnection))
            { throw new Exception("specified connection does not exist"); }

            // A primary input node owned by a SafetyOutput gets extra cleanup: the link selector
            // is cleared in both directions before the connection is removed.
            using (ChangeManager.CreateChangeHandle())
            {
                //this is an input -> sout connection. Clear the LTS from the destination module
                if (targetConnection.Input.Type == PropertyType.NODE_INPUT_PRIMARY &&
                    targetConnection.Input.Owner.Parent is SafetyOutput)
                {
                    SafetyOutput soutModule = (targetConnection.Input.Owner.Parent as SafetyOutput);

                    // The module's own link is cleared, and its update raised, only when it is
                    // actually set.
                    SafetyOutput outputToDelete = soutModule.Properties.LinkToSafetyOutputSelector.Value;
                    if (outputToDelete != null)
                    {
                        soutModule.Properties.LinkToSafetyOutputSelector.Value = null;
                        soutModule.FireEventUpdated();
                    }


                    // selectedSoutput is the same module as soutModule. This loop clears the link
                    // on every safety output in _SafetyOutputs that points back to it, so no other
                    // output is left linked to it.
                    var selectedSoutput = targetConnection.Input.Owner.Parent as SafetyOutput;
                    foreach (var sout in _SafetyOutputs)
                    {
                        if (sout.Properties.LinkToSafetyOutputSelector.Value == selectedSoutput)
                        {
                            sout.Properties.LinkToSafetyOutputSelector.Value = null;
                            sout.FireEventUpdated();
                        }
                    }

                }

                //remove the connection
                targetConnection.Output.RemoveDestination(targetConnection.Input);
                // Both node-side links are removed before RemoveConnection drops the project's own
                // record of the pair.
                targetConnection.Input.RemoveSourceNode(targetConnection.Output);

                RemoveConnection(targetConnection.Output, targetConnection.Input);

                //fire updates
                targetConnection.Output.Owner.Parent.FireEventUpdated();
                // Both parents are notified because each has lost one side of the connection.
                targetConnection.Input.Owner.Parent.FireEventUpdated();
            }

            return true;
        }

        /// <summary>
        /// Checks for use of the proposed element name in all modules or in a specified module
        /// </summary>
        /// <param name="parentModule">The module to check, null to check all modules in the project</param>
        /// <param name="ElementName"></param>
        /// <param name="excludeElement">An element to exclude from the check (used for renaming an existing element, can then check against it's new name)</param>
        /// <returns></returns>
        public bool IsElementNameUsed(Module parentModule, string ElementName, Base excludeElement = null)
        {
            // Names compare case-insensitively through ToUpper, so "Input1" matches "INPUT1". With
            // a module, only that module's inputs, status outputs and safety outputs are checked,
            // and the first match returns true.
            if (parentModule != null)
            {
                foreach (var input in parentModule.Inputs)
                {
                    if (input != excludeElement)
                    {
                        if (input.Properties.Name.Value.ToUpper() == ElementName.ToUpper())
                        { return true; }
                    }
                }

                foreach (var sout in parentModule.StatusOutputs)
                {
                    if (sout != excludeElement)
                    {
                        if (sout.Properties.Name.Value.ToUpper() == ElementName.ToUpper())
                        { return true; }
                    }
                }

                foreach (var sout in parentModule.SafetyOutputs)
                {
                    if (sout != excludeElement)
                    {
                        if (sout.Properties.Name.Value.ToUpper() == ElementName.ToUpper())
                        { return true; }
                    }
                }

            }
            else
            {
                // With no module, the names checked are those of the function blocks and the
                // virtual non-safety inputs; Union also drops an element that appears in both.
                foreach (var b in FunctionBlocks.OfType<Base>().Union(_VirtualNonSafetyInputs))
                {
                    if (b != excludeElement)
                    {
                        if (b.Properties.Name.Value.ToUpper() == ElementName.ToUpper())
                        { return true; }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sets default properties for a NEW element instance on a Module
        /// </summary>
        /// <param name="module"></param>
        /// <param name="descriptor"></param>
        /// <param name="initialMasterLocation"></param>
        /// <returns></returns>
        public Property.Owner CreateDefaultElementProperties(Module module, PhysicalElementDescriptor descriptor, GridPlacement initialMasterLocation)
        {
            Property.Owner newElementProperties = null;

            if (module == null) { throw new ArgumentNullException(nameof(module)); }
            if (descriptor == null) { throw new ArgumentNullException(nameof(descriptor)); }

            // The descriptor must be one of the module's own element descriptors; any other
            // descriptor is rejected before anything is created.
            if (!module.Descriptor.ElementDescriptors.Contains(descriptor))
            { throw new Exception("Descriptor not found on specified module"); }

            newElementProperties = descriptor.CreateDefaultProperties();

            newElementProperties.Module.Value = module;
            // The next free name is taken from the module with the descriptor's default prefix.
            newElementProperties.Name.Value = GetNextAvailableElementName(module, newElementProperties.Name.DefaultPrefix);

            // Only circuits that are allowed for this element and that the query marks available
            // are kept, in query order.
            List<CircuitDefinition> availableCircuits = QueryAvailableCircuitOptions(module, newElementProperties.Circuit.AllowableCircuits).Where(cc => cc.IsAvailable).Select(cc => cc.Value).ToList();

            if (availableCircuits.Count < 1)
            { throw new Exception("No circuits available for default properties"); }

            // The descriptor's default circuit is kept when it is available; otherwise the first
            // available circuit is used.
            CircuitDefinition selectedCircuit = newElementProperties.Circuit.DefaultCircuit;
            if (!availableCircuits.Contains(selectedCircuit))
            {
                selectedCircuit = availableCircuits.First();
            }


            // These flags are computed only when _masterId is 4, and they read _Modules[0] rather
            // than the module argument. isAllIOUnUsed is true when every terminal that is not full
            // has "IO" in its PinID, including when none are left. hasAnyTwoUnUsed needs exactly
            // two terminals without users. hasAnyTwoINterminal needs at least two PinIDs
            // containing "IN".
            bool isAllIOUnUsed = false;
            bool hasAnyTwoUnUsed = false;
            bool hasAnyTwoINterminal = false;

            if (_masterId == 4)
            {
                isAllIOUnUsed = _Modules[0].AvailableTerminals.Where(t => !t.TerminalFull).All(t => t.PinID.Contains("IO"));
                hasAnyTwoUnUsed = _Modules[0].AvailableTerminals.Where(t => !t.HasUsers).Count() == 2;
                hasAnyTwoINterminal = _Modules[0].AvailableTerminals.Where(t => t.PinID.Contains("IN")).Count() >= 2;
            }

            List<Terminal> selectedTerminals = new List<Terminal>();
            // One terminal is chosen per circuit pin, in pin order. A terminal already taken by an
            // earlier pin of this circuit is skipped, so no circuit gets the same terminal twice.
            foreach (var pin in selectedCircuit.CircuitPins)
            {
                ResultSet<Terminal> availableTerminalOptions = QueryAvailableTerminals(module, pin, null);

                bool terminalPicked = false;
                if (availableTerminalOptions.Count < 1)
                { throw new Exception("Out of terminals creating default circuit"); }

                if (_masterId == 4)
                {
                    // The baseline puts least-used terminals first. Each rule below rebuilds the
                    // order from availableTerminalOptions instead of refining the previous order,
                    // so the last matching rule alone decides it.
                    var orderedTerminalOptions = availableTerminalOptions.OrderBy(r => r.Value.TotalUsers).ToList();

                    // When any option already has more than one user, the most-used terminals are
                    // tried first.
                    if (availableTerminalOptions.Any(r => r.Value.TotalUsers > 1))
                    {
                        orderedTerminalOptions = availableTerminalOptions.OrderByDescending(r => r.Value.TotalUsers).ToList();
                    }


                    // When an option is already in use and every INPUT or CONVERTIBLE_ONLY
                    // terminal of the first module is an IO pin, the most-used terminals come
                    // first.
                    if (orderedTerminalOptions.Any(t => t.Value.TotalUsers >= 1))
                    {
                        if (_Modules[0].AvailableTerminals.Where(t => t.Type == TerminalType.CONVERTIBLE_ONLY ||
                                                                      t.Type == TerminalType.INPUT)
                                                          .All(t => t.PinID.Contains("IO")))
                        {
                            orderedTerminalOptions = availableTerminalOptions.OrderByDescending(r => r.Value.TotalUsers).ToList();
                        }
                    }

                    // The second OrderByDescending, not ThenBy, makes IsSharing the main key, and
                    // LINQ's stable sort keeps the TotalUsers order among ties. Example: A(2
                    // users, not sharing), B(0, sharing), C(1, sharing) sorts first to A,C,B and
                    // then to C,B,A.
                    if (pin.Shareable && isAllIOUnUsed)
                    {
                        orderedTerminalOptions = availableTerminalOptions.OrderByDescending(r => r.Value.TotalUsers)
                                                                         .OrderByDescending(r => r.Value.IsSharing)
                                                                         .ToList();
                    }

                    // The same sharing-first order applies to dual-channel circuits when exactly
                    // two terminals are without users.
                    if (pin.Shareable && hasAnyTwoUnUsed)
                    {
                        if (selectedCircuit.Type == CircuitType.DUAL_CHANNEL_4_TERMINAL || selectedCircuit.Type == CircuitType.DUAL_CHANNEL_3_TERMINAL)
                        {
                            orderedTerminalOptions = availableTerminalOptions.OrderByDescending(r => r.Value.TotalUsers)
                                                                             .OrderByDescending(r => r.Value.IsSharing)
                                                                             .ToList();
                        }
                    }

                    // For four-pin circuits, exactly three unused INPUT or CONVERTIBLE_ONLY
                    // terminals on the first module switch the order to most-used first.
                    if (selectedCircuit.CircuitPins.Count == 4) //OSSD Monitor
                    {
                        if (_Modules[0].AvailableTerminals.Where(t => (t.Type == TerminalType.CONVERTIBLE_ONLY ||
                                                                       t.Type == TerminalType.INPUT) &&
                                                                      t.TotalUsers == 0).Count() == 3)
                        {
                            orderedTerminalOptions = availableTerminalOptions.OrderByDescending(r => r.Value.TotalUsers).ToList();
                        }
                    }

                    if (pin.Shareable)
                    {
                        if (selectedCircuit.Type == CircuitType.DUAL_CHANNEL_4_TERMINAL || selectedCircuit.Type == CircuitType.DUAL_CHANNEL_3_TERMINAL ||
                            selectedCircuit.Type == CircuitType.COMPLIMENTARY_3_TERMINAL)
                        {
                            // When exactly one CONVERTIBLE_ONLY terminal is unused, the most-used
                            // terminals come first. With more than two options and at least two
                            // "IN" pins, the second and last entries are then swapped, so
                            // [T1,T2,T3,T4] becomes [T1,T4,T3,T2].
                            if (_Modules[0].Terminals.AvailableTerminals.Where(t => t.Type == TerminalType.CONVERTIBLE_ONLY && !t.HasUsers).Count() == 1)
                            {
                                orderedTerminalOptions = availableTerminalOptions.OrderByDescending(r => r.Value.TotalUsers).ToList();

                                if (orderedTerminalOptions.Count > 2 && hasAnyTwoINterminal)
                                {
                                    var secondTerminal = orderedTerminalOptions[1];
                                    var lastTerminal = orderedTerminalOptions[orderedTerminalOptions.Count - 1];

                                    orderedTerminalOptions[1] = lastTerminal;
                                    orderedTerminalOptions[orderedTerminalOptions.Count - 1] = secondTerminal;
                                }
                            }
                        }
                    }

                    // A safety mat's shareable pin with exactly three options takes the most-used
                    // terminal first.
                    if (descriptor.ElementType == ElementType.SAFETY_INPUT_SAFETY_MAT && pin.Shareable && availableTerminalOptions.Count == 3)
                    {
                        orderedTerminalOptions = availableTerminalOptions.OrderByDescending(r => r.Value.TotalUsers).ToList();
                    }

                    // For an ISD device with more than one option, this overrides every rule above
                    // and orders by PinID descending as strings, so "IN5" is tried before "IN2".
                    if (descriptor.ElementType == ElementType.SAFETY_INPUT_ISD_DEVICE && availableTerminalOptions.Count > 1)
                    {
                        orderedTerminalOptions = availableTerminalOptions.OrderByDescending(r => r.Value.PinID).ToList();
                    }

                    // The first option not already chosen for an earlier pin is taken.
                    foreach (var terminalOption in orderedTerminalOptions)
                    {
                        if (!selectedTerminals.Contains(terminalOption.Value))
                        {
                            selectedTerminals.Add(terminalOption.Value);
                            terminalPicked = true;
                            break;
                        }
                    }

                    // Reached when every option for this pin was already used by an earlier pin of
                    // the circuit.
                    if (terminalPicked == false)
                    {
                        throw new Exception("Error adding terminal to default circuit selection");
                    }
                }

                else
                {
                    // For any other _masterId, the query order is kept. The exception is when the
                    // circuit has any shareable pin, not just this one, and every option is
                    // CONVERTIBLE_ONLY; then the most-used terminals come first.
                    var selectedOptions = availableTerminalOptions.ToList();

                    bool isSharingPinValid = selectedCircuit.CircuitPins.Any(p => p.Shareable);
                    bool allConvertibleOnly = availableTerminalOptions.All(t => t.Value.Type == TerminalType.CONVERTIBLE_ONLY);

                    if(isSharingPinValid && allConvertibleOnly)
                    {
                        selectedOptions = availableTerminalOptions.OrderByDescending(r => r.Value.TotalUsers).ToList();
                    }
                  

                    foreach (var terminalOption in selectedOptions)
                    {
                        if (!selectedTerminals.Contains(terminalOption.Value))
                        {
                            selectedTerminals.Add(terminalOption.Value);
                            terminalPicked = true;
                            break;
                        }
                    }

                    if (terminalPicked == false)
                    {
                        throw new Exception("Error adding terminal to default circuit selection");
                    }
                }
            }

            // Terminals are passed in pin order. UpdateChannelIndex reads the circuit's first
            // terminal, so the circuit must be set before it runs.
            newElementProperties.Circuit.SetValue(selectedCircuit, selectedTerminals);

            if (descriptor.ElementType == ElementType.SAFETY_INPUT_ISD_DEVICE)
            {
                UpdateChannelIndex(newElementProperties);
            }

            // Each optional selector present on the new properties gets the first option its query
            // returns. An empty query leaves the selector unchanged.
            if (newElementProperties.InputSelector != null)
            {
                var firstAvailableInput = QueryAvailableStatusOutputInputs(descriptor.ElementType, false).FirstOrDefault();
                if(firstAvailableInput != null)
                {
                    newElementProperties.InputSelector.Value = firstAvailableInput;
                }
            }

            if (newElementProperties.SafetyOutputSelector != null)
            {
                var firstAvailableSafetyOutput = QueryAvailableStatusOutputSafetyOutputs(descriptor.ElementType).FirstOrDefault();
                if (firstAvailableSafetyOutput != null)
                {
                    newElementProperties.SafetyOutputSelector.Value = firstAvailableSafetyOutput;
                }
            }

            if (newElementProperties.ManualResetInputSelector != null)
            {
                var firstAvailableInput = QueryAvailableManualResetInputs().FirstOrDefault();
                if (firstAvailableInput != null)
                {
                    newElementProperties.ManualResetInputSelector.Value = firstAvailableInput;
                }
            }

            if(newElementProperties.MutingBlockSelector != null)
            {
                var firstAvailableMutingBlock = QueryAvailableMutingBlocks().FirstOrDefault();
                if(firstAvailableMutingBlock != null)
                {
                    newElementProperties.MutingBlockSelector.Value = firstAvailableMutingBlock;
                }
            }

            if (newElementProperties.BypassBlockSelector != null)
            {
                var firstAvailableBypassBlock = QueryAvailableBypassBlocks().FirstOrDefault();
                if (firstAvailableBypassBlock != null)
                {
                    newElementProperties.BypassBlockSelector.Value = firstAvailableBypassBlock;
                }
            }

            if (newElementProperties.FunctionBlockSelector != null)
            {
                var firstAvailableFunctionBlock = QueryAvailableFunctionBlocksForStatusOutput().FirstOrDefault();
                if (firstAvailableFunctionBlock != null)
                {
                    newElementProperties.FunctionBlockSelector.Value = firstAvailableFunctionBlock;
                }
            }

            if (newElementProperties.PressFunctionBlockSelector != null)
            {
                var firstAvailablePressFunctionBlock = QueryAvailablePressFunctionBlocksForStatusOutput().FirstOrDefault();
                if (firstAvailablePressFunctionBlock != null)
                {
                    newElementProperties.PressFunctionBlockSelector.Value = firstAvailablePressFunctionBlock;
                }
            }

            if (newElementProperties.PressControlColorConfig != null)
            {
                // When the press control color configuration exists, its event list is initialized
                // here.
                newElementProperties.PressControlColorConfig.InitializeEventList();
            }
            
            // An explicit initialMasterLocation wins; without one, the next free functional input
            // location is used.
            if (newElementProperties.MasterLocation != null)
            {
                if (initialMasterLocation != null)
                {
                    newElementProperties.MasterLocation.Value = initialMasterLocation;
                }
                else
                {
                    newElementProperties.MasterLocation.Value = GetNextAvailableFunctionalInputLocation();
                }
            }

            return newElementProperties;
        }

        /// <summary>
        /// Sets the ISD channel index from the PinID of the circuit's first terminal. On an
        /// SC10_2ROE module, "IN5" gives 1 and any other pin gives 2. Other modules look the pin up
        /// in DictTerminalIndex and throw when it is missing.
        /// </summary>
        private void UpdateChannelIndex(Property.Owner properties)
        {
            Terminal terminal = properties.Circuit.TerminalsValue[0];
            Module module = properties.Module.Value;
            int index = 1;

            if (module.ModuleType == ModuleType.SC10_2ROE)
            {
                index = terminal.PinID == "IN5" ? 1 : 2;
            }
            else if (!DictTerminalIndex.TryGetValue(terminal.PinID, out index))
            {
                throw new Exception("wrong terminal value");
            }

            // The index is written only when it differs from the current value.
            if (properties.ISDChannel.Index != index)
            {
                properties.ISDChannel.Index = index;
            }
        }

        /// <summary>
        /// Unlike the element builder, a null descriptor returns null instead of throwing. The name
        /// comes from the project-wide block-name generator, not from a module.
        /// </summary>
        public Property.Owner CreateDefaultVirtualInputProperties(VirtualNonSafetyInputDescriptor descriptor, GridPlacement initialMasterLocation)
        {
            Property.Owner newElementProperties = null;

            if (descriptor == null)
            { return null; }

            newElementProperties = descriptor.CreateDefaultProperties();

            newElementProperties.Name.Value = GetNextAvailableBlockName(newElementProperties.Name.DefaultPrefix);

            if (newElementProperties.MasterLocation != null)
            {
                if (initialMasterLocation != null)
                {
                    newElementProperties.MasterLocation.Value = initialMasterLocation;
                }
                else
                {
                    newElementProperties.MasterLocation.Value = GetNextAvailableFunctionalInputLocation();
                }
            }

            if(newElementProperties.VirtualInputBitIndex != null)
            {
                // First() throws when no virtual input bit index is left, so creating a virtual
                // input fails once every index is taken.
                newElementProperties.VirtualInputBitIndex.Value = CALVAVO.Model.Property.Selections.VirtualInputBitIndex.AvailableValues(this).First(); 
            }

            if (newElementProperties.VirtualResetBitIndex != null)
            {
                // The reset bit index is chosen separately from the input bit index, under the
                // same rule: creation throws when none are available.
                newElementProperties.VirtualResetBitIndex.Value = CALVAVO.Model.Property.Selections.VirtualResetBitIndex.AvailableValues(this).First();
            }

            return newElementProperties;
        }

        /// <summary>
        /// Builds block properties the same way as virtual inputs, with the same null return and
        /// placement rule, but with no bit indexes.
        /// </summary>
        public Property.Owner CreateDefaultBlockProperties(BlockElementDescriptor descriptor, GridPlacement initialMasterLocation)
        {
            Property.Owner newElementProperties = null;

            if (descriptor == null)
            { return null; }

            newElementProperties = descriptor.CreateDefaultProperties();

            newElementProperties.Name.Value = GetNextAvailableBlockName(newElementProperties.Name.DefaultPrefix);

            if (newElementProperties.MasterLocation != null)
            {
                if (initialMasterLocation != null)
                {
                    newElementProperties.MasterLocation.Value = initialMasterLocation;
                }
                else
                {
                    newElementProperties.MasterLocation.Value = GetNextAvailableFunctionalInputLocation();
                }
            }

            return newElementProperties;
        }
    }
}
