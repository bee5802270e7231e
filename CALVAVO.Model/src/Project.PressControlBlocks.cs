/*
 * Applies property edits from a revised copy of a block's settings to the live settings, and adds
 * the child function blocks that a press control block needs on the functional pages.
 * HandleGenericPropertyChanges compares each property type, copies the changed values and counts
 * them. Some changes also remove connections, status outputs, links or page references that the
 * new setting no longer allows. For the child blocks, AddModeFunctionBlock or
 * AddPressControlInputsFunctionBlock finds a free grid spot, creates the block and marks the
 * parent as Connecting. ConnectModeFunctionBlock later wires a Connecting mode block into its
 * parent's mode input and marks it Connected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using CALVAVO.Common.Collections;
using CALVAVO.Language;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Property;
using CALVAVO.Model.Resets;
using CALVAVO.Model.SafetyInput;

namespace CALVAVO.Model
{
    public partial class Project : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns how many property changes were applied from revisedProperties onto
        /// actualProperties. Each property type is tested with IsPropertyChanging before anything
        /// is copied. Most branches just copy the value, but some reshape the project first: ISD
        /// channel, safety output delay, power up mode, output control, reset options, link to
        /// safety output and single signal initiation. Those branches read the old value from
        /// actualProperties before overwriting it, so the steps inside a branch must stay in that
        /// order. The count covers this method alone. Some property types are tested more than
        /// once, so one edit can add more than one.
        /// </summary>
        private int HandleGenericPropertyChanges(Owner actualProperties, Owner revisedProperties)
        {
            // Collected during the safety output delay change and deleted afterwards, so the
            // output lists are not changed while they are being enumerated.
            List<VirtualStatusOutput> virtualStatusOutputsToDelete = new List<VirtualStatusOutput>();
            List<StatusOutput> statusOutputsToDelete = new List<StatusOutput>();
            // Goes up by one for every branch that writes to actualProperties. A zero result means
            // nothing was copied.
            int propertiesCount = 0;

            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.TIME_LIMIT_BYPASS))
            {
                actualProperties.BypassTimeLimit.Value = revisedProperties.BypassTimeLimit.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.TIME_LIMIT_DEBOUNCE_CLOSED_OPEN))
            {
                actualProperties.DebounceTimeClosedOpen.Value = revisedProperties.DebounceTimeClosedOpen.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.TIME_LIMIT_DEBOUNCE_OPEN_CLOSED))
            {
                actualProperties.DebounceTimeOpenClosed.Value = revisedProperties.DebounceTimeOpenClosed.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.BOOLEAN_IS24VOLTAGEMODEL))
            {
                actualProperties.Is24VoltageModel.Value = revisedProperties.Is24VoltageModel.Value;
                propertiesCount++;
            }
            // An ISD channel change rebuilds the channel's inputs before the new channel settings
            // are stored.
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.ISD_CHANNEL))
            {
                //Clear sensors only if autoconfig set
                if (revisedProperties.ISDChannel.Autoconfig && revisedProperties.ISDChannel.Count > 0)
                {
                    // The revised copy is cleared, not the live one, so the SetValue call below
                    // passes on an empty sensor list when autoconfig is on and there is at least
                    // one channel.
                    revisedProperties.ISDChannel.ClearSensor();
                }

                // Runs while actualProperties still holds the old channel, so the update can
                // compare the old and new channel configurations.
                UpdateIsdInputsByChannel(actualProperties.ISDChannel, revisedProperties.ISDChannel);

                // All six channel fields are set together in one SetValue call, so the live
                // channel never holds a mix of old and new settings.
                actualProperties.ISDChannel.SetValue(revisedProperties.ISDChannel.Index, revisedProperties.ISDChannel.Count, revisedProperties.ISDChannel.Sensors, revisedProperties.ISDChannel.Autoconfig, revisedProperties.ISDChannel.ReversedOrder, revisedProperties.ISDChannel.PowerupAckRequired);
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.TIME_LIMIT_MUTING))
            {
                actualProperties.Muting.Value = revisedProperties.Muting.Value;
                // The infinite flag is copied along with the muting time, so a muting value and
                // its infinite setting always move together.
                actualProperties.Muting.IsInfinite = revisedProperties.Muting.IsInfinite; // correct data
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.TIME_LIMIT_MUTING_END_DELAY))
            {
                actualProperties.MutingEndDelay.Value = revisedProperties.MutingEndDelay.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.TIME_LIMIT_DELAY))
            {
                actualProperties.OutputDelay.Value = revisedProperties.OutputDelay.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.BOOLEAN_ENABLE_STARTUP_TEST))
            {
                actualProperties.EnableStartupTest.Value = revisedProperties.EnableStartupTest.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.TIME_LIMIT_MAXIMUM_ENABLING))
            {
                actualProperties.MaximumEnablingTime.Value = revisedProperties.MaximumEnablingTime.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.BOOLEAN_MONITORED_RESET))
            {
                actualProperties.MonitoredReset.Value = revisedProperties.MonitoredReset.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.BOOLEAN_INPUT_ACTIVE_LOCKOUT))
            {
                actualProperties.InputActiveLockout.Value = revisedProperties.InputActiveLockout.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.BOOLEAN_MUTE_ON_POWER_UP))
            {
                actualProperties.MuteOnPowerUp.Value = revisedProperties.MuteOnPowerUp.Value;
                propertiesCount++;
            }
            // Four delay-type transitions are handled in turn, all comparing the still-unchanged
            // actual type with the revised one. Going to no delay removes delay-in-progress status
            // outputs. Leaving off delay unlinks other outputs. Leaving no delay drops this
            // output's own link. Entering off delay disconnects a THC, press control or two-hand
            // source. More than one of these can fire for a single change. For example, going from
            // off delay to no delay runs the first two.
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.SAFETY_OUTPUT_DELAY))
            {
                //When switching from a Timed Output Delay to an Instant Output Delay on a Safety Output, remove any Status Output Delay In Progress Status Outputs and Virtual Status Outputs connected to the Safety Output.
                if (actualProperties.OutputDelay.DelayType != DelayType.NONE && revisedProperties.OutputDelay.DelayType == DelayType.NONE)
                {
                    // Matches status outputs of the delay-in-progress type whose selected safety
                    // output is this output's parent. If the parent is not a SafetyOutput, the
                    // cast gives null and only outputs with no selection match.
                    foreach (var statusOutput in _StatusOutputs)
                    {
                        if (statusOutput.Type == ElementType.STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS &&
                            statusOutput.Properties.SafetyOutputSelector.Value == (actualProperties.Parent as SafetyOutput))
                        {
                            statusOutputsToDelete.Add(statusOutput);
                        }
                    }
                    // Deletion happens in a second pass, after the scan of _StatusOutputs is
                    // finished.
                    foreach (var delStat in statusOutputsToDelete)
                    {
                        DeleteEquipmentElement(delStat);
                    }

                    //Process Virtual Outputs
                    foreach (var virtualOutput in _VirtualStatusOutputs)
                    {
                        // Uses the same match as the physical status outputs, applied to virtual
                        // status outputs. These are removed through DeleteVirtualStatusOutput.
                        if (virtualOutput.Type == ElementType.STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS &&
                            virtualOutput.Properties.SafetyOutputSelector.Value == (actualProperties.Parent as SafetyOutput))
                        {
                            virtualStatusOutputsToDelete.Add(virtualOutput);
                        }
                    }
                    foreach (var delStat in virtualStatusOutputsToDelete)
                    {
                        DeleteVirtualStatusOutput(delStat);
                    }
                }

                //For Timed Off Delay only: For any Safety Outputs linked to this Safety Output 
                if (actualProperties.OutputDelay.DelayType == DelayType.OFF_DELAY && revisedProperties.OutputDelay.DelayType != DelayType.OFF_DELAY)
                {
                    // Every other safety output linked to this one has its link cleared and raises
                    // an update event. Linking needs this output to be in off delay, which it is
                    // about to leave.
                    SafetyOutput so = actualProperties.Parent as SafetyOutput;
                    foreach (var safetyOutputEntry in this._SafetyOutputs)
                    {
                        if (safetyOutputEntry != so && safetyOutputEntry.Properties.LinkToSafetyOutputSelector.Value == so)
                        {
                            safetyOutputEntry.Properties.LinkToSafetyOutputSelector.Value = null;
                            safetyOutputEntry.FireEventUpdated();
                        }
                    }
                }

                //For Timed Output Delay or Instant Output Delay Safety Outputs: If you are linked to another Safety Output's delay change this to "None"
                if (actualProperties.OutputDelay.DelayType == DelayType.NONE && revisedProperties.OutputDelay.DelayType != DelayType.NONE)
                {
                    // An output that gains a delay of its own can no longer follow another
                    // output's delay, so any existing link is dropped. The null check on the
                    // selector covers owners that have no link property.
                    if (actualProperties.LinkToSafetyOutputSelector != null && actualProperties.LinkToSafetyOutputSelector.Value != null)
                    {
                        actualProperties.LinkToSafetyOutputSelector.Value = null;
                    }
                }

                //If a Safety Output changes from having an Instant Delay to a Timed Delay it is disconnected from the THC and Coincident Input blocks.
                if (actualProperties.OutputDelay.DelayType != DelayType.OFF_DELAY && revisedProperties.OutputDelay.DelayType == DelayType.OFF_DELAY)
                {
                    // Only the first connected source of the primary input is checked, and only
                    // when there is at least one.
                    if (null != actualProperties.InputNodePrimary.ConnectedSources && actualProperties.InputNodePrimary.ConnectedSources.Count > 0)
                    {
                        if ((actualProperties.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is MutingTHC) ||
                            (actualProperties.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is PressControl) ||
                            (actualProperties.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is TwoHandControl))
                        {
                            // Looks up the Connection object for the source-to-input pair so it
                            // can be removed through DeleteFunctionalConnection. The model keeps
                            // each source entry backed by a connection, so a missing one raises an
                            // exception and stops the update partway through.
                            Connection destSrcTHCToSafetyOutput = LookupExistingConnection(actualProperties.InputNodePrimary.ConnectedSources[0].Node, actualProperties.InputNodePrimary);
                            if (destSrcTHCToSafetyOutput == null)
                            {
                                throw new Exception("Expected connection not found when disconnecting THC block from Safety Output when off delay configured.");
                            }
                            DeleteFunctionalConnection(destSrcTHCToSafetyOutput);
                        }
                    }
                }

                // The live delay is overwritten only after all the transition checks above,
                // because each of them reads the old DelayType from actualProperties. The type,
                // value, cancel type and end logic type are copied as one group.
                actualProperties.OutputDelay.DelayType = revisedProperties.OutputDelay.DelayType;
                actualProperties.OutputDelay.DelayValue = revisedProperties.OutputDelay.DelayValue;
                actualProperties.OutputDelay.OffDelayCancelType = revisedProperties.OutputDelay.OffDelayCancelType;
                actualProperties.OutputDelay.OffDelayEndLogicType = revisedProperties.OutputDelay.OffDelayEndLogicType;
                propertiesCount++;
            }
            // Mode type, delay value and cancel type are copied together whenever the one-shot
            // mode property is reported as changing.
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.ENUMERATION_ONESHOT_MODE))
            {
                actualProperties.OneShotMode.OneShotModeType = revisedProperties.OneShotMode.OneShotModeType;
                actualProperties.OneShotMode.DelayValue = revisedProperties.OneShotMode.DelayValue;
                actualProperties.OneShotMode.OneShotCancelTypeValue = revisedProperties.OneShotMode.OneShotCancelTypeValue;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.ENUMERATION_MUTING_MODE))
            {
                actualProperties.MutingMode.Value = revisedProperties.MutingMode.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.ENUMERATION_BYPASS_OVERRIDE_MODE))
            {
                actualProperties.BypassOverrideMode.Value = revisedProperties.BypassOverrideMode.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.ENUMERATION_POWER_UP_MODE))
            {
                actualProperties.PowerUpMode.Value = revisedProperties.PowerUpMode.Value;
                propertiesCount++;
                // Checked after the assignment, so this reads the new value. It applies only when
                // a safety output is switched to manual power up.
                if (actualProperties.PowerUpMode.Value == PowerUpType.POWER_UP_MANUAL && actualProperties.Parent is SafetyOutput)
                {
                    if (null != actualProperties.InputNodePrimary.ConnectedSources && actualProperties.InputNodePrimary.ConnectedSources.Count > 0)
                    {
                        // The same disconnect as for off delay, except that an EnablingDevice
                        // source is also removed here.
                        if ((actualProperties.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is MutingTHC) ||
                            (actualProperties.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is PressControl) ||
                            (actualProperties.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is TwoHandControl) ||
                            (actualProperties.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is FunctionBlock.EnablingDevice))
                        {
                            // Throws if the connection behind the first source cannot be found,
                            // leaving the changes made so far in place.
                            Connection destSrcTHCToSafetyOutput = LookupExistingConnection(actualProperties.InputNodePrimary.ConnectedSources[0].Node, actualProperties.InputNodePrimary);
                            if (destSrcTHCToSafetyOutput == null)
                            {
                                throw new Exception("Expected connection not found when disconnecting THC block from Safety Output when power up mode set to manual");
                            }
                            DeleteFunctionalConnection(destSrcTHCToSafetyOutput);
                        }
                    }
                }
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.ENUMERATION_SIMULTANEITY))
            {
                actualProperties.Simultaneity.Value = revisedProperties.Simultaneity.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.ENUMERATION_SIGNAL_CONVENTION))
            {
                actualProperties.SignalConvention.Value = revisedProperties.SignalConvention.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.ENUMERATION_FLASHING_RATE))
            {
                actualProperties.FlashingRate.Value = revisedProperties.FlashingRate.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.ENUMERATION_INPUT_CLASS))
            {
                actualProperties.InputClass.Value = revisedProperties.InputClass.Value;
                propertiesCount++;
            }
            // INPUT_CLASS is checked twice, above and below. If it changes, propertiesCount goes up
            // by two for that one setting.
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.SELECTION_FUNCTION_BLOCK))
            {
                // Copies the selected function block reference only. No connections are changed
                // here.
                actualProperties.FunctionBlockSelector.Value = revisedProperties.FunctionBlockSelector.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.ENUMERATION_INPUT_CLASS))
            {
                actualProperties.InputClass.Value = revisedProperties.InputClass.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.SELECTION_PRESS_FUNCTION_BLOCK))
            {
                actualProperties.PressFunctionBlockSelector.Value = revisedProperties.PressFunctionBlockSelector.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.PRESS_CONTROL_COLOR_CONFIG))
            {
                actualProperties.PressControlColorConfig.Value = revisedProperties.PressControlColorConfig.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.CLOSED_LOOP_OUTPUTS))
            {
                actualProperties.ClosedLoopOutputs.Value = revisedProperties.ClosedLoopOutputs.Value;
                propertiesCount++;
            }
            // With primary output control the secondary output is no longer used. Its connections,
            // destinations, visibility and page references are all removed.
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.ENUMERATION_OUTPUT_CONTROL))
            {
                // The new output control value is stored before the test below, so the test sees
                // the new value.
                actualProperties.OutputControl.Value = revisedProperties.OutputControl.Value;
                //Delete any existing secondary output connections
                if (actualProperties.OutputControl.Value == OutputControlType.PRIMARY)
                {
                    // Removes the connection behind each destination of the secondary output. The
                    // destination list is then emptied in a separate step.
                    for (int i = 0; i < actualProperties.OutputNodeSecondary.Destinations.Count; i++)
                    {
                        Connection destSrcSecondOutput = LookupExistingConnection(actualProperties.OutputNodeSecondary, actualProperties.OutputNodeSecondary.Destinations[i]);
                        DeleteFunctionalConnection(destSrcSecondOutput);
                    }
                    // Clearing the destinations and collapsing the node leaves the secondary
                    // output with no destinations and hides it on the block.
                    actualProperties.OutputNodeSecondary.Destinations.Clear();
                    actualProperties.OutputNodeSecondary.Visibility = NodeVisibility.Collapsed;

                    //Cleanup any output references
                    foreach (Functional.Page functionalPage in this._FunctionalPages)
                    {
                        // Filled by HasReferenceEntry with the grid cell of the reference. They
                        // are used to build the GridPlacement that identifies which entry to
                        // remove.
                        int functionalBlockRow;
                        int functionalBlockColumn;

                        //Remove output function block from old Indexed position
                        if (functionalPage.HasReferenceEntry(actualProperties.OutputNodeSecondary, out functionalBlockRow, out functionalBlockColumn))
                        {
                            // Each functional page is checked, so a reference to the secondary
                            // output is removed from every page that holds one.
                            functionalPage.RemoveReferenceEntry(actualProperties.OutputNodeSecondary, new GridPlacement(functionalPage, functionalBlockRow, functionalBlockColumn));
                        }
                    }
                }
                else
                {
                    // Any other output control value shows the secondary node again. Its earlier
                    // connections are not restored.
                    actualProperties.OutputNodeSecondary.Visibility = NodeVisibility.Visible;
                }
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.SELECTION_RESET_OPTIONS))
            {
                actualProperties.ResetOptions.Value = revisedProperties.ResetOptions.Value;
                // The reset manager is told about the new reset options straight away, with the
                // parent passed as an IManualReset.
                _ResetManager.ApplyResets(actualProperties.Parent as IManualReset, actualProperties.ResetOptions.Value);
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.SELECTION_SAFETY_OUTPUT))
            {
                actualProperties.SafetyOutputSelector.Value = revisedProperties.SafetyOutputSelector.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.SELECTION_LINK_TO_SAFETY_OUTPUT))
            {
                // A new link is accepted only when the revised delay type is no delay. Otherwise
                // the change is ignored and not counted. Clearing the link to null is always
                // accepted.
                if (revisedProperties.LinkToSafetyOutputSelector.Value != null)
                {
                    if (revisedProperties.OutputDelay.DelayType == DelayType.NONE)
                    {
                        actualProperties.LinkToSafetyOutputSelector.Value = revisedProperties.LinkToSafetyOutputSelector.Value;
                        propertiesCount++;
                    }
                }
                else
                {
                    actualProperties.LinkToSafetyOutputSelector.Value = revisedProperties.LinkToSafetyOutputSelector.Value;
                    propertiesCount++;
                }
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.SELECTION_BYPASS_BLOCK))
            {
                actualProperties.BypassBlockSelector.Value = revisedProperties.BypassBlockSelector.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.SELECTION_INPUT))
            {
                actualProperties.InputSelector.Value = revisedProperties.InputSelector.Value;
                propertiesCount++;
            }
            // SAFETY_OUTPUT is applied again here, and MUTING_MODE again below. A change to
            // either adds two to the returned count.
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.SELECTION_SAFETY_OUTPUT))
            {
                actualProperties.SafetyOutputSelector.Value = revisedProperties.SafetyOutputSelector.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.SELECTION_MANUAL_RESET_INPUT))
            {
                actualProperties.ManualResetInputSelector.Value = revisedProperties.ManualResetInputSelector.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.SELECTION_MUTING_BLOCK))
            {
                actualProperties.MutingBlockSelector.Value = revisedProperties.MutingBlockSelector.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.SELECTION_VIRTUAL_INPUT_BITINDEX))
            {
                actualProperties.VirtualInputBitIndex.Value = revisedProperties.VirtualInputBitIndex.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.SELECTION_VIRTUAL_RESET_BITINDEX))
            {
                actualProperties.VirtualResetBitIndex.Value = revisedProperties.VirtualResetBitIndex.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.ENUMERATION_MUTING_MODE))
            {
                actualProperties.MutingMode.Value = revisedProperties.MutingMode.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.VOLTAGE_RANGE))
            {
                // The bounds are written into the existing range object instead of replacing it,
                // so other holders of that range object see the new limits.
                actualProperties.VoltageRange.Value.LowerValue = revisedProperties.VoltageRange.Value.LowerValue;
                actualProperties.VoltageRange.Value.UpperValue = revisedProperties.VoltageRange.Value.UpperValue;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.BOOLEAN_MANUAL_UPSTROKE_SETTING))
            {
                actualProperties.ManualUpstrokeSetting.Value = revisedProperties.ManualUpstrokeSetting.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.BOOLEAN_IS_SINGLE_SIGNAL_INITIATION))
            {
                // If Single Signal Initiation goes from checked to not checked then the Cycle Initiation is disconnected from the Bypass function block.
                if (!revisedProperties.IsSingleSignalInitiation.Value && actualProperties.InputNodeTHC.ConnectedSources.Count > 0)
                {
                    // The block feeding the THC input. If it is a Bypass whose primary input comes
                    // from a CycleInitiation, that cycle initiation connection is removed.
                    Element.Base blockOnBypass = actualProperties.InputNodeTHC.ConnectedSources[0].Node.Owner.Parent;
                    // Disconnects only when single signal initiation is being turned off and the
                    // THC input has a source. Turning it on copies the value and nothing else.
                    if ((blockOnBypass is Bypass) && blockOnBypass.Properties.InputNodePrimary.ConnectedSources.Count > 0 && blockOnBypass.Properties.InputNodePrimary.ConnectedSources[0].Node.Owner.Parent is CycleInitiation)
                    {
                        Connection cycleInitiationConnection = LookupExistingConnection(blockOnBypass.Properties.InputNodePrimary.ConnectedSources[0].Node, blockOnBypass.Properties.InputNodePrimary);
                        if (cycleInitiationConnection == null)
                        {
                            throw new Exception("Expected connection not found when disconnecting THC block from Safety Output when off delay configured.");
                        }
                        // Removes the connection between the cycle initiation and the bypass. The
                        // bypass itself stays connected to the THC input.
                        DeleteFunctionalConnection(cycleInitiationConnection);
                    }
                }
                actualProperties.IsSingleSignalInitiation.Value = revisedProperties.IsSingleSignalInitiation.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.BOOLEAN_IS_PRESS_DUAL_PRESSURE))
            {
                actualProperties.IsPressDualPressure.Value = revisedProperties.IsPressDualPressure.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.TIME_LIMIT_INCH_PERIOD))
            {
                actualProperties.InchPeriod.Value = revisedProperties.InchPeriod.Value;
                propertiesCount++;
            }
            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.TIME_LIMIT_INCH_DUTY_CYCLE))
            {
                actualProperties.InchDutyCycle.Value = revisedProperties.InchDutyCycle.Value;
                propertiesCount++;
            }
            // Callers can use a zero result to tell that no property differed.
            return propertiesCount;
        }

        /// <summary>
        /// Disconnects and hides the high and low output nodes of a block. It removes their
        /// connections, clears their destination lists, collapses both nodes and removes their
        /// references from every functional page.
        /// </summary>
        public void DeleteOutNodeHighLowConnections(Owner actualProperties)
        {
            // Connections for both nodes are gathered first and deleted afterwards, so the
            // destination lists are not changed while they are being indexed.
            List<Connection> connectionDelete = new List<Connection>();

            for (int i = 0; i < actualProperties.OutputNodeHigh.Destinations.Count; i++)
            {
                // A destination with no matching connection is skipped, not treated as an error.
                Connection destSrcHigh = LookupExistingConnection(actualProperties.OutputNodeHigh, actualProperties.OutputNodeHigh.Destinations[i]);
                if (destSrcHigh != null)
                {
                    connectionDelete.Add(destSrcHigh);
                }
            }

            for (int i = 0; i < actualProperties.OutputNodeLow.Destinations.Count; i++)
            {
                Connection destSrcLow = LookupExistingConnection(actualProperties.OutputNodeLow, actualProperties.OutputNodeLow.Destinations[i]);
                if (destSrcLow != null)
                {
                    connectionDelete.Add(destSrcLow);
                }
            }

            foreach (var conToDelete in connectionDelete)
            {
                DeleteFunctionalConnection(conToDelete);
            }

            // The destination lists are cleared after the deletions, including any entries that
            // had no connection.
            actualProperties.OutputNodeHigh.Destinations.Clear();
            actualProperties.OutputNodeHigh.Visibility = NodeVisibility.Collapsed;
            actualProperties.OutputNodeLow.Destinations.Clear();
            actualProperties.OutputNodeLow.Visibility = NodeVisibility.Collapsed;

            // References for the high node are removed from each page, then the same is done for
            // the low node in a second loop.
            foreach (Functional.Page functionalPage in this._FunctionalPages)
            {
                int functionalBlockRow;
                int functionalBlockColumn;

                //Remove output function block from old Indexed position
                if (functionalPage.HasReferenceEntry(actualProperties.OutputNodeHigh, out functionalBlockRow, out functionalBlockColumn))
                {
                    functionalPage.RemoveReferenceEntry(actualProperties.OutputNodeHigh, new GridPlacement(functionalPage, functionalBlockRow, functionalBlockColumn));
                }
            }
            foreach (Functional.Page functionalPage in this._FunctionalPages)
            {
                int functionalBlockRow;
                int functionalBlockColumn;

                //Remove output function block from old Indexed position
                if (functionalPage.HasReferenceEntry(actualProperties.OutputNodeLow, out functionalBlockRow, out functionalBlockColumn))
                {
                    functionalPage.RemoveReferenceEntry(actualProperties.OutputNodeLow, new GridPlacement(functionalPage, functionalBlockRow, functionalBlockColumn));
                }
            }
        }

        /// <summary>
        /// Removes every CycleInitiation source from the block's THC input and keeps sources of any
        /// other kind. The input node removes the source itself, not through the project's
        /// connection deletion.
        /// </summary>
        public void DeleteGOInitiationConnection(Owner actualProperties)
        {
            var THCSource = actualProperties.InputNodeTHC.ConnectedSources;
            if (THCSource.Count > 0)
            {
                foreach (var source in THCSource)
                {
                    // Tests the block that owns the source node, not the node itself.
                    if (source.Node.Owner.Parent is CycleInitiation)
                    {
                        actualProperties.InputNodeTHC.RemoveSourceNode(source.Node);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the sources on the press control SQS input whose circuit is single channel. Dual
        /// channel sources stay connected.
        /// </summary>
        public void DeleteSQSConnectionIfSingleChannel(Owner actualProperties)
        {
            var sqsSources = actualProperties.InputNodePressControlSQS.ConnectedSources;
            if (sqsSources.Count > 0)
            {
                foreach (var source in sqsSources)
                {
                    var blockOnCC = source.Node.Owner.Parent;
                    // The test uses the circuit of the source node's owner, not the kind of block.
                    if (source.Node.Owner.Circuit.CircuitValue.IsSingleChannel)
                    {
                        actualProperties.InputNodePressControlSQS.RemoveSourceNode(source.Node);
                    }
                }
            }
        }
        /// <summary>
        /// Places a new Mode block next to a press control and marks the parent as Connecting. The
        /// actual wiring is left to ConnectModeFunctionBlock. Returns false only when no free spot
        /// is found. A null block, or a parent that already has a mode block or a mode connection
        /// under way, returns true with nothing added.
        /// </summary>
        public bool AddModeFunctionBlock(Element.Base functionBlock)
        {
            // Starts as true, so the early exits report success even though no block was added.
            bool spotFound = true;
            if (functionBlock != null)
            {
                PressControl parentFB = functionBlock as PressControl;
                // Only continue if the parent doesn't have a mode and the mode connection isn't in progress
                if (parentFB.ModeFunctionBlock == null && parentFB.ModeConnected == ChildFunctionBlockConnectionState.Not_Connected)
                {
                    var location = parentFB.Location;
                    var page = location.Page;
                    // The search starts on the press control's own row at column 0. The search
                    // methods update the row and column through ref.
                    int functionBlockRow = location.Row;
                    int functionBlockColumn = 0;
                    // The order we'll try to search in
                    int[] functionalBlockRowArray = { 0, 4, 8, 12 };

                    // With the fixed rows {0, 4, 8, 12}, a press control on row 4 is tried first
                    // on row 4, then on rows 0, 8 and 12. Its own row is skipped in the fallback.
                    spotFound = SearchForFunctionBlockSpot(ref parentFB, ref page, ref functionBlockRow, ref functionBlockColumn, functionalBlockRowArray, true);
                    if (spotFound)
                    {
                        // If we found a spot then the row and column are set, so just set the page
                        GridPlacement modeLocation = new GridPlacement();
                        // The page comes from the parent's location. The row and column come from
                        // the search.
                        modeLocation.Page = location.Page;
                        modeLocation.Row = functionBlockRow;
                        modeLocation.Column = functionBlockColumn;

                        // Default properties are built for the mode family at the found cell, and
                        // a block is then added from them.
                        Owner modeBlockProperties = CreateDefaultBlockProperties(Mode.FamilyDescriptor, modeLocation);
                        Block modeBlock = AddNewFunctionalBlock(Mode.FamilyDescriptor, modeBlockProperties);

                        // Set before the child reference is stored. ConnectModeFunctionBlock only
                        // acts on parents in this state.
                        parentFB.ModeConnected = ChildFunctionBlockConnectionState.Connecting;

                        // The links between parent and child are set only if the added block
                        // really is a Mode, in both directions.
                        if (modeBlock is Mode)
                        {
                            Mode modeFunctionBlock = modeBlock as Mode;
                            modeFunctionBlock.ParentFunctionBlock = parentFB;
                            parentFB.ModeFunctionBlock = modeFunctionBlock;
                        }
                    }
                }
            }
            return spotFound;
        }
        /// <summary>
        /// Looks for an empty function block cell. It tries the row already in functionBlockRow
        /// first, then each row in functionalBlockRowArray in order, skipping the press control's
        /// own row. It stops at the first hit. The row and column of the hit are left in the ref
        /// arguments. When nothing is found, the last row tried is left in functionBlockRow.
        /// </summary>
        private bool SearchForFunctionBlockSpot(ref PressControl pressControlFB, ref Functional.Page page, ref int functionBlockRow, ref int functionBlockColumn, int[] functionalBlockRowArray, bool modePlacement)
        {
            var location = pressControlFB.Location;

            Owner modeParentCopy = pressControlFB.Properties.CreateCopy();
            // The first try uses the caller's row. This is the press control's row for a mode
            // block, but a different preset row for the inputs block.
            bool spotFound = SearchARowForEmptyFBSpace(location.Page, ref functionBlockRow, location, ref pressControlFB, ref functionBlockColumn, modePlacement);

            if (!spotFound)
            {
                // Since we couldn't find a spot on the row we're on try some preset rows
                foreach (int row in functionalBlockRowArray)
                {
                    // Skip the row we were already on since we already tried that
                    if (row != location.Row)
                    {
                        // Set the selector row to the next one in the array
                        functionBlockRow = row;
                        // Try a row
                        spotFound = SearchARowForEmptyFBSpace(location.Page, ref functionBlockRow, location, ref pressControlFB, ref functionBlockColumn, modePlacement);
                        // If we found a spot then we're done. Since we're going to one of the preset well formed rows
                        // we don't have to look at whether the row was or wasn't intentionally placed
                        if (spotFound)
                        {
                            break;
                        }
                    }
                }
            }
            // True when any tried row had a free cell.
            return spotFound;
        }

        /// <summary>
        /// Completes a mode block connection started by AddModeFunctionBlock. It finds the press
        /// control by name, attaches the mode block's first output to the press control's mode
        /// input, and marks the parent as Connected. Returns null when no block has that name or
        /// the parent is not in the Connecting state.
        /// </summary>
        public Mode ConnectModeFunctionBlock(TextString pressControlFBName)
        {
            // Stays null unless a Connecting parent is found, so a null result means nothing was
            // connected.
            Mode modeBlock = null;

            // Get the Press Control Function Block by the name passed in. Since we're searching by name and we can't rename a 
            // block if the mode block is connecting then we're sure the function performed by RenameFunctionBlockProperty
            // finished and didn't error out
            Block functionBlock = this._FunctionBlocks.FirstOrDefault(f => f.Properties.Name.Value == pressControlFBName.Value);
            if (functionBlock != null)
            {
                // The name lookup takes the first block with an equal name, so names are expected
                // to be unique among function blocks.
                PressControl pressControlFB = functionBlock as PressControl;
                // We should only ever get a hit if the Press Control has the mode connection in progress, but we'll double check no matter what
                if (pressControlFB.ModeConnected == ChildFunctionBlockConnectionState.Connecting)
                {
                    // The connection is added to a copy of the parent's properties. The copy is
                    // then applied through UpdateElementProperties, rather than editing the live
                    // properties directly.
                    Owner modeParentCopy = pressControlFB.Properties.CreateCopy();
                    // For the child block we start out with a copy so we don't have to find it again
                    InputNode modeParentModeInput = modeParentCopy.OfType<InputNode>().First(p => p.Type == PropertyType.NODE_INPUT_PRESS_CONTROL_MODE);

                    // Set by AddModeFunctionBlock in the same step that moved the parent to
                    // Connecting.
                    modeBlock = pressControlFB.ModeFunctionBlock;

                    // Get the output node of the mode block and make the connection
                    OutputNode modeBlockOutput = modeBlock.Properties.OutputNodes[0];
                    // Uses the mode block's first output node. First() above throws if the copy
                    // has no press control mode input node.
                    modeParentModeInput.AddSourceNode(modeBlockOutput, null);

                    // lets update all our connections and positions
                    this.UpdateElementProperties(pressControlFB, modeParentCopy);

                    // Set only after the update has been applied, so a failure above leaves the
                    // parent in Connecting.
                    pressControlFB.ModeConnected = ChildFunctionBlockConnectionState.Connected;
                }
            }
            // Returns the mode block that was connected, or null.
            return modeBlock;
        }

        /// <summary>
        /// Places a press control inputs block for a press control and marks the parent as
        /// Connecting. The block is placed on a preset row other than the press control's own row
        /// where possible. It uses the SQS variant unless the base module reports that it is not
        /// expandable. Returns false only when no spot is found. A null block, or a parent that
        /// already has an inputs block or a connection under way, returns true with nothing added.
        /// </summary>
        public bool AddPressControlInputsFunctionBlock(Element.Base functionBlock)
        {
            bool spotFound = true;
            if (functionBlock != null)
            {
                PressControl parentFB = functionBlock as PressControl;
                // Only continue if the parent doesn't have inputs and the inputs connection isn't in progress
                if (parentFB.PressInputsFunctionBlock == null && parentFB.PressInputsConnected == ChildFunctionBlockConnectionState.Not_Connected)
                {
                    // Get the location of press control FB
                    GridPlacement pressControlLocation = parentFB.Location;
                    // Passed by ref to the search, which does not reassign it, so the block goes
                    // on the press control's page.
                    var page = pressControlLocation.Page;

                    // Lets search the row where the press control function block is located first
                    int pressInputsFBRow = pressControlLocation.Row;
                    // Column 0 is used for the preset-row searches. The fallback below starts from
                    // the press control's column instead.
                    int pressInputsFBColumn = 0;
                    // The order we'll try to search in
                    var tempRowList = new List<int>() { 0, 4, 8, 12 };

                    // Finds the press control's row among the preset rows. The search then starts
                    // on the next preset row, wrapping from 12 back to 0. For example, with row 4
                    // the index is 1, the start row is 8, and the fallback rows are {0, 8, 12}.
                    int removalIndex = tempRowList.FindIndex(x => x == pressInputsFBRow);
                    // The last entry has no following row, so wrap around to the first one
                    if (removalIndex != (tempRowList.Count - 1))
                    {
                        pressInputsFBRow = tempRowList.ElementAt(removalIndex + 1);
                    }
                    else
                    {
                        // With index 3 (row 12) the start row wraps to 0. A row that is not one of
                        // the presets gives index -1, which is not the last index, so ElementAt(0)
                        // gives row 0 and the earlier branch applies.
                        pressInputsFBRow = 0;
                    }

                    // Row 12 is removed when it is the press control's row. When the press
                    // control's row is not one of the presets, index -1 means nothing is removed.
                    if (removalIndex >= 0)
                    {
                        tempRowList.RemoveAt(removalIndex);
                    }
                    // The preset rows left after removing the press control's own row become the
                    // fallback list for SearchForFunctionBlockSpot.
                    int[] functionalBlockRowArray = tempRowList.ToArray();

                    // Passes false for mode placement, unlike AddModeFunctionBlock, so the row
                    // search applies its rules for a non-mode block.
                    spotFound = SearchForFunctionBlockSpot(ref parentFB, ref page, ref pressInputsFBRow, ref pressInputsFBColumn, functionalBlockRowArray, false);

                    if (!spotFound)
                    {
                        // As a last try, searches the press control's own row starting at the
                        // press control's column.
                        pressInputsFBRow = pressControlLocation.Row;
                        pressInputsFBColumn = pressControlLocation.Column;
                        // Its result decides whether a block is created at all.
                        spotFound = SearchARowForEmptyFBSpace(pressControlLocation.Page, ref pressInputsFBRow, pressControlLocation, ref parentFB, ref pressInputsFBColumn, false);
                    }

                    if (spotFound)
                    {
                        // If we found a spot then the row and column are set, so just set the page
                        GridPlacement inputsLocation = new GridPlacement();
                        // Page, row and column all come from the searches, since the last search
                        // that succeeded left its cell in the ref values.
                        inputsLocation.Page = page;
                        inputsLocation.Row = pressInputsFBRow;
                        inputsLocation.Column = pressInputsFBColumn;

                        // Determine whether to use PressControlInputs or PressControlInputsWithSQS
                        BlockElementDescriptor defaultDescriptor = PressControlInputsWithSQS.FamilyDescriptor;
                        // When IsExpandable is null the SQS variant is kept. Only an explicit
                        // false picks the plain inputs block.
                        if (this._BaseModule.Properties.IsExpandable != null && !this._BaseModule.Properties.IsExpandable.Value)
                        {
                            // The plain PressControlInputs family is used for bases that are not
                            // expandable.
                            defaultDescriptor = PressControlInputs.FamilyDescriptor;
                        }

                        // Create the Pess Control Inputs and add it 
                        Owner pressControlInputsBlockProperties = CreateDefaultBlockProperties(defaultDescriptor, inputsLocation);
                        // Adds the block built from the default properties of the chosen family at
                        // the found cell.
                        Block pressControlInputsBlock = AddNewFunctionalBlock(defaultDescriptor, pressControlInputsBlockProperties);

                        // Marks the parent as Connecting and stores the new block on it in one
                        // step, before the parent reference is set on the child.
                        parentFB.PressInputsConnected = ChildFunctionBlockConnectionState.Connecting;
                        // Stored as a Block of either inputs variant, so code that reads it must
                        // handle both types.
                        parentFB.PressInputsFunctionBlock = pressControlInputsBlock;

                        // Make sure to update parent reference in Press Control Inputs block
                        if (pressControlInputsBlock is PressControlInputs)
                        {
                            ((PressControlInputs)pressControlInputsBlock).ParentFunctionBlock = parentFB;
                        }
                        else if (pressControlInputsBlock is PressControlInputsWithSQS)
                        {
                            ((PressControlInputsWithSQS)pressControlInputsBlock).ParentFunctionBlock = parentFB;
                        }
                    }
                }
            }
            // False only when every search, including the fallback on the press control's own row,
            // found no free cell.
            return spotFound;
        }
    }
}
