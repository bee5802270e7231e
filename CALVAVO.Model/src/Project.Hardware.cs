/*
 * Manages the hardware side of a project: capacity counts, capability flags read from the base
 * module, the required feature level, adding modules and safety outputs, and deleting safety
 * outputs. Adding a module checks capacity, places it in the module list (EtherCAT modules
 * directly after the base module), registers it as a terminal owner and, when asked, places its
 * generated safety outputs on functional pages, two per page in the last column. Deleting a safety
 * output first disconnects it, then removes the virtual status outputs, status outputs and column
 * slots that select it, and only then detaches it from its module and from the project lists.
 * Terminal helpers bind, release and test a safety output's circuit terminals and then refresh the
 * module's full state. Cached values such as IsFull, FeatureID and ScanTimeMsec raise
 * PropertyChanged only when the stored value actually changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using CALVAVO.Common;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.Terminals;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using CALVAVO.Model.Element;
using CALVAVO.Common.Collections;
using CALVAVO.Model.SafetyInput;
using CALVAVO.Device;
using System;
using CALVAVO.Model.Rules;
using CALVAVO.Model.LogicBlock;
using CALVAVO.Model.Property.Selections;
using Input = CALVAVO.Model.Element.Input;
using SafetyOutput = CALVAVO.Model.Element.SafetyOutput;
using Owner = CALVAVO.Model.Property.Owner;

namespace CALVAVO.Model
{
    public partial class Project : INotifyPropertyChanged
    {

        #region 公共方法



        /// <summary>
        /// Each count is a family limit minus the current list size. The module count can reach -1,
        /// because AddNewEquipmentModule allows one module above MAXIMUM_MODULES when the base
        /// module is both expandable and Ethernet-capable.
        /// </summary>
        public int TotalRemainingModules { get { return Constants.MAXIMUM_MODULES - _Modules.Count; } }
        public int TotalRemainingInputs { get { return Constants.MAXIMUM_INPUTS - _Inputs.Count; } }
        public int TotalRemainingFunctionBlocks { get { return Constants.MAXIMUM_FUNCTION_BLOCKS - _FunctionBlocks.Count; } }
        public int TotalRemainingSafetyOutputs { get { return Constants.MAXIMUM_SAFETY_OUTPUTS - _SafetyOutputs.Count; } }
        public int TotalRemainingStatusOutputs { get { return Constants.MAXIMUM_STATUS_OUTPUTS - _StatusOutputs.Count; } }
        public int TotalRemainingVirtualStatusOutputs { get { return Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS - _VirtualStatusOutputs.Count; } }

        /// <summary>
        /// A null IsExpandable on the base module is treated as not expandable.
        /// AddNewEquipmentModule refuses to add any module while this is false.
        /// </summary>
        public bool IsExpandable { get { if (_BaseModule.Properties.IsExpandable == null) return false; return _BaseModule.Properties.IsExpandable.Value; } }
        /// <summary>
        /// True only when the base module reports Ethernet hardware and the Ethernet settings also
        /// switch it on. FeatureIDRecalculate relies on this before it looks at the CVE and LVE
        /// flags.
        /// </summary>
        public bool IsEthernetEnabled { get { return (_BaseModule.Properties.HasEthernet.Value) && _EthernetProperties.EthernetSettings.EthernetEnabled; } }
        /// <summary>
        /// Each of these three flags falls back to false when there is no base module or the
        /// nullable capability is unset.
        /// </summary>
        public bool HasAnlogInput { get { return _BaseModule == null ? false : _BaseModule.Properties.HasAnalogInput == null ? false : _BaseModule.Properties.HasAnalogInput.Value; } }
        public bool HasDisplay { get { return _BaseModule == null ? false : _BaseModule.Properties.HasDisplay == null ? false : _BaseModule.Properties.HasDisplay.Value; } }
        public bool HasIsd { get { return _BaseModule == null ? false : _BaseModule.Properties.HasIsd == null ? false : _BaseModule.Properties.HasIsd.Value; } }

        /// <summary>
        /// Any assignment runs the whole regeneration sequence, even when the value does not
        /// change. Execution order is updated from the function blocks and the safety outputs in
        /// module order. RegenerateBitIndexes reads _ExecutionOrderCalculator.OrderedBlocks, so
        /// that ordering has to be current before bit indexes are defined.
        /// </summary>
        public bool Regenerate
        {
            get => _Regenerate;
            set
            {
                _Regenerate = value;
                RegenerateLadderLogic();
                RegnerateSafetyOutputResponseTimes();
                _ExecutionOrderCalculator.Update(_FunctionBlocks, SafetyOutputsInModuleOrder);
                RegenerateCheckList();
            }
        }

        /// <summary>
        /// Gets/Sets IsFull which is true if no new inputs, outputs, or function blocks can be added.
        /// </summary>
        public bool IsFull
        {
            get { return _IsFull; }
            set
            {
                // Comparing first means listeners are told only about real transitions, so
                // repeated assignments of the same value cause no UI churn.
                if (_IsFull != value)
                {
                    _IsFull = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("IsFull"));
                }
            }
        }

        /// <summary>
        /// Gets/Sets IsEthercatAdded which is true if the Ethercat is added.
        /// </summary>
        public bool IsEthercatAdded
        {
            get { return _IsEthercatAdded; }
            // The setter is private because the flag is driven by AddNewEquipmentModule when an IO
            // module descriptor is added. It also shifts the insertion index that is given to
            // later modules.
            private set
            {
                if (_IsEthercatAdded != value)
                {
                    _IsEthercatAdded = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("IsEthercatAdded"));
                }
            }
        }

        /// <summary>
        /// Gets the project scan time in milliseconds or 1millisecond if project can't yet be calculated.
        /// </summary>
        /// <remarks>
        /// This number is not allowed to be set by the user.  It is calculated based upon project logic.
        /// Regeneration must properly occur prior to calling this property or the project scan time cache
        /// may be erroneous.
        /// </remarks>
        public int ScanTimeMsec
        {
            get { return _ScanTimeMsec; }
            private set
            {
                if (_ScanTimeMsec != value)
                {
                    _ScanTimeMsec = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("ScanTimeMsec"));
                }
            }
        }

        /// <summary>
        /// Gets FeatureID which is the currently required feature required to operate logic in this project.
        /// </summary>
        /// <remarks>
        /// This number is not allowed to be set by the user.  It is calculated based upon project logic.
        /// Regeneration must properly occur prior to calling this property or the feature ID cache
        /// may be erroneous.
        /// </remarks>
        public int FeatureID
        {
            get
            {
                return _FeatureID;
            }
            private set
            {
                if (value != _FeatureID)
                {
                    _FeatureID = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("FeatureID"));
                }
            }
        }


        /// <summary>
        /// Computes the minimum feature level the project logic needs, as the highest level any
        /// used feature demands, starting from 1. For example, a project with a Delay block and a
        /// PressControl block gives 1, then 2 for the Delay, then 4 for the PressControl, so the
        /// result is 4.
        /// </summary>
        public void FeatureIDRecalculate()
        {
            // An analog-input base module ends the calculation at level 1, and none of the feature
            // checks below are applied.
            if (HasAnlogInput)
            {
                FeatureID = 1;
                return;
            }

            var requiredfeatureid = 1;

            if (ProjectProperties.ProfinetEnabled != null && ProjectProperties.ProfinetEnabled.Value)
                requiredfeatureid = Math.Max(requiredfeatureid, 2);
            if (ProjectProperties.EthercatEnabled != null && ProjectProperties.EthercatEnabled.Value)
                requiredfeatureid = Math.Max(requiredfeatureid, 2);
            if (VirtualNonSafetyInputs.Count > 0)
                requiredfeatureid = Math.Max(requiredfeatureid, 2);
            if (FunctionBlocks.OfType<Delay>().Any())
                requiredfeatureid = Math.Max(requiredfeatureid, 2);
            if (FunctionBlocks.OfType<OneShot>().Any())
                requiredfeatureid = Math.Max(requiredfeatureid, 2);
            // Only the highest assigned virtual status output number matters here. For example, if
            // the numbers in use are 5 and 70, the maximum is 70, which is 64 or above, so level 2
            // is required. Outputs with no number assigned are filtered out before the maximum is
            // taken.
            if (VirtualStatusOutputs.Any())//虚拟输出 0-63 64-127
            {
                var highestNumber = VirtualStatusOutputs.Select((vso) => vso.Properties.VirtualStatusOutputNumber).Where(vsop => vsop != null).Select(vsop => vsop.Value).Max();
                if (highestNumber >= 64) requiredfeatureid = Math.Max(requiredfeatureid, 2);
            }
            if (StatusOutputs.Any(so => so.Type == ElementType.STATUS_OUTPUT_TRACK_FUNCTION_BLOCK))
                requiredfeatureid = Math.Max(requiredfeatureid, 2);
            if (FunctionBlocks.Any(so => so.Type == ElementType.FUNCTION_BLOCK_PRESS_CONTROL))
                requiredfeatureid = Math.Max(requiredfeatureid, 4);
            // OneShot blocks are checked twice. The earlier OfType check gives 2, but this type
            // check raises the level to 4, so any OneShot block means at least 4.
            if (FunctionBlocks.Any(so => so.Type == ElementType.FUNCTION_BLOCK_ONESHOT))
                requiredfeatureid = Math.Max(requiredfeatureid, 4);

            if (StatusOutputs.Any(so => so.Type == ElementType.STATUS_OUTPUT_TRACK_PRESS_FUNCTION_BLOCK))
                requiredfeatureid = Math.Max(requiredfeatureid, 4);
            if (VirtualStatusOutputs.Any(vso => vso.Type == ElementType.STATUS_OUTPUT_TRACK_FUNCTION_BLOCK))
                requiredfeatureid = Math.Max(requiredfeatureid, 2);
            if (FunctionBlocks.OfType<OR>().Any(lb => lb.Properties.InputClass != null && lb.Properties.InputClass.Value == InputClassType.RESET))
                requiredfeatureid = Math.Max(requiredfeatureid, 4);
            if (StatusOutputs.Any(so => so.Properties.FlashingRate != null && so.Properties.FlashingRate.Value != 0))
                requiredfeatureid = Math.Max(requiredfeatureid, 4);

            // Adds the level required by two-hand-control and MutingTHC wiring, which can be 1, 2
            // or 4 depending on _masterId.
            requiredfeatureid = Math.Max(requiredfeatureid, FeatureIDSC10Caculate());

            // These higher levels are reached only when _masterId is 2. ISD inputs give 5, an
            // added EtherCAT module gives 6, and Ethernet with CVE or LVE enabled gives 7.
            if (_masterId == 2)
            {
                if (HasISDInput())
                    requiredfeatureid = Math.Max(requiredfeatureid, 5);

                if (_IsEthercatAdded)
                    requiredfeatureid = Math.Max(requiredfeatureid, 6);

                if (IsEthernetEnabled)
                {
                    if (_EthernetProperties.EthernetSettings.CveEnabled || _EthernetProperties.EthernetSettings.LveEnabled)
                        requiredfeatureid = Math.Max(requiredfeatureid, 7);
                }
            }
            // When _masterId is 4, this replaces everything computed above with 2, even if a lower
            // or higher level was found.
            if (_masterId == 4)
                requiredfeatureid = 2;

            // Assigning through the private setter raises PropertyChanged only if the level
            // differs from the cached value.
            FeatureID = requiredfeatureid;
        }

        /// <summary>
        /// Returns the level needed for special wiring, and stops at the first match. It returns 4
        /// when _masterId is 2, or 2 otherwise, if a two-hand-control safety input feeds a relay
        /// safety output or a logic block, or if a logic block has an input fed by a MutingTHC
        /// block. Otherwise it returns 1.
        /// </summary>
        private int FeatureIDSC10Caculate()
        {
            foreach (var item in this._Inputs)
            {
                if (item is Element.SafetyInput)
                {
                    var si = item as Element.SafetyInput;
                    if (si.Type == ElementType.SAFETY_INPUT_TWO_HAND_CONTROL)
                    {
                        foreach (var outputnode in si.Properties.OutputNodes)
                        {
                            // The destinations are cast to InputNode in the foreach, so every
                            // destination of a two-hand-control output node is expected to be an
                            // InputNode.
                            foreach (Property.InputNode node in outputnode.Destinations)
                            {
                                if (node.Owner.Parent is RelaySafetyOutput || Rules.FunctionalDiagram.IsLogicBlock(node.Owner.Parent))
                                {
                                    if (_masterId == 2) return 4;
                                    return 2;
                                }
                            }
                        }
                    }
                }
            }

            // The second scan starts from the consumer side. It walks the connected sources of
            // each logic block's inputs and looks for a MutingTHC owner.
            foreach (var block in _FunctionBlocks)
            {
                if (CALVAVO.Model.Rules.FunctionalDiagram.IsLogicBlock(block))
                {
                    foreach (var input in block.Properties.InputNodes)
                    {
                        foreach (var source in input.ConnectedSources)
                        {
                            if (source.Node.Owner.Parent is CALVAVO.Model.FunctionBlock.MutingTHC)
                            {
                                if (_masterId == 2) return 4;
                                return 2;
                            }
                        }
                    }
                }
            }

            return 1;
        }








        /// <summary>
        /// Gets a list of all inputs in module order, that is, moving from the left-most module to the right-most module,
        /// while including all inputs of each module from left to right.
        /// </summary>
        public List<Input> InputsInModuleOrder
        {
            // A new list is built on every access by walking the modules in list order and then
            // each module's inputs. Callers that need it repeatedly should keep the result rather
            // than read the property in a loop.
            get
            {
                List<Input> orderedInputs = new List<Input>();
                foreach (Module module in _Modules)
                    foreach (Input input in module.Inputs)
                        orderedInputs.Add(input);
                return orderedInputs;
            }
        }

        /// <summary>
        /// Gets a list of all safety outputs in module order, that is, moving from the left-most module to the right-most module,
        /// while including all safety outputs of each module from left to right.
        /// </summary>
        public List<SafetyOutput> SafetyOutputsInModuleOrder
        {
            // Same walk as InputsInModuleOrder, but over safety outputs. Regenerate passes this
            // ordering to the execution order calculator.
            get
            {
                List<SafetyOutput> orderedOutputs = new List<SafetyOutput>();
                foreach (Module module in _Modules)
                    foreach (SafetyOutput safetyOutput in module.SafetyOutputs)
                        orderedOutputs.Add(safetyOutput);
                return orderedOutputs;
            }
        }

        /// <summary>
        /// Gets a list of all status outputs in module order, that is, moving from the left-most module to the right-most module,
        /// while including all status outputs of each module from left to right.
        /// </summary>
        public List<StatusOutput> StatusOutputsInModuleOrder
        {
            get
            {
                List<StatusOutput> orderedOutputs= new List<StatusOutput>();
                foreach (Module module in _Modules)
                    foreach (StatusOutput statusOutput in module.StatusOutputs)
                        orderedOutputs.Add(statusOutput);
                return orderedOutputs;
            }
        }

        /// <summary>
        /// Each access returns the result of CreateCopy on the static family defaults, rather than
        /// handing out the shared family object itself.
        /// </summary>
        public static Owner DefaultProjectProperties
        {
            get { return _FamilyProjectProperties.CreateCopy(); }
        }



        public static Owner DefaultEthernetProperties
        {
            get { return _FamilyEthernetProperties.CreateCopy(); }
        }


        /// <summary>
        /// Only PressControl blocks have their property values cleared. Every other function block
        /// type is left as it is.
        /// </summary>
        public void ClearFunctionBlockValues()
        {
            foreach (var el in FunctionBlocks)
            {
                if (el is PressControl) (el as PressControl).ClearPropertyValues();
            }
        }


        #endregion

        /// <summary>
        /// Returns true when the element's terminal user holds every terminal its circuit lists. A
        /// circuit with no terminals therefore counts as fully bound.
        /// </summary>
        private bool IsElementBoundToAllTerminals(IPhysicalElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            foreach (Terminal terminal in element.Properties.Circuit.TerminalsValue)
            {
                if (!element.TerminalUser.HasTerminal(terminal))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the parent module's terminals whether the output's whole circuit would still fit.
        /// It passes null as the second argument of WillCircuitFit.
        /// </summary>
        private bool AreAllSafetyOutputTerminalsAvailable(SafetyOutput safetyOutput)
        {
            if (safetyOutput == null)
                throw new ArgumentNullException("safetyOutput");

            return safetyOutput.ParentModule.Terminals.WillCircuitFit(safetyOutput.Properties.Circuit.CircuitValue, null);
        }

        /// <summary>
        /// Binds terminal idx to circuit pin idx for each index, so TerminalsValue and CircuitPins
        /// must line up one-to-one and CircuitPins must be at least as long. The availability check
        /// runs first, so a partial bind does not start when the circuit cannot fit.
        /// </summary>
        private void BindToAllSafetyOutputTerminals(SafetyOutput safetyOutput)
        {
            if (safetyOutput == null)
                throw new ArgumentNullException("safetyOutput");
            if (!AreAllSafetyOutputTerminalsAvailable(safetyOutput))
                throw new Exception("Attempt to consume safety output that lacks terminals");

            for (int idx = 0; idx < safetyOutput.Properties.Circuit.TerminalsValue.Count; ++idx)
                safetyOutput.TerminalUser.AddUsedTerminal(safetyOutput.Properties.Circuit.TerminalsValue[idx], safetyOutput.Properties.Circuit.CircuitValue.CircuitPins[idx]);
            // The module's full state is recomputed after the terminals change, so capacity flags
            // stay in step with terminal use.
            safetyOutput.ParentModule.UpdateIsFull();
        }

        /// <summary>
        /// Releasing is refused while the output is still partially connected in the functional
        /// diagram, so terminals are freed only for outputs that are no longer wired.
        /// </summary>
        private void ReleaseAllSafetyOutputTerminals(SolidStateSafetyOutput safetyOutput)
        {
            if (safetyOutput == null)
                throw new ArgumentNullException("safetyOutput");
            if (IsElementPartiallyConnected(safetyOutput))
                throw new Exception("Attempt to release safety output that functionally connected");

            for (int idx = 0; idx < safetyOutput.Properties.Circuit.TerminalsValue.Count; ++idx)
                safetyOutput.TerminalUser.RemoveUsedTerminal(safetyOutput.Properties.Circuit.TerminalsValue[idx]);
            safetyOutput.ParentModule.UpdateIsFull();
        }
        
        /// <summary>
        /// Copies a changed autoconfig or power-up acknowledge setting to every ISD device except
        /// the one whose channel index matches exclude. It does nothing when neither setting
        /// changed. Each update goes through HandleGenericPropertyChanges on a copied Owner rather
        /// than by editing the device in place.
        /// </summary>
        private void UpdateIsds(bool previousAutoconfig, bool currentAutoconfig, ISDDevice exclude, bool previousPowerupAck, bool currentPowerupAck)
        {
            if (previousAutoconfig == currentAutoconfig && previousPowerupAck == currentPowerupAck)
                return;

            List<ISDDevice> isds = _Inputs.OfType<ISDDevice>().Where((el) => el.Properties.ISDChannel.Index != exclude.Properties.ISDChannel.Index).ToList();
            if (isds != null)
            {
                foreach (ISDDevice isdDevice in isds)
                {
                    // Devices that already hold both current settings are skipped, so no redundant
                    // property change is applied to them.
                    if (isdDevice.Properties.ISDChannel.Autoconfig != currentAutoconfig || isdDevice.Properties.ISDChannel.PowerupAckRequired != currentPowerupAck)
                    {
                        Owner revisedProperties = isdDevice.Properties.CreateCopy();
                        if (isdDevice.Properties.ISDChannel.Autoconfig != currentAutoconfig)
                        {
                            List<ISDSensor> sensors = new List<ISDSensor>();
                            // When autoconfig changes, the sensor list is rebuilt. It holds one
                            // new ISDSensor if autoconfig was previously on, and is empty
                            // otherwise. The same call also sets the autoconfig and power-up
                            // flags.
                            if (previousAutoconfig) sensors.Add(new Property.ISDSensor());
                            revisedProperties.ISDChannel.SetValue(sensors, currentAutoconfig, currentAutoconfig, currentPowerupAck);
                        }
                        else
                        {
                            // Only the power-up acknowledge flag differs here, so the sensor list
                            // is kept as it is.
                            revisedProperties.ISDChannel.PowerupAckRequired = currentPowerupAck;
                        }
                        HandleGenericPropertyChanges(isdDevice.Properties, revisedProperties);
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes availability for each solid-state safety output on the module. An output
        /// stays available if it is already bound to all its terminals, or if its circuit would
        /// still fit in the free terminals. Relay outputs are not touched.
        /// </summary>
        private void UpdateSafetyOutputEnabledStates(Module parentModule)
        {
            foreach (SafetyOutput so in parentModule.SafetyOutputs)
            {
                if (so is SolidStateSafetyOutput)
                {
                    SolidStateSafetyOutput ss = so as SolidStateSafetyOutput;
                    bool prevAvail = ss.IsAvailable;
                    ss.IsAvailable = IsElementBoundToAllTerminals(ss) || AreAllSafetyOutputTerminalsAvailable(ss);
                    if (ss.IsAvailable == false)
                    {
                        // An unavailable output loses its reference entries on every functional
                        // page, so no page keeps pointing at its output nodes.
                        foreach (Property.OutputNode output in ss.Properties.OutputNodes)
                        {
                            foreach (Page page in FunctionalPages)
                            {
                                int row;
                                int column;
                                if (page.HasReferenceEntry(output, out row, out column))
                                    page.RemoveReferenceEntry(output, new GridPlacement(page, row, column));
                            }
                        }
                        // Properties are reset and the update event is fired only on the
                        // transition from available to unavailable. An output that was already
                        // unavailable is not reset again.
                        if (prevAvail)
                        {
                            foreach (IResettableProperty prop in ss.Properties.OfType<IResettableProperty>())
                                prop.ResetProperty(this);
                            ss.FireEventUpdated();
                        }
                    }
                }
            }
        }


        private void RegenerateBitIndexes()
        {
            // Bit indexes are assigned over the modules, the execution-ordered blocks and the
            // virtual non-safety inputs, so the ordered blocks must already be current.
            _BitIndexer.Define(_Modules, _ExecutionOrderCalculator.OrderedBlocks, _VirtualNonSafetyInputs);
        }

        #region 基础硬件
        #region Safety outputs
        /// <summary>
        /// Adds a new solid state safety output to the system, placing it into the database.
        /// The output is added to the grid page that best fits the content of the terminals.
        /// Any existing functional page referencing the newly added output will automatically update
        /// its GUI.
        /// </summary>
        /// <param name="descriptor">The descriptor of the safety output, which must describe a solid state safety output</param>
        /// <param name="initialProperties">The initial properties which must reference the parent module</param>
        /// <returns>A reference to the newly created solid state safety output.</returns>
        public SafetyOutput AddNewEquipmentSolidStateSafetyOutput(PhysicalElementDescriptor descriptor, Owner initialProperties)
        {
            SolidStateSafetyOutput output = null;
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");
            if (initialProperties == null)
                throw new ArgumentNullException("initialProperties");
            if (!(descriptor is SolidStateSafetyOutput.Descriptor))
                throw new Exception("invalid descriptor type specified");
            if (initialProperties.Module.Value == null)
                throw new Exception("Parent module not assigned during create of safety output");
            // Names must be unique within a module. The null third argument means no existing
            // element is excluded from the check.
            if (IsElementNameUsed(initialProperties.Module.Value, initialProperties.Name.Value, null))
                throw new Exception("Duplicate name within module detected");

            Module parent = initialProperties.Module.Value;
            // The descriptor must be one the parent module offers, which keeps an output from
            // being created on a module type that does not define it.
            if (parent.Descriptor.ElementDescriptors.Contains(descriptor) == false)
                throw new Exception("Descriptor was not found");

            output = new SolidStateSafetyOutput(descriptor as SolidStateSafetyOutput.Descriptor, parent, initialProperties);

            parent.AddNewSafetyOutput(output, parent.SafetyOutputs.Count);
            _SafetyOutputs.Add(output);
            _FunctionalElements.Add(output);

            output.Properties.MasterLocation.Value.Page.AddElementEntry(output, output.Properties.MasterLocation.Value);
            return output;
        }


        /// <summary>
        /// Adds a new relay safety output to the system, placing it into the database.
        /// The output is added to the grid page that best fits the content of the terminals.
        /// Any existing functional page referencing the newly added output will automatically update
        /// its GUI.
        /// </summary>
        /// <param name="descriptor">The descriptor of the safety output, which must describe a relay safety output</param>
        /// <param name="initialProperties">The initial properties which must reference the parent module</param>
        /// <returns>A reference to the newly created relay safety output.</returns>
        public SafetyOutput AddNewEquipmentRelaySafetyOutput(PhysicalElementDescriptor descriptor, Owner initialProperties)
        {
            RelaySafetyOutput output = null;
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");
            if (initialProperties == null)
                throw new ArgumentNullException("initialProperties");
            if (!(descriptor is RelaySafetyOutput.Descriptor))
                throw new Exception("invalid descriptor type specified");
            if (initialProperties.Module.Value == null)
                throw new Exception("Parent module not assigned during create of safety output");
            if (IsElementNameUsed(initialProperties.Module.Value, initialProperties.Name.Value, null))
                throw new Exception("Duplicate name within module detected");

            Module parent = initialProperties.Module.Value;
            if (parent.Descriptor.ElementDescriptors.Contains(descriptor) == false)
                throw new Exception("Descriptor was not found");

            output = new RelaySafetyOutput(descriptor as RelaySafetyOutput.Descriptor, parent, initialProperties);

            parent.AddNewSafetyOutput(output, parent.SafetyOutputs.Count);
            _SafetyOutputs.Add(output);
            _FunctionalElements.Add(output);

            output.Properties.MasterLocation.Value.Page.AddElementEntry(output, output.Properties.MasterLocation.Value);
            return output;
        }


        /// <summary>
        /// Deletes a safety output, removing it from the database.
        /// Any existing functional page referencing the deleted element will automatically update
        /// its GUI.
        /// </summary>
        /// <param name="safetyOutput">The safety output to delete</param>
        private void DeleteSafetyOutput(SafetyOutput safetyOutput)
        {
            List<VirtualStatusOutput> deletionList = new List<VirtualStatusOutput>();
            List<StatusOutput> statusoutputdeleteList = new List<StatusOutput>();

            if (safetyOutput == null)
                throw new ArgumentNullException("safetyOutput");

            DisconnectFunctionalElement(safetyOutput);

            // Matches are collected first and deleted afterwards, so the deletion calls do not run
            // inside the enumeration of _VirtualStatusOutputs. The Contains check keeps the list
            // free of duplicates.
            foreach (VirtualStatusOutput vso in _VirtualStatusOutputs)
            {
                if (vso.Properties.SafetyOutputSelector != null && vso.Properties.SafetyOutputSelector.Value == safetyOutput && !deletionList.Contains(vso))
                    deletionList.Add(vso);
            }
            foreach (VirtualStatusOutput del in deletionList)
                DeleteVirtualStatusOutput(del);

            bool vsoColRemoved = false;
            // A safety output can occupy more than one virtual status output column. Every
            // matching slot is set to null, and a single notification is raised afterwards.
            for (int idx=0; idx<Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUT_COLUMNS; ++idx)
            {
                if (_VirtualStatusOutputColumns[idx] == safetyOutput)
                {
                    _VirtualStatusOutputColumns[idx] = null;
                    vsoColRemoved = true;
                }
            }

            if (vsoColRemoved && PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("VirtualStatusOutputColumns"));

            // Status outputs whose selector names this output are deleted along with it, again
            // collected before deletion.
            foreach (StatusOutput so in _StatusOutputs)
            {
                if (so.Properties.SafetyOutputSelector != null && so.Properties.SafetyOutputSelector.Value == safetyOutput && !statusoutputdeleteList.Contains(so))
                    statusoutputdeleteList.Add(so);
            }
            foreach (StatusOutput so in statusoutputdeleteList)
                DeleteEquipmentElement(so);

            RemoveAllFunctionalPageReferences(safetyOutput);
            // The module is told whether the output held all its terminals, so it can release them
            // correctly.
            safetyOutput.ParentModule.RemoveSafetyOutput(safetyOutput, IsElementBoundToAllTerminals(safetyOutput));
            // Failing to find the output in either project list is treated as an internal
            // inconsistency and raises an exception.
            if (!_FunctionalElements.Remove(safetyOutput))
                throw new Exception("Interal 1 error removing safety output during delete module");
            if (!_SafetyOutputs.Remove(safetyOutput))
                throw new Exception("Internal 2 error removing safety outy during delete module");
        }
        #endregion

        #region Safety modules

        /// <summary>
        /// Adds a new module to the controller.
        /// </summary>
        /// <param name="descriptor">The module descriptor</param>
        /// <param name="initialProperties">The project properties</param>
        /// <param name="autoCreateOutputs">Specifies if the outputs of this module should be automatically added to the controller.  The default is true.</param>
        /// <returns>A reference to the newly created module.</returns>
        public Module AddNewEquipmentModule(ModuleDescriptor descriptor, Owner initialProperties, bool autoCreateOutputs)
        {
            if (!IsExpandable)
                throw new Exception("Attempt to add module to non-expandable base controller");
            // _Modules[0] is treated as the base module. With an expandable Ethernet base the
            // limit is MAXIMUM_MODULES + 1. For example, a limit constant of 6 would allow a
            // seventh module.
            int maxModule = (_Modules[0].Properties.IsExpandable.Value && _Modules[0].Properties.HasEthernet.Value) ? Constants.MAXIMUM_MODULES+1 : Constants.MAXIMUM_MODULES;
            if (_Modules.Count >= maxModule)
                throw new Exception("Attempt to add module when alredy full");
            foreach (ModuleDescriptor modDesc in _ModuleDescriptors)
            {
                if (modDesc == descriptor)
                {
                    // The change handle is disposed when the block is left, including through the
                    // return inside it.
                    using (ChangeManager.CreateChangeHandle())
                    {
                        // An EtherCAT module sits at position 1, so once one has been added the
                        // next index is one less than the count. For example, with modules [base,
                        // EtherCAT, A], the new module gets index 2. An EtherCAT module itself is
                        // created with index -1.
                        int index = _IsEthercatAdded ? _Modules.Count-1:_Modules.Count;
                        index = modDesc.ModuleType == ModuleType.ETHERCAT ? -1 : index;
                        Module newModule = modDesc.CreateModule(descriptor, index, initialProperties, autoCreateOutputs);
                        if (modDesc.ModuleType == ModuleType.ETHERCAT)
                        {
                            // EtherCAT modules go directly after the base module. Every other
                            // module is appended at the end.
                            _Modules.Insert(1, newModule);
                        }
                        else
                        {
                            _Modules.Add(newModule);
                        }
                        _TerminalOwners.Add(newModule);
                        if (autoCreateOutputs && newModule is OutputModule)
                        {
                            var newOutModule = newModule as OutputModule;
                            Page currentPage = null;
                            int outputIndex = 0;
                            foreach (SafetyOutput output in newOutModule.SafetyOutputs)
                            {
                                // Outputs are placed two per page. Each even index looks for the
                                // first page whose last column is empty, and adds a new page if
                                // none is found. For example, outputs 0 and 1 share page P, and
                                // outputs 2 and 3 go to the next page with a free last column.
                                if (outputIndex % 2 == 0)
                                {
                                    currentPage = null;
                                    foreach (Page page in _FunctionalPages)
                                    {
                                        if (page.IsColumnEmpty(Constants.FUNCTIONAL_DIAGRAM_COLUMNS - 1))
                                        {
                                            currentPage = page;
                                            break;
                                        }
                                    }
                                    if (currentPage == null)
                                    {
                                        currentPage = AddNewFunctionalPage();
                                    }
                                }
                                output.Properties.MasterLocation.Value.Page = currentPage;
                                // An even index goes to row 0 and an odd index goes to row
                                // FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK * 2. Both are placed in the
                                // last diagram column.
                                output.Properties.MasterLocation.Value.Row = (outputIndex % 2) * (Constants.FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK * 2);
                                output.Properties.MasterLocation.Value.Column = Constants.FUNCTIONAL_DIAGRAM_COLUMNS - 1;
                                // Auto-created outputs are renamed with the next free name in the
                                // new module that uses the default prefix, which avoids duplicate
                                // names within the module.
                                output.Properties.Name.Value = GetNextAvailableElementName(newOutModule, output.Properties.Name.DefaultPrefix);
                                _SafetyOutputs.Add(output);
                                _FunctionalElements.Add(output);
                                currentPage.AddElementEntry(output, output.Properties.MasterLocation.Value);
                                ++outputIndex;
                            }
                        }
                        // Adding an IO module descriptor marks EtherCAT as added, and switches the
                        // project properties to EtherCAT enabled with Profinet disabled through
                        // UpdateProjectProperties.
                        if (descriptor is IOModuleDescriptor)
                        {
                            IsEthercatAdded = true;
                            Owner newproperty = ProjectProperties.CreateCopy();
                            newproperty.ProfinetEnabled.Value = false;
                            newproperty.EthercatEnabled.Value = true;
                            UpdateProjectProperties(newproperty);
                        }
                        // IsFull is only ever set to true here. Clearing it is left to other code.
                        if (_Modules.Count >= maxModule)
                        {
                            IsFull = true;
                        }

                        return newModule;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a new module to the controller.
        /// </summary>
        /// <param name="descriptor">The module descriptor</param>
        /// <param name="initialProperties">The project properties</param>
        /// <returns>A reference to the newly created module.</returns>
        public Module AddNewEquipmentModule(ModuleDescriptor descriptor, Owner initialProperties)
        {
            return AddNewEquipmentModule(descriptor, initialProperties, true);
        }

        #endregion

        #endregion
    }


}
