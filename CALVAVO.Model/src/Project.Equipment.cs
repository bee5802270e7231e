/*
 * Adds, moves and deletes equipment modules and the physical elements on them, and keeps the
 * project-wide lists (_Inputs, _StatusOutputs, _FunctionalElements, _FunctionalPages) in step with
 * each module's contents. Every method that changes the project wraps its work in one
 * ChangeManager change handle. An add checks its input, creates the element through the target
 * module, registers it in the project lists, reset manager, tracking groups and functional pages,
 * and then refreshes safety output states and terminal-use events. A delete first removes status
 * outputs that point at the target, then the target itself. When _masterId is 4 and the base
 * module does not disable test pulse, terminal assignments of inputs are rebalanced after adds and
 * deletes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Model.SafetyInput;
using CALVAVO.Model.StatusOutputs;
using CALVAVO.Model.InputTracking;
using CALVAVO.Model.Resets;
using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Terminals;
using Input = CALVAVO.Model.Element.Input;
using Owner = CALVAVO.Model.Property.Owner;
using Block = CALVAVO.Model.Element.Block;

namespace CALVAVO.Model
{
    public partial class Project : INotifyPropertyChanged
    {
        /// <summary>
        /// Throws on a null descriptor or null initial properties, on a missing Module or Name
        /// property, on a null module, or on a name already used in that module. All of these
        /// checks run before any change is made. The module creates the element, and this method
        /// then registers it across the project and returns it.
        /// </summary>
        public IPhysicalElement AddNewEquipmentElement(PhysicalElementDescriptor descriptor, Owner initialProperties, bool fromSelector=false)
        {
            if (descriptor == null)
            {
                throw new ArgumentNullException("descriptor");
            }

            if (initialProperties == null)
            {
                throw new ArgumentNullException("initialProperties");
            }

            if (initialProperties.Module == null)
            {
                throw new Exception("New element does not have a parent module property");
            }

            if (initialProperties.Module.Value == null)
            {
                throw new Exception("New element parent module is null");
            }

            if (initialProperties.Name == null)
            {
                throw new Exception("New element does not have a name property");
            }

            if (IsElementNameUsed(initialProperties.Module.Value, initialProperties.Name.Value, null))
            {
                throw new Exception("Attempt to add a duplicate named element within a module");
            }

            // For ISD devices, UpdateChannelIndex must run first, because the next call reads
            // ISDChannel.Index, which the first call sets. Both calls run before the change handle
            // opens.
            if (descriptor.ElementType == ElementType.SAFETY_INPUT_ISD_DEVICE)
            {
                UpdateChannelIndex(initialProperties);
                UpdateIsdDeviceNames(initialProperties.Name.Value, initialProperties.ISDChannel.Index);

            }



            // Groups every change below into one change handle. The using block disposes it on the
            // normal return and also when any exception below is thrown.
            using (ChangeManager.CreateChangeHandle())
            {
                Module targetModule = initialProperties.Module.Value;

                // Before a status output is added, the module is searched for a two-pin
                // solid-state safety output that uses the type of the new output's first terminal.
                // When one is found, it is split before the module adds the new element, so status
                // output properties need at least one terminal in TerminalsValue.
                if (descriptor.CategoryType == CategoryType.STATUS_OUTPUT)
                {
                    SolidStateSafetyOutput splitTarget = LookupSplittableSafetyOutput(targetModule, initialProperties.Circuit.TerminalsValue[0].Type);
                    if (splitTarget != null)
                    {
                        SplitSafetyOutput(splitTarget);
                    }
                }


                // The module owns the element's creation. A null result is treated as failure and
                // stops the add with an exception.
                IPhysicalElement newElement = targetModule.AddNewElement(descriptor, initialProperties);

                if (newElement == null)
                {
                    throw new Exception("Module.AddNewElement return null");
                }

                // Only inputs enter _Inputs, and that list is what IsEditNeeded, EditInputs and
                // RearrangeCurrentInputs walk.
                if (newElement is Input)
                {
                    _Inputs.Add((Input)newElement);
                }
                // Rebalancing on add needs four things: _masterId is 4, the element came from the
                // selector, and the base module at _Modules[0] has test pulse enabled. It also
                // needs exactly three inputs of the IsInputType kinds, counting the new one, which
                // was just added to _Inputs.
                if (_masterId == 4 && fromSelector && !_Modules[0].Properties.DisableTestPulse.Value)
                {
                    if (_Inputs.Where(input => IsInputType(input.Type)).Count() == 3)
                    {
                        if (IsEditNeeded(newElement))
                        {
                            EditInputs();
                        }
                    }
                }

                // These locals hold the project flags and the new device's channel flags as they
                // were before the project takes the device's settings. The block after the
                // functional page step compares them to decide whether UpdateIsds runs.
                bool configISDs = false;
                bool oldAutoConfig = false;
                bool oldChannelAuto = false;
                bool oldPwrup = false;
                bool oldChannelPwrup = false;
                SafetyInput.ISDDevice device = null;
                if (fromSelector && newElement is ISDDevice)
                {

                    device = newElement as ISDDevice;

                    if (device != null)
                    {
                        // configISDs is set only when ISDInputCount reports more than one ISD
                        // input.
                        configISDs = ISDInputCount() > 1;

                        oldAutoConfig = _AutoConfig;
                        oldChannelAuto = device.Properties.ISDChannel.Autoconfig;
                        oldPwrup = _PowerupAck;
                        oldChannelPwrup = device.Properties.ISDChannel.PowerupAckRequired;

                        // The project-wide auto-config, reversed-order and power-up-ack flags take
                        // on the values of the new device's channel.
                        _AutoConfig = device.Properties.ISDChannel.Autoconfig;
                        _ReversedOrder = device.Properties.ISDChannel.ReversedOrder;
                        _PowerupAck = device.Properties.ISDChannel.PowerupAckRequired;
                    }
                    // Only a channel with a Count above zero is passed to UpdateIsdInputs2.
                    if (device.Properties.ISDChannel.Count > 0)
                        UpdateIsdInputs2(device.Properties.ISDChannel);
                }

                // Every status output joins _StatusOutputs. The three track-input-group types are
                // also registered with the tracking group manager, keyed by the input chosen in
                // their InputSelector.
                if (newElement is StatusOutput)
                {
                    StatusOutput statusOutput = (StatusOutput)newElement;
                    _StatusOutputs.Add(statusOutput);
                    if (statusOutput.Type == ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP1
                        || statusOutput.Type == ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2
                        || statusOutput.Type == ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP3)
                    {
                        _InputTrackingGroupManager.AddEntry(statusOutput, statusOutput.Properties.InputSelector.Value);
                    }
                }

                // ResetOptions are applied through the reset manager. DeleteEquipmentElement
                // clears the options and applies the empty set in the same way.
                if (newElement is IManualReset)
                {
                    _ResetManager.ApplyResets(newElement as IManualReset, newElement.Properties.ResetOptions.Value);
                }

                // An element with a MasterLocation sits on a functional diagram page. It joins
                // _FunctionalElements, and its page is added to _FunctionalPages if the page is
                // not already listed. It is then entered on that page at its location, and its
                // node connections are initialized.
                if (newElement.Properties.MasterLocation != null)
                {
                    _FunctionalElements.Add(newElement.AsElementBase);

                    if (!_FunctionalPages.Contains(newElement.Properties.MasterLocation.Value.Page))
                    {
                        // Adding a new page when _FunctionalPages already holds
                        // MAXIMUM_FUNCTIONAL_DIAGRAM_PAGES throws. Reusing a page that is already
                        // listed never reaches this check.
                        if (_FunctionalPages.Count >= Constants.MAXIMUM_FUNCTIONAL_DIAGRAM_PAGES)
                        {
                            throw (new Exception("Maximum number of functional pages was exceeded"));
                        }

                        _FunctionalPages.Add(newElement.Properties.MasterLocation.Value.Page);
                    }

                    newElement.Properties.MasterLocation.Value.Page.AddElementEntry(newElement.AsElementBase, newElement.Properties.MasterLocation.Value);

                    InitializeFunctionalNodeConnections(newElement.Properties);
                }

                // The single & gives the same result as && here. UpdateIsds runs only when there
                // was more than one ISD input and either flag pair differs. For example, the
                // project auto-config was false and the new device's channel auto-config is true.
                if (fromSelector & configISDs)
                {
                    if (oldAutoConfig != oldChannelAuto || oldPwrup != oldChannelPwrup)
                    {
                        UpdateIsds(oldAutoConfig, oldChannelAuto, device, oldPwrup, oldChannelPwrup);
                    }
                }


                // Safety output enabled states and the terminals-used event are refreshed only
                // after all list and page changes. That way both see the module's final terminal
                // use.
                UpdateSafetyOutputEnabledStates(targetModule);

                //terminal used output are send here
                FireEventModuleTerminalsUsed(targetModule);

                newElement.AsElementBase.FireEventUpdated();

                return newElement;
            }
        }
        /// <summary>
        /// Returns true only when two things hold. The new element's circuit has at least one
        /// shareable pin, and some input of an IsInputType kind already has a sharing terminal with
        /// exactly two users. For example, an emergency stop sharing one terminal with two users
        /// plus a new element with a shareable pin gives true. With no shareable pin the inputs are
        /// not scanned at all.
        /// </summary>
        private bool IsEditNeeded(IPhysicalElement newElement)
        {
            bool newElementContainsShareable = false;
            foreach (CircuitPin p in newElement.Properties.Circuit.CircuitValue.CircuitPins)
            {
                if (p.Shareable)
                {
                    newElementContainsShareable = true;
                    break;
                }
            }
            if (newElementContainsShareable)
            {
                foreach (Input i in _Inputs)
                {
                    if (IsInputType(i.Type))
                    {
                        foreach (Terminal t in i.Properties.Circuit.TerminalsValue)
                        {
                            if (t.IsSharing && t.TotalUsers == 2)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks for one half-used input and one full-used input. An input is classified by the
        /// first of its terminals that is sharing and has one user (half used) or two users (full
        /// used). A later input can replace an earlier pick until both have been found, and nothing
        /// changes unless both exist.
        /// </summary>
        private void EditInputs()
        {
            Input halfUsedInputs = null;
            Input fullUsedInputs = null;

            foreach (Input i in _Inputs)
            {
                if (IsInputType(i.Type))
                {
                    foreach (Terminal t in i.Properties.Circuit.TerminalsValue)
                    {
                        if (t.IsSharing && t.TotalUsers == 1)
                        {
                            halfUsedInputs = i;
                            break;
                        }
                        else if (t.IsSharing && t.TotalUsers == 2)
                        {
                            fullUsedInputs = i;
                            break;
                        }
                    }
                    if (halfUsedInputs != null && fullUsedInputs != null)
                    {
                        break;
                    }
                }
            }

            if (halfUsedInputs != null && fullUsedInputs != null)
            {

                // The half-used input is changed through a copy of its properties, applied with
                // UpdateElementProperties, so the live properties are replaced in one step.
                Owner newProperties = halfUsedInputs.Properties.CreateCopy();
                // Each sharing terminal at position i is swapped for the full-used input's
                // terminal at the same position, but only if that terminal exists, is sharing and
                // is not full. For example, half-used [A sharing, B] and full-used [C sharing not
                // full, D] become [C, B].
                for (int i = 0; i < newProperties.Circuit.TerminalsValue.Count; i++)
                {
                    if (newProperties.Circuit.TerminalsValue[i].IsSharing)
                    {
                        if (i < fullUsedInputs.Properties.Circuit.TerminalsValue.Count && fullUsedInputs.Properties.Circuit.TerminalsValue[i].IsSharing && !fullUsedInputs.Properties.Circuit.TerminalsValue[i].TerminalFull)
                        {
                            newProperties.Circuit.TerminalsValue[i] = fullUsedInputs.Properties.Circuit.TerminalsValue[i];
                        }
                    }
                }
                UpdateElementProperties(halfUsedInputs, newProperties);
            }
        }

        /// <summary>
        /// Only a module found at index 1 or above can move; the base module at 0, or a module not
        /// in the list (IndexOf gives -1), is rejected. A target slot of 0 or below is also
        /// rejected. After the move, every module's SlotNumber is reset to its list index. For
        /// example, [base, M1, M2] with M2 moved to 1 gives [base, M2, M1] with slots 0, 1, 2.
        /// </summary>
        public void MoveEquipmentModule(Module targetModule, int targetSlot)
        {
            if (_Modules.IndexOf(targetModule) <= 0)
            {
                throw new ArgumentException("module");
            }

            if (targetSlot <= 0)
            {
                throw new ArgumentException("newIndex");
            }


            using (ChangeManager.CreateChangeHandle())
            {
                int previousIndex = _Modules.IndexOf(targetModule);
                _Modules.Move(previousIndex, targetSlot);

                foreach (Module module in _Modules)
                {
                    module.SlotNumber = _Modules.IndexOf(module);
                }
            }
        }

        /// <summary>
        /// Returns false and changes nothing when the EtherCAT state already matches, or when the
        /// project has any inputs or function blocks. Adding uses the ModuleEthercat family
        /// descriptor with its default properties. Removing deletes whatever module is at index 1
        /// and returns that delete's result.
        /// </summary>
        public bool UpdateEtherCat(bool toBeEtherCat)
        {
            if (_IsEthercatAdded == toBeEtherCat)
            {
                return false;
            }

            if (_Inputs.Count > 0 || _FunctionBlocks.Count > 0)
            {
                return false;
            }

            if (toBeEtherCat && !_IsEthercatAdded)
            {
                AddNewEquipmentModule(ModuleEthercat.FamilyDescriptor, ModuleEthercat.FamilyDescriptor.CreateDefaultProperties());
                return true;
            }
            else if (!toBeEtherCat && _IsEthercatAdded)
            {
                return DeleteEquipmentModule(_Modules[1]);
            }
            return false;
        }

        /// <summary>
        /// The module at index 0 can never be deleted.
        /// </summary>
        public bool DeleteEquipmentModule(Module targetModule)
        {
            if (targetModule == null)
            {
                throw new ArgumentNullException("targetModule");
            }

            if (_Modules[0] == targetModule)
            {
                throw new Exception("Deleting the base module is not allowed");
            }

            using (ChangeManager.CreateChangeHandle())
            {
                // Inputs and safety outputs are deleted last-first through the project-level
                // delete methods, so the project lists and dependent outputs are cleaned up as
                // well. Each loop runs until the module's list is empty, so each delete must
                // shrink that list.
                while (targetModule.Inputs.Count > 0)
                {
                    DeleteEquipmentElement(targetModule.Inputs[targetModule.Inputs.Count - 1]);
                }
                while (targetModule.SafetyOutputs.Count > 0)
                {
                    DeleteSafetyOutput(targetModule.SafetyOutputs[targetModule.SafetyOutputs.Count - 1]);
                }

                // The position is read before Remove, because IndexOf no longer finds the module
                // after it is removed.
                int index = _Modules.IndexOf(targetModule);

                _Modules.Remove(targetModule);
                // Removing an I/O module clears the EtherCAT flag and applies a copy of the
                // project properties with EthercatEnabled set to false. For any other module, the
                // modules after the removed one move down one slot. For example, slots 0, 1, 2, 3
                // with slot 1 deleted become 0, 1, 2.
                if (targetModule.Descriptor is IOModuleDescriptor)
                {
                    IsEthercatAdded = false;
                    Owner newProjectProperties = ProjectProperties.CreateCopy();
                    newProjectProperties.EthercatEnabled.Value = false;
                    UpdateProjectProperties(newProjectProperties);
                }
                else
                {

                    for (int j = index; j < _Modules.Count; j++)
                    {
                        _Modules[j].SlotNumber = _Modules[j].SlotNumber - 1;
                    }
                }

                IsFull = false;
            }

            return true;
        }



        /// <summary>
        /// Inputs and virtual non-safety inputs must be in their project lists, or the method
        /// throws before changing anything; other element types are not checked. Functional
        /// connections and page references are removed first, then dependent status outputs, then
        /// the element itself. Returns true when no exception occurs.
        /// </summary>
        public bool DeleteEquipmentElement(Element.Base targetElement)
        {
            List<VirtualStatusOutput> virtualStatusOutputsToDelete = new List<VirtualStatusOutput>();
            List<StatusOutput> statusOutputsToDelete = new List<StatusOutput>();

            if (targetElement == null)
            {
                throw new ArgumentNullException("targetElement");
            }

            if (targetElement is Input)
            {
                if (!_Inputs.Contains((Input)targetElement))
                {
                    throw new Exception("specified delete element was not found");

                }
            }
            else if (targetElement is Element.VirtualNonSafetyInput)
            {

                if (!_VirtualNonSafetyInputs.Contains((Element.VirtualNonSafetyInput)targetElement))
                {
                    throw new Exception("specified delete element was not found");

                }
            }
            using (ChangeManager.CreateChangeHandle())
            {

                DisconnectFunctionalElement(targetElement);

                RemoveAllFunctionalPageReferences(targetElement);

                // Dependents are collected first and deleted after the loops, so
                // _VirtualStatusOutputs and _StatusOutputs are not changed while being enumerated.
                // The Contains checks keep an output from being listed twice when both of its
                // selectors point at the target.
                foreach (VirtualStatusOutput virtualStatusOutput in _VirtualStatusOutputs)
                {
                    if ((virtualStatusOutput.Properties.InputSelector != null && virtualStatusOutput.Properties.InputSelector.Value == targetElement) && !virtualStatusOutputsToDelete.Contains(virtualStatusOutput))
                    {
                        virtualStatusOutputsToDelete.Add(virtualStatusOutput);
                    }

                    if ((virtualStatusOutput.Properties.ManualResetInputSelector != null && virtualStatusOutput.Properties.ManualResetInputSelector.Value == targetElement) && !virtualStatusOutputsToDelete.Contains(virtualStatusOutput))
                    {
                        virtualStatusOutputsToDelete.Add(virtualStatusOutput);
                    }
                }

                foreach (VirtualStatusOutput virtualStatusOutput in virtualStatusOutputsToDelete)
                {
                    DeleteVirtualStatusOutput(virtualStatusOutput);
                }

                foreach (StatusOutput statusOutput in _StatusOutputs)
                {
                    if ((statusOutput.Properties.InputSelector != null && statusOutput.Properties.InputSelector.Value == targetElement) && !statusOutputsToDelete.Contains(statusOutput))
                    {
                        statusOutputsToDelete.Add(statusOutput);
                    }

                    if ((statusOutput.Properties.ManualResetInputSelector != null && statusOutput.Properties.ManualResetInputSelector.Value == targetElement) && !statusOutputsToDelete.Contains(statusOutput))
                    {
                        statusOutputsToDelete.Add(statusOutput);
                    }
                }

                // Each dependent status output leaves the tracking manager (for the three group
                // types), then its parent module, then _StatusOutputs.
                foreach (StatusOutput statusOutput in statusOutputsToDelete)
                {
                    if (statusOutput is TrackInputGroup1 || statusOutput is TrackInputGroup2 || statusOutput is TrackInputGroup3)
                    {
                        _InputTrackingGroupManager.RemoveEntry(statusOutput);
                    }

                    statusOutput.ParentModule.RemoveExistingElement(statusOutput);
                    _StatusOutputs.Remove(statusOutput);
                }

                if (targetElement is TrackInputGroup1 || targetElement is TrackInputGroup2 || targetElement is TrackInputGroup3)
                {
                    _InputTrackingGroupManager.RemoveEntry(targetElement);
                }

                // Clearing the target's ResetOptions and applying the empty set through the reset
                // manager removes the reset links that ApplyResets set up on add.
                if (targetElement is IManualReset)
                {
                    targetElement.Properties.ResetOptions.Value.Clear();
                    _ResetManager.ApplyResets(targetElement as IManualReset, targetElement.Properties.ResetOptions.Value);
                }

                if (targetElement is IPhysicalElement)
                {
                    IPhysicalElement physicalElement = (IPhysicalElement)targetElement;

                    physicalElement.ParentModule.RemoveExistingElement(physicalElement);
                }

                if (targetElement is Input)
                {
                    _Inputs.Remove((Input)targetElement);
                }

                if (targetElement is Element.VirtualNonSafetyInput)
                {
                    _VirtualNonSafetyInputs.Remove((Element.VirtualNonSafetyInput)targetElement);
                }

                // An ISD device's channel is deleted by its index, but only when the device has an
                // ISDChannel.
                if (targetElement is ISDDevice)
                {
                    if (((ISDDevice)targetElement).Properties.ISDChannel != null)
                    {
                        DeleteIsdChannel(((ISDDevice)targetElement).Properties.ISDChannel.Index);
                    }
                }
                if (targetElement is StatusOutput)
                {
                    _StatusOutputs.Remove(targetElement as StatusOutput);
                }
                
                // Only elements with input or output nodes are removed from _FunctionalElements.
                if (targetElement.Properties.InputNodes.Count > 0 || targetElement.Properties.OutputNodes.Count > 0)
                {
                    _FunctionalElements.Remove(targetElement);
                }

                // The parent module's safety output states are refreshed after removal.
                // Rebalancing then runs under the same conditions that RearrangPhysicalInputs
                // checks.
                if (targetElement is IPhysicalElement)
                {
                    UpdateSafetyOutputEnabledStates((targetElement as IPhysicalElement).ParentModule);
                }
                
                if (targetElement is IPhysicalElement && _masterId == 4 && !_Modules[0].Properties.DisableTestPulse.Value)
                {
                    RearrangeCurrentInputs();
                }
                return true;
            }
        }

        /// <summary>
        /// Works in two passes over _Inputs. First, each IsInputType input has its movable
        /// convertible-only terminals counted. For a safety mat only positions 1 and 3 count, so it
        /// needs at least four terminals; for other inputs every non-sharing one counts. If the
        /// count is above zero and no more than the base module's free INPUT terminals, those
        /// terminals are replaced in order by the free ones. For example, two movable terminals and
        /// three free inputs use the first two.
        /// </summary>
        private void RearrangeCurrentInputs()
        {
            foreach (Input input in _Inputs)
            {
                if (IsInputType(input.Type))
                {
                    int freeConvertible = 0;
                    if (input.Type == ElementType.SAFETY_INPUT_SAFETY_MAT)
                    {
                        if (input.Properties.Circuit.TerminalsValue[1].Type == TerminalType.CONVERTIBLE_ONLY)
                        {
                            freeConvertible += 1;
                        }
                        if (input.Properties.Circuit.TerminalsValue[3].Type == TerminalType.CONVERTIBLE_ONLY)
                        {
                            freeConvertible += 1;
                        }
                    }
                    else
                    {
                        freeConvertible = input.Properties.Circuit.TerminalsValue.Where(t => t.Type == TerminalType.CONVERTIBLE_ONLY && !t.IsSharing).Count();
                    }

                    // The free count is taken again for each input, so it reflects terminals
                    // already taken by inputs updated earlier in the loop.
                    int freeTerminals = _Modules[0].AvailableTerminals.Where(t => t.Type == TerminalType.INPUT && !t.TerminalFull).Count();
                    if (freeConvertible > 0 && freeConvertible <= freeTerminals)
                    {
                        // there must be one Input type IO terminal for the conevrtible only need
                        Owner newProperties = input.Properties.CreateCopy();
                        List<Terminal> freeInputTerminals = _Modules[0].AvailableTerminals.Where(t => t.Type == TerminalType.INPUT && !t.TerminalFull).ToList();
                        int index = 0;
                        // The terminals counted above are replaced in order: for a safety mat the
                        // convertible-only ones at positions 1 and 3, otherwise every non-sharing one.
                        for (int i = 0; i < input.Properties.Circuit.TerminalsValue.Count; i++)
                        {
                            if (input.Properties.Circuit.TerminalsValue[i].Type == TerminalType.CONVERTIBLE_ONLY && (input.Type == ElementType.SAFETY_INPUT_SAFETY_MAT ? (i == 1 || i == 3) : !input.Properties.Circuit.TerminalsValue[i].IsSharing))
                            {
                                newProperties.Circuit.TerminalsValue[i] = freeInputTerminals[index++];
                            }
                        }
                        UpdateElementProperties(input, newProperties);
                    }
                }
            }

            // Second pass: gathers inputs whose circuits have any terminal used by two users.
            List<Input> userTwoInputsList = new List<Input>();
            foreach (Input input in _Inputs)
            {
                if (input.Properties.Circuit != null)
                {
                    if (input.Properties.Circuit.TerminalsValue.Any(t => t.TotalUsers == 2))
                    {
                        userTwoInputsList.Add(input);
                    }
                }
            }

            // Picks the gathered input with the most sharing two-user terminals, scanning from the
            // end of the list. The strict > keeps the entry found first, so ties go to the later
            // entry. No change is made unless a candidate with a count above zero is found.
            int largestShareCount = 0;
            int largestShareCountIndex = -1;
            for (int i = userTwoInputsList.Count - 1; i > 0; i--)
            {
                if (userTwoInputsList[i].Properties.Circuit.TerminalsValue.Where(t => t.IsSharing && t.TotalUsers == 2).Count() > largestShareCount)
                {
                    largestShareCount = userTwoInputsList[i].Properties.Circuit.TerminalsValue.Where(t => t.IsSharing && t.TotalUsers == 2).Count();
                    largestShareCountIndex = i;
                }
            }
            if (largestShareCount > 0 && largestShareCountIndex > 0)
            {
                // The input is rewritten only if the base module has at least as many unused
                // convertible-only terminals as its shared count. Each sharing two-user terminal
                // is then swapped in order. For example, two shared terminals and three free ones
                // use free terminals 0 and 1.
                List<Terminal> freeConvertibleTerminals = _Modules[0].AvailableTerminals.Where(t => t.Type == TerminalType.CONVERTIBLE_ONLY && !t.HasUsers).ToList();
                if (freeConvertibleTerminals.Count >= largestShareCount)
                {
                    Owner newProperties = userTwoInputsList[largestShareCountIndex].Properties.CreateCopy();
                    int j = 0;
                    for (int i = 0; i < newProperties.Circuit.TerminalsValue.Count; i++)
                    {
                        if (j > freeConvertibleTerminals.Count)
                        {
                            throw new Exception("Project has no more free I/Os");
                        }
                        if (newProperties.Circuit.TerminalsValue[i].IsSharing && newProperties.Circuit.TerminalsValue[i].TotalUsers == 2)
                        {
                            newProperties.Circuit.TerminalsValue[i] = freeConvertibleTerminals[j++];
                        }
                    }
                    UpdateElementProperties(userTwoInputsList[largestShareCountIndex], newProperties);
                }
            }
        }

        /// <summary>
        /// Decides which element types take part in test-pulse rebalancing: the listed safety and
        /// non-safety input types return true, and every other type returns false.
        /// </summary>
        private static bool IsInputType(ElementType type)
        {
            switch (type)
            {
                case ElementType.SAFETY_INPUT_ADJUSTABLE_VALVE_MONITOR: { return true; }
                case ElementType.SAFETY_INPUT_BYPASS_SWITCH: { return true; }
                case ElementType.SAFETY_INPUT_EMERGENCY_STOP: { return true; }
                case ElementType.SAFETY_INPUT_ENABLING_DEVICE: { return true; }
                case ElementType.SAFETY_INPUT_EXTERNAL_DEVICE_MONITORING: { return true; }
                case ElementType.SAFETY_INPUT_GATE_SWITCH: { return true; }
                case ElementType.SAFETY_INPUT_MUTING_SENSOR_PAIR: { return true; }
                case ElementType.SAFETY_INPUT_OPTICAL_SENSOR: { return true; }
                case ElementType.SAFETY_INPUT_PROTECTIVE_STOP: { return true; }
                case ElementType.SAFETY_INPUT_ROPE_PULL: { return true; }
                case ElementType.SAFETY_INPUT_SAFETY_MAT: { return true; }
                case ElementType.SAFETY_INPUT_TWO_HAND_CONTROL: { return true; }
                case ElementType.SAFETY_INPUT_BUS_MONITOR: { return true; }
                case ElementType.SAFETY_INPUT_PRESS_CONTROL_MUTE_SENSOR: { return true; }
                case ElementType.SAFETY_INPUT_PRESS_CONTROL_SQS: { return true; }
                case ElementType.NON_SAFETY_INPUT_CANCEL_OFF_DELAY: { return true; }
                case ElementType.NON_SAFETY_INPUT_MANUAL_RESET: { return true; }
                case ElementType.NON_SAFETY_INPUT_MUTE_ENABLE: { return true; }
                case ElementType.NON_SAFETY_INPUT_ON_OFF: { return true; }


            }
            return false;
        }
        
        /// <summary>
        /// Public entry to RearrangeCurrentInputs. It does nothing unless _masterId is 4 and the
        /// base module has test pulse enabled.
        /// </summary>
        public void RearrangPhysicalInputs()
        {
            if (_masterId != 4)
            {
                return;
            }
            if (_Modules[0].Properties.DisableTestPulse.Value)
            {
                return;
            }
            RearrangeCurrentInputs();
        }

        /// <summary>
        /// Returns the first solid-state safety output on the module, in SafetyOutputs order, that
        /// has exactly two circuit pins where either pin matches the terminal type. Returns null
        /// when none matches.
        /// </summary>
        private SolidStateSafetyOutput LookupSplittableSafetyOutput(Module module, TerminalType terminalType)
        {
            if (module == null)
            {
                throw new ArgumentNullException("null");
            }

            foreach (SolidStateSafetyOutput safetyOutput in module.SafetyOutputs.OfType<SolidStateSafetyOutput>())
            {
                if (safetyOutput.Properties.Circuit.CircuitValue.CircuitPins.Count == 2)
                {
                    if (safetyOutput.Properties.Circuit.CircuitValue.CircuitPins[0].Type == terminalType || safetyOutput.Properties.Circuit.CircuitValue.CircuitPins[1].Type == terminalType)
                    {
                        return safetyOutput;
                    }
                }
            }

            // no splittable safety output was found
            return null;
        }


        /// <summary>
        /// Splitting is offered only for a solid-state output with exactly two terminals, and then
        /// only when it is bound to all its terminals or all of its terminals are available. Throws
        /// on null.
        /// </summary>
        public bool IsSafetyOutputSplitable(SafetyOutput safetyOutput)
        {
            if (safetyOutput == null)
            {
                throw new ArgumentNullException("safetyOutput");
            }

            if (!(safetyOutput is SolidStateSafetyOutput))
            {
                return false;
            }

            SolidStateSafetyOutput source = safetyOutput as SolidStateSafetyOutput;

            if (source.Properties.Circuit.TerminalsValue.Count != 2)
            {
                return false;
            }

            if (this.IsElementBoundToAllTerminals(source))
            {
                return true;
            }

            if (this.AreAllSafetyOutputTerminalsAvailable(source))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The counterpart of the split check. The output must be solid-state, with exactly one
        /// terminal, and pass one of the same two binding checks. The parent module must also have
        /// a terminal of that type available and one of its partner type from LookupOtherTerminal.
        /// </summary>
        public bool IsSafetyOutputJoinable(SafetyOutput safetyOutput)
        {
            if (safetyOutput == null)
            {
                throw new ArgumentNullException("safetyOutput");
            }

            if (!(safetyOutput is SolidStateSafetyOutput))
            {
                return false;
            }

            SolidStateSafetyOutput source = safetyOutput as SolidStateSafetyOutput;

            if (source.Properties.Circuit.TerminalsValue.Count != 1)
            {
                return false;
            }

            if (!this.IsElementBoundToAllTerminals(source) && !this.AreAllSafetyOutputTerminalsAvailable(source))
            {
                return false;
            }

            TerminalType halfUsedTerminalType = source.Properties.Circuit.TerminalsValue[0].Type;
            if (!source.ParentModule.Terminals.IsTerminalAvailable(halfUsedTerminalType))
            {
                return false;
            }

            TerminalType otherType = SolidStateSafetyOutput.LookupOtherTerminal(halfUsedTerminalType);
            if (!source.ParentModule.Terminals.IsTerminalAvailable(otherType))
            {
                return false;
            }

            return true;
        }
    }
}
