/*
 * Splits a two-channel solid-state safety output into separate A and B outputs, and joins such a
 * pair back into one output. Both operations rebuild the name, circuit definition, terminals,
 * module order and page placement inside a single change handle. The file also answers
 * connectivity questions: whether an element has any connection, whether every node meets its
 * minimum requirements, and whether a safety output traces back properly through blocks. It also
 * collects the upstream inputs feeding an element, each with a response-time-exempt flag. Private
 * helpers keep the master list _FunctionalConnections and page references in step. When a
 * connection is added, they also link press-control blocks to their child blocks.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Property;
using CALVAVO.Model.StatusOutputs;
using CALVAVO.Model.Terminals;
using Input = CALVAVO.Model.Element.Input;
using Base = CALVAVO.Model.Element.Base;
using Block = CALVAVO.Model.Element.Block;

namespace CALVAVO.Model {
    public partial class Project : INotifyPropertyChanged {

        #region Technology methods

        /// <summary>
        /// Throws if IsSafetyOutputSplitable rejects the output, and returns true otherwise. The
        /// original is replaced by two SolidStateSafetyOutput objects. Part A takes terminal 0, the
        /// original grid cell and the original module index. Part B takes terminal 1, sits one
        /// block lower in the same column, and takes the next module index.
        /// </summary>
        public bool SplitSafetyOutput(SafetyOutput safetyOutput) {
            if (!IsSafetyOutputSplitable(safetyOutput)) { throw new Exception("Attempt to split unsplitable safety output"); }
            // The delete and both creates all run inside one ChangeHandle from ChangeManager,
            // disposed when this block ends.
            using (ChangeHandle change = ChangeManager.CreateChangeHandle()) {
                // This 'as' cast is not null-checked, yet MasterLocation and Circuit are read
                // through it below, so the argument must be a SolidStateSafetyOutput.
                SolidStateSafetyOutput solidsafetyOutput = safetyOutput as SolidStateSafetyOutput;
                Module parentModule = safetyOutput.ParentModule;
                // Name, circuit, location, terminals and module index are all read here, before
                // DeleteSafetyOutput. Both new parts are built from these values once the original
                // is gone.
                string safetyOutputName = safetyOutput.Properties.Name.Value;
                CircuitDefinition templateCircuitDefinition = safetyOutput.Properties.Circuit.CircuitValue;
                Page parentPage = solidsafetyOutput.Properties.MasterLocation.Value.Page;
                int parentRow = solidsafetyOutput.Properties.MasterLocation.Value.Row;
                int parentColumn = solidsafetyOutput.Properties.MasterLocation.Value.Column;
                // Indices 0 and 1 are read from this list later, so the original circuit must
                // carry at least two terminals.
                List<Terminals.Terminal> parentTerminals = solidsafetyOutput.Properties.Circuit.TerminalsValue;
                // Part A is inserted at this index and part B at this index plus one, so the pair
                // takes the original's slot in the module's order.
                int safetyOutputIndex = parentModule.SafetyOutputs.IndexOf(safetyOutput);

                DeleteSafetyOutput(safetyOutput);
                Property.Owner safetyOutputProperties = null;
                List<Terminals.Terminal> safetyOutputTerminals = null;
                SolidStateSafetyOutput safetyOutputObject = null;
                #region Create the new first part
                // Each part gets its own fresh copy of the family properties; the second part
                // makes another copy rather than reusing this one.
                safetyOutputProperties = SolidStateSafetyOutput.FamilyProperties.CreateCopy();
                safetyOutputTerminals = new List<Terminals.Terminal>();
                // Derives the name from the original with an 'A' postfix. If that candidate is
                // already used in the module, FindAvailableName tries "_2", "_3" and so on in
                // place of the 'A'.
                safetyOutputProperties.Name.Value = FindAvailableName(safetyOutputName, 'A', safetyOutputProperties.Name.MaximumLength, parentModule);
                safetyOutputProperties.Module.Value = parentModule;

                safetyOutputTerminals.Add(parentTerminals[0]);
                //Assign circuit A type
                switch (templateCircuitDefinition.Type) {
                    case CircuitType.SOLID_STATE_OUTPUT_1AB:
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput1A, safetyOutputTerminals);
                        break;
                    case CircuitType.SOLID_STATE_OUTPUT_2AB:
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput2A, safetyOutputTerminals);
                        break;
                    case CircuitType.SOLID_STATE_OUTPUT_3AB:
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput3A, safetyOutputTerminals);
                        break;
                    case CircuitType.SOLID_STATE_OUTPUT_4AB:
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput4A, safetyOutputTerminals);
                        break;
                    default:
                        throw new Exception("Invalid solid state output circuit type detected");
                }

                GridPlacement placement = null;
                placement = new GridPlacement();
                placement.Page = parentPage;
                placement.Row = parentRow;
                placement.Column = parentColumn;

                // The placement is stored on the properties before construction, and the same
                // object is then registered on the page.
                safetyOutputProperties.MasterLocation.Value = placement;
                safetyOutputObject = new SolidStateSafetyOutput(SolidStateSafetyOutput._FamilyDescriptor, parentModule, safetyOutputProperties);
                // The new part is registered in four places: the module (at a fixed index), the
                // project's safety output and functional element lists, and the page grid.
                parentModule.AddNewSafetyOutput(safetyOutputObject, safetyOutputIndex);
                this._SafetyOutputs.Add(safetyOutputObject);
                this._FunctionalElements.Add(safetyOutputObject);
                parentPage.AddElementEntry(safetyOutputObject, placement);
                #endregion
                #region Create the new second part
                safetyOutputProperties = SolidStateSafetyOutput.FamilyProperties.CreateCopy();
                safetyOutputTerminals = new List<Terminals.Terminal>();
                // Uses the same naming scheme as part A, with a 'B' postfix.
                safetyOutputProperties.Name.Value = FindAvailableName(safetyOutputName, 'B', safetyOutputProperties.Name.MaximumLength, parentModule);
                safetyOutputProperties.Module.Value = parentModule;

                // Part B takes the second terminal of the original circuit.
                safetyOutputTerminals.Add(parentTerminals[1]);
                //Assign circuit B type
                switch (templateCircuitDefinition.Type) {
                    case CircuitType.SOLID_STATE_OUTPUT_1AB:
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput1B, safetyOutputTerminals);
                        break;
                    case CircuitType.SOLID_STATE_OUTPUT_2AB:
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput2B, safetyOutputTerminals);
                        break;
                    case CircuitType.SOLID_STATE_OUTPUT_3AB:
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput3B, safetyOutputTerminals);
                        break;
                    case CircuitType.SOLID_STATE_OUTPUT_4AB:
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput4B, safetyOutputTerminals);
                        break;
                    default:
                        throw new Exception("Invalid solid state output circuit type detected");
                }

                placement = new GridPlacement();
                placement.Page = parentPage;
                // With the original at row 10, part B lands at row 10 +
                // FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK in the same column. JoinSafetyOutput relies on
                // this layout when it moves a joined B part back up.
                placement.Row = parentRow + Constants.FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK;
                placement.Column = parentColumn;

                safetyOutputProperties.MasterLocation.Value = placement;
                safetyOutputObject = new SolidStateSafetyOutput(SolidStateSafetyOutput._FamilyDescriptor, parentModule, safetyOutputProperties);
                // Goes directly after part A, which was inserted at safetyOutputIndex.
                parentModule.AddNewSafetyOutput(safetyOutputObject, safetyOutputIndex + 1);
                this._SafetyOutputs.Add(safetyOutputObject);
                this._FunctionalElements.Add(safetyOutputObject);
                parentPage.AddElementEntry(safetyOutputObject, placement);
              #endregion
            }
            // Only reached without an exception; every failure path throws instead of returning
            // false.
            return true;
        }

        /// <summary>
        /// Joins a single-channel part with the partner found by the module's
        /// LookupOtherSafetyOutput, and throws if there is no partner or the join is not allowed.
        /// Both parts are deleted, ModuleTerminalsReleased is raised, and one two-channel output is
        /// created. Its terminals are always ordered A then B, whichever half was passed in.
        /// </summary>
        public bool JoinSafetyOutput(SafetyOutput safetyOutput) {
            if (!IsSafetyOutputJoinable(safetyOutput)) { throw new Exception("Attempt to join unjoinable safety output"); }
            SolidStateSafetyOutput firstSafetyOutput = safetyOutput as SolidStateSafetyOutput;
            // The partner is looked up before the change handle opens, so a missing partner throws
            // without any edits being made.
            SolidStateSafetyOutput secondSafetyOutput = safetyOutput.ParentModule.LookupOtherSafetyOutput(firstSafetyOutput);
            if (secondSafetyOutput == null) { throw new Exception("The safety output used to join does not have a matching other safety output"); }

            using (ChangeHandle change = ChangeManager.CreateChangeHandle()) {
                GridPlacement placement;
                List<Terminals.Terminal> firstPartTerminals;
                List<Terminals.Terminal> secondPartTerminals;
                Module parentModule = safetyOutput.ParentModule;
                string safetyOutputName = safetyOutput.Properties.Name.Value;
                // The passed part's circuit type decides three things: the digit in the new name,
                // the order of the terminals, and whether the row shifts up.
                CircuitDefinition templateCircuitDefinition = safetyOutput.Properties.Circuit.CircuitValue;
                Page parentPage = firstSafetyOutput.Properties.MasterLocation.Value.Page;
                int parentRow = firstSafetyOutput.Properties.MasterLocation.Value.Row;
                int parentColumn = firstSafetyOutput.Properties.MasterLocation.Value.Column;
                firstPartTerminals = firstSafetyOutput.Properties.Circuit.TerminalsValue;
                secondPartTerminals = secondSafetyOutput.Properties.Circuit.TerminalsValue;
                // Both indices are taken before deletion and used below to place the joined output
                // at the lower of the two positions.
                int firstPartIndex = parentModule.SafetyOutputs.IndexOf(safetyOutput);
                int secondPartIndex = parentModule.SafetyOutputs.IndexOf(secondSafetyOutput);

                DeleteSafetyOutput(safetyOutput);
                DeleteSafetyOutput(secondSafetyOutput);
                // Raised after both deletions and before the joined output is created, still
                // inside the change handle. SplitSafetyOutput does not raise this event.
                FireEventModuleTerminalsReleased(parentModule);

                Property.Owner safetyOutputProperties = null;
                List<Terminals.Terminal> safetyOutputTerminals = null;
                SolidStateSafetyOutput safetyOutputObject = null;
                safetyOutputProperties = SolidStateSafetyOutput.FamilyProperties.CreateCopy();
                safetyOutputTerminals = new List<Terminals.Terminal>();
                safetyOutputProperties.Module.Value = parentModule;

                switch (templateCircuitDefinition.Type) {
                    case CircuitType.SOLID_STATE_OUTPUT_1A:
                        // The name is built fresh from "SO" and the circuit digit, not from the
                        // parts' names. For example, a 1A part yields "SO" postfixed with '1', or
                        // "_2" and so on if that candidate is taken.
                        safetyOutputProperties.Name.Value = FindAvailableName("SO", '1', safetyOutputProperties.Name.MaximumLength, parentModule);
                        // The passed part is channel A here, so its terminal comes first and the
                        // partner's second.
                        safetyOutputTerminals.Add(firstPartTerminals[0]);
                        safetyOutputTerminals.Add(secondPartTerminals[0]);
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput1AB, safetyOutputTerminals);
                        break;
                    case CircuitType.SOLID_STATE_OUTPUT_1B:
                        safetyOutputProperties.Name.Value = FindAvailableName("SO", '1', safetyOutputProperties.Name.MaximumLength, parentModule);
                        // The passed part is channel B, so the partner's terminal (channel A) goes
                        // first. This keeps the order A, B.
                        safetyOutputTerminals.Add(secondPartTerminals[0]);
                        safetyOutputTerminals.Add(firstPartTerminals[0]);
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput1AB, safetyOutputTerminals);
                        // Moves the joined output up one block to where SplitSafetyOutput places
                        // part A. For example, a B part at row 10 gives a joined output at row 10
                        // minus FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK.
                        parentRow -= Constants.FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK;
                        break;
                    case CircuitType.SOLID_STATE_OUTPUT_2A:
                        safetyOutputProperties.Name.Value = FindAvailableName("SO", '2', safetyOutputProperties.Name.MaximumLength, parentModule);
                        safetyOutputTerminals.Add(firstPartTerminals[0]);
                        safetyOutputTerminals.Add(secondPartTerminals[0]);
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput2AB, safetyOutputTerminals);
                        break;
                    case CircuitType.SOLID_STATE_OUTPUT_2B:
                        safetyOutputProperties.Name.Value = FindAvailableName("SO", '2', safetyOutputProperties.Name.MaximumLength, parentModule);
                        safetyOutputTerminals.Add(secondPartTerminals[0]);
                        safetyOutputTerminals.Add(firstPartTerminals[0]);
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput2AB, safetyOutputTerminals);
                        parentRow -= Constants.FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK;
                        break;
                    case CircuitType.SOLID_STATE_OUTPUT_3A:
                        safetyOutputProperties.Name.Value = FindAvailableName("SO", '3', safetyOutputProperties.Name.MaximumLength, parentModule);
                        safetyOutputTerminals.Add(firstPartTerminals[0]);
                        safetyOutputTerminals.Add(secondPartTerminals[0]);
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput3AB, safetyOutputTerminals);
                        break;
                    case CircuitType.SOLID_STATE_OUTPUT_3B:
                        safetyOutputProperties.Name.Value = FindAvailableName("SO", '3', safetyOutputProperties.Name.MaximumLength, parentModule);
                        safetyOutputTerminals.Add(secondPartTerminals[0]);
                        safetyOutputTerminals.Add(firstPartTerminals[0]);
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput3AB, safetyOutputTerminals);
                        parentRow -= Constants.FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK;
                        break;
                    case CircuitType.SOLID_STATE_OUTPUT_4A:
                        safetyOutputProperties.Name.Value = FindAvailableName("SO", '4', safetyOutputProperties.Name.MaximumLength, parentModule);
                        safetyOutputTerminals.Add(firstPartTerminals[0]);
                        safetyOutputTerminals.Add(secondPartTerminals[0]);
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput4AB, safetyOutputTerminals);
                        break;
                    case CircuitType.SOLID_STATE_OUTPUT_4B:
                        safetyOutputProperties.Name.Value = FindAvailableName("SO", '4', safetyOutputProperties.Name.MaximumLength, parentModule);
                        safetyOutputTerminals.Add(secondPartTerminals[0]);
                        safetyOutputTerminals.Add(firstPartTerminals[0]);
                        safetyOutputProperties.Circuit.SetValue(CircuitDefinition.SolidStateOutput4AB, safetyOutputTerminals);
                        parentRow -= Constants.FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK;
                        break;
                    default:
                        throw new Exception("Invalid solid state output circuit type detected");
                }

                // The column always comes from the passed part; only the row is adjusted, by the B
                // cases.
                placement = new GridPlacement();
                placement.Page = parentPage;
                placement.Row = parentRow;
                placement.Column = parentColumn;

                safetyOutputProperties.MasterLocation.Value = placement;

                safetyOutputObject = new SolidStateSafetyOutput(SolidStateSafetyOutput._FamilyDescriptor, parentModule, safetyOutputProperties);
                // The joined output takes the smaller of the two captured indices, so parts at 3
                // and 4 give index 3 whichever was passed. Equal indices throw.
                if (firstPartIndex < secondPartIndex) {
                    parentModule.AddNewSafetyOutput(safetyOutputObject, firstPartIndex);
                } else if (firstPartIndex > secondPartIndex) {
                    parentModule.AddNewSafetyOutput(safetyOutputObject, secondPartIndex);
                } else {
                    throw new Exception("The safety outputs being joined had the same index");
                }
                this._SafetyOutputs.Add(safetyOutputObject);
                this._FunctionalElements.Add(safetyOutputObject);
                parentPage.AddElementEntry(safetyOutputObject, placement);
            }
            return true;
        }

        /// <summary>
        /// Builds the set of taken names from the module's inputs, status outputs and safety
        /// outputs. With no module given, it uses the project's function blocks instead. It returns
        /// the first free candidate: proposedName with the postfix character, then with "_2", "_3",
        /// and so on. Any exception returns proposedName, which may already be truncated.
        /// </summary>
        private string FindAvailableName(string proposedName, char postfix, int maxLength, Module physicalModule = null) {
            try {
                List<string> usedNames;
                if (physicalModule != null) {
                    usedNames = physicalModule.Inputs.Select(fb => fb.Properties.Name.Value).ToList();
                    usedNames.AddRange(physicalModule.StatusOutputs.Select(ele => ele.Properties.Name.Value));
                    usedNames.AddRange(physicalModule.SafetyOutputs.Select(ele => ele.Properties.Name.Value));
                } else {
                    usedNames = this.FunctionBlocks.Select(fb => fb.Properties.Name.Value).ToList();
                }

                // A name at or over the limit is cut to maxLength minus 2 characters, leaving room
                // for a postfix. With maxLength 8, "SAFEOUT1" becomes "SAFEOU".
                if (proposedName.Length >= maxLength) {
                    proposedName = proposedName.Substring(0, maxLength - 2);
                }

                string postfixStr = postfix.ToString();

                int index = 2;
                // Each pass rebuilds the candidate through PostfixWithinBounds and compares it
                // exactly. After a collision the postfix is replaced outright: the 'A' becomes
                // "_2", not "A_2". The post-increment makes the next try "_3".
                while (usedNames.Any(s => s == proposedName.PostfixWithinBounds(postfixStr, maxLength))) {
                    postfixStr = "_" + index++.ToString();
                }

                return proposedName.PostfixWithinBounds(postfixStr, maxLength);
            }
            catch(Exception) {
                return proposedName;
            }
        }

        public event EventHandler<ModuleTerminalsUsedEventArgs> ModuleTerminalsUsed;
        private void FireEventModuleTerminalsUsed(Module parentModule) {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invoke.
            EventHandler<ModuleTerminalsUsedEventArgs> evt = ModuleTerminalsUsed;
            if (evt != null) { evt(this, new ModuleTerminalsUsedEventArgs(parentModule)); }
        }

        public event EventHandler<ModuleTerminalsReleasedEventArgs> ModuleTerminalsReleased;
        private void FireEventModuleTerminalsReleased(Module parentModule) {
            // Same copy-then-check pattern as the used event.
            EventHandler<ModuleTerminalsReleasedEventArgs> evt = ModuleTerminalsReleased;
            if (evt != null) { evt(this, new ModuleTerminalsReleasedEventArgs(parentModule)); }
        }

        /// <summary>
        /// Returns true as soon as one tracking status output or one virtual status output has its
        /// InputSelector set to searchElement. It returns false when none match, including when
        /// both lists are empty.
        /// </summary>
        public bool IsInputElementTrackedByStatusOutputOrVirtualStatusOutput(Input searchElement) {
            foreach (StatusOutput entry in this._StatusOutputs) {
                // Only status outputs that implement TrackInput are compared; all other status
                // outputs are skipped.
                if (entry is TrackInput) {
                    if (entry.Properties.InputSelector.Value == searchElement) { return true; }
                }
            }
            foreach (VirtualStatusOutput entry in this._VirtualStatusOutputs) {
                // There is a subtle bug here where virtual status outputs who don't have an input
                // selector (has-bit evaluator for example) will not be included. This is done to
                // control the flow in the only routing check which calls this.
                if (entry.Properties.InputSelector != null) {
                    if (entry.Properties.InputSelector.Value == searchElement) { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// True if the element has at least one connection on either side: an input node with a
        /// connected source or an output node with a destination. An element with no nodes, or with
        /// no connections at all, gives false. Null throws.
        /// </summary>
        public bool IsElementPartiallyConnected(Base element) {
            if (element == null) { throw new ArgumentNullException("element"); }
            foreach (Property.InputNode entry in element.Properties.InputNodes) {
                if (entry.ConnectedSourcesCount > 0) { return true; }
            }
            foreach (OutputNode entry in element.Properties.OutputNodes) {
                if (entry.Destinations.Count > 0) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Sets one flag per side and maps the pair to a RoutingStatus. Inputs fail if any input
        /// node misses its minimum connection requirement. Outputs fail on the first output node
        /// that misses its requirement and is not excused. An element with no nodes is VALID.
        /// </summary>
        public RoutingStatus IsElementProperlyConnected(Base element) {
            bool noInputsRouted = false;
            bool noOutputsRouted = false;

            if (element == null) { throw new ArgumentNullException("element"); }
            foreach (Property.InputNode entry in element.Properties.InputNodes) {
                if (!entry.MeetsMinimumConnectionRequirements()) {
                    noInputsRouted = true;
                    break;
                }
            }
            foreach (Property.OutputNode entry in element.Properties.OutputNodes) {
                if (!entry.MeetsMinimumConnectionRequirements()) {
                    // A failing output node is excused in two cases. An IManualReset element is
                    // excused when it has at least one reset option. An IOnOff element is excused
                    // when its input element is tracked by a status output. Because of the
                    // else-if, an element implementing both is judged only as IManualReset.
                    if (element is IManualReset) {
                        // 'continue' moves on to the next output node, so other failing nodes on
                        // the same element are still checked.
                        if (element.Properties.ResetOptions.Value.Count > 0) { continue; }
                    } else if (element is IOnOff) {
                        IOnOff onOffElement = element as IOnOff;
                        if (IsInputElementTrackedByStatusOutputOrVirtualStatusOutput(onOffElement.AsInputElement)) { continue; }
                    }
                    noOutputsRouted = true;
                    break;
                }
            }
            // Example: an unconnected input node and fully routed outputs set only noInputsRouted,
            // giving INVALID_MISSING_INPUTS.
            if (noInputsRouted & noOutputsRouted) {
                return RoutingStatus.INVALID_MISSING_INPUTS_AND_OUTPUTS;
            } else if (noInputsRouted && !noOutputsRouted) {
                return RoutingStatus.INVALID_MISSING_INPUTS;
            } else if (!noInputsRouted && noOutputsRouted) {
                return RoutingStatus.INVALID_MISSING_OUTPUTS;
            }
            return RoutingStatus.VALID;
        }

        /// <summary>
        /// The element itself must be VALID. Then, for every visible input node, each connected
        /// source that has input nodes must pass the same test recursively. Sources without input
        /// nodes end that branch as passing. Hidden input nodes are not followed. The first failure
        /// anywhere returns false.
        /// </summary>
        public bool IsElementProperlyConnectedBackToInputs(Base element) {
            if (element == null) { throw new ArgumentNullException("element"); }
            // This precondition is why the recursive call below is guarded by the source's
            // input-node count.
            if (element.Properties.InputNodes.Count <= 0) { throw new Exception("Call not allowed on elements without input nodes"); }
            if (IsElementProperlyConnected(element) != RoutingStatus.VALID) { return false; }
            foreach (InputNode inputNode in element.Properties.InputNodes) {
                if (inputNode.Visibility == NodeVisibility.Visible) {
                    foreach (InputNode.Source connectedInput in inputNode.ConnectedSources) {
                        // The guard checks the source's property owner, whose Parent is the
                        // element passed to the recursive call, so that call never hits the
                        // no-input-nodes exception.
                        if (connectedInput.Node.Owner.InputNodes.Count > 0) {
                            if (!IsElementProperlyConnectedBackToInputs(connectedInput.Node.Owner.Parent)) { return false; }
                        }
                    }
                }
            }
            return true;
        }

        public bool IsSafetyOutputFullyConnectedBackToInputs(SafetyOutput safetyOutput) {
            if (safetyOutput == null) { throw new ArgumentNullException("safetyOutput"); }
            // Adds a null check under its own parameter name, then defers to the general element
            // test, which also requires the safety output to have input nodes.
            return IsElementProperlyConnectedBackToInputs(safetyOutput);
        }

        public void ReverseDetectedConnectedInputs(
            /* entry point element, such as safety output */
            Base startingElement,
            /* we add detected contributors to the following list */
            ref List<InputContributor> contributors,
            /* keep track if this is an exempt path or not; n.b. non-n:1 esp bitfield or has-bit outputs
             * are exempt from response time calculations and thus cannot be responsible for failure
             * to meet response time calcs (this includes safety blocks upstream of these outputs) */
            bool responseTimeExempt,
            /* include non-safety inputs in final list of inputs */
            bool includeNonSafetyInputs = false) {

            // The element must have input nodes and the list must exist. Recursion only enters
            // Blocks reached through input nodes, and each recursive call repeats these checks.
            if (startingElement == null) { throw new ArgumentNullException("startingElement"); }
            if (startingElement.Properties.InputNodes.Count <= 0) { throw new Exception("Call not allowed on elements without input nodes"); }
            if (contributors == null) { throw new ArgumentNullException("contributors"); }
            // Exemption only ever turns on going upstream: once a block or link is exempt,
            // every input found above it is exempt too.
            if (Rules.ResponseTimes.Case_NNNN_IsBlockNonExempt(startingElement) != RulingType.VALID) { responseTimeExempt = true; }
            // Only visible input nodes are walked; hidden nodes contribute no inputs.
            foreach (InputNode inputNode in startingElement.Properties.InputNodes) {
                if (inputNode.Visibility == NodeVisibility.Visible) {
                    foreach (InputNode.Source connectedInput in inputNode.ConnectedSources) {
                        // Each source link gets its own copy of the flag, so an exempt link marks
                        // only the inputs above that link and not its sibling sources.
                        bool responseTimeExemptCopy = responseTimeExempt;
                        if (Rules.ResponseTimes.Case_NNNN_IsInputNodeNonExempt(connectedInput) != RulingType.VALID) { responseTimeExemptCopy = true; }
                        // Safety inputs and safety outputs found as sources are recorded and not
                        // walked further, so the search stops at an upstream safety output.
                        if (connectedInput.Node.Owner.Parent is Element.SafetyInput || connectedInput.Node.Owner.Parent is SafetyOutput) {
                            // Each element is listed at most once. An existing entry's exempt flag
                            // can only change from false to true. For example, an input reached
                            // first by a non-exempt path and then by an exempt one ends up exempt.
                            InputContributor contributor = contributors.Find((entry) => entry.Element == connectedInput.Node.Owner.Parent);
                            if (contributor == null) {
                                contributors.Add(new InputContributor(connectedInput.Node.Owner.Parent, responseTimeExemptCopy));
                            } else {
                                if (responseTimeExemptCopy && !contributor.ResponseTimeExempt) {
                                    contributor.ResponseTimeExempt = true;
                                }
                            }
                        } else if (includeNonSafetyInputs && (connectedInput.Node.Owner.Parent is Element.NonSafetyInput || connectedInput.Node.Owner.Parent is Element.VirtualNonSafetyInput)) {
                            InputContributor contributor = contributors.Find((entry) => entry.Element == connectedInput.Node.Owner.Parent);
                            if (contributor == null) {
                                contributors.Add(new InputContributor(connectedInput.Node.Owner.Parent, responseTimeExemptCopy));
                            } else {
                                if (responseTimeExemptCopy && !contributor.ResponseTimeExempt) {
                                    contributor.ResponseTimeExempt = true;
                                }
                            }
                        } else if (connectedInput.Node.Owner.Parent is Block) {
                            ReverseDetectedConnectedInputs(connectedInput.Node.Owner.Parent, ref contributors, responseTimeExemptCopy, includeNonSafetyInputs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts the two nodes in either order and normalises them by NodeDirection to an
        /// output/input pair. It then scans _FunctionalConnections for a Connection whose Start is
        /// the output and whose End is the input. Returns null when none exists, and throws when
        /// both nodes have the same direction.
        /// </summary>
        private Connection LookupExistingConnection(Node node1, Node node2) {
            Node outputNode;
            Node inputNode;
            if (node1.NodeDirection == NodeDirection.OUTPUT && node2.NodeDirection == NodeDirection.INPUT) {
                outputNode = node1;
                inputNode = node2;
            } else if (node1.NodeDirection == NodeDirection.INPUT && node2.NodeDirection == NodeDirection.OUTPUT) {
                outputNode = node2;
                inputNode = node1;
            } else {
                throw new Exception("Expecting one input node and one output node");
            }
            foreach (Connection entry in _FunctionalConnections) {
                if (entry.Start == outputNode && entry.End == inputNode) { return entry; }
            }
            return null;
        }

        /// <summary>
        /// Gathers every connection that links the element's input nodes to their sources and its
        /// output nodes to their destinations. The list holds each connection once, even if it is
        /// reached from both ends.
        /// </summary>
        private void DisconnectFunctionalElement(Base element) {
            List<Connection> connectionsToDelete = new List<Connection>();
            if (element == null) { throw new ArgumentNullException("element"); }
            foreach (InputNode inputNode in element.Properties.InputNodes) {
                foreach (InputNode.Source inputNodeSource in inputNode.ConnectedSources) {
                    foreach (Connection connection in _FunctionalConnections) {
                        if (connection.HasNodes(inputNodeSource.Node, inputNode)) {
                            if (!connectionsToDelete.Contains(connection)) {
                                connectionsToDelete.Add(connection);
                            }
                        }
                    }
                }
            }
            foreach (OutputNode outputNode in element.Properties.OutputNodes) {
                foreach (InputNode inputNode in outputNode.Destinations) {
                    foreach (Connection connection in _FunctionalConnections) {
                        if (connection.HasNodes(outputNode, inputNode)) {
                            if (!connectionsToDelete.Contains(connection)) {
                                connectionsToDelete.Add(connection);
                            }
                        }
                    }
                }
            }
            // Deletion waits until all scans are done, so ConnectedSources, Destinations and
            // _FunctionalConnections are not being walked while connections are removed.
            foreach (Connection entry in connectionsToDelete) {
                DeleteFunctionalConnection(entry);
            }
        }

        /// <summary>
        /// Clears the element's presence on the functional pages in three steps. It removes the
        /// reference entries for its output nodes from every functional page, empties its
        /// ReferenceLocations list, and removes its master grid entry before setting MasterLocation
        /// to null. The null checks let elements without these properties pass through.
        /// </summary>
        private void RemoveAllFunctionalPageReferences(Base element) {
            if (element == null) { throw new ArgumentNullException("element"); }
            if (element.Properties.OutputNodes != null) {
                foreach (OutputNode node in element.Properties.OutputNodes) {
                    foreach (Page entry in _FunctionalPages) {
                        int row, column;
                        // HasReferenceEntry reports the cell holding the reference, and that cell
                        // is used to build the placement passed to the removal.
                        if (entry.HasReferenceEntry(node, out row, out column)) {
                            entry.RemoveReferenceEntry(node, new GridPlacement(entry, row, column));
                        }
                    }
                }
            }
            if (element.Properties.ReferenceLocations != null) {
                element.Properties.ReferenceLocations.Value.Clear();
            }
            if (element.Properties.MasterLocation != null && element.Properties.MasterLocation.Value != null) {
                GridPlacement gridPlacement = element.Properties.MasterLocation.Value;
                gridPlacement.Page.RemoveElementEntry(element, gridPlacement);
                element.Properties.MasterLocation.Value = null;
            }
        }

        /// <summary>
        /// Places a reference to outputNode in column 0 of the first free row found on targetPage.
        /// It records the same placement both on the page and in the owner's ReferenceLocations,
        /// which RemoveAllFunctionalPageReferences later clears. Throws when the page has no free
        /// row.
        /// </summary>
        private void AddNewPageReference(OutputNode outputNode, Page targetPage) {
            if (outputNode == null) { throw new ArgumentNullException("outputNode"); }
            if (targetPage == null) { throw new ArgumentNullException("targetPage"); }
            int openRow;
            // 0 means anywhere on page (far left)
            if (targetPage.GetNextAvailableRow(0, 1, out openRow)) {
                // Add a reference to the managers main grid
                GridPlacement referencePlacement = new GridPlacement() {
                    Page = targetPage,
                    Row = openRow,
                    Column = 0,
                };
                targetPage.AddReferenceEntry(outputNode, referencePlacement);
                // The page entry and the owner's list share one GridPlacement object, so both
                // always describe the same cell.
                outputNode.Owner.ReferenceLocations.Value.Add(referencePlacement);
            } else {
                throw new Exception("No room for reference on page!");
            }
        }

        /// <summary>
        /// Rejects duplicate connections. If either end belongs to a safety output not yet bound to
        /// all its terminals, it claims them first, and throws if any terminal is unavailable. It
        /// then adds the connection when the output's element sits on the input's page or has a
        /// reference there. Finally, it runs the press-control hooks.
        /// </summary>
        private void AddConnection(Node node1, Node node2) {
            if (LookupExistingConnection(node1, node2) != null) { throw new Exception("Attempt to duplicate a connection in master list"); }

            SafetyOutput safetyOutput = null;
            if (node1.Owner.Parent is SafetyOutput) {
                safetyOutput = node1.Owner.Parent as SafetyOutput;
            } else if (node2.Owner.Parent is SafetyOutput) {
                safetyOutput = node2.Owner.Parent as SafetyOutput;
            }
            if (safetyOutput != null) {
                if (!IsElementBoundToAllTerminals(safetyOutput)) {
                    if (!AreAllSafetyOutputTerminalsAvailable(safetyOutput)) { throw new Exception("Internal error consuming safety output terminals"); }
                    BindToAllSafetyOutputTerminals(safetyOutput);
                }
            }
            InputNode inputNode = null;
            // Roles are found by node type here, while LookupExistingConnection above already
            // checked them by NodeDirection; both checks must agree.
            if (node1 is InputNode) { inputNode = (InputNode)node1; }
            if (node2 is InputNode) { inputNode = (InputNode)node2; }
            OutputNode outputNode = null;
            if (node1 is OutputNode) { outputNode = (OutputNode)node1; }
            if (node2 is OutputNode) { outputNode = (OutputNode)node2; }
            if (inputNode == null || outputNode == null) { throw new Exception("Expecting one input node and one output node"); }
            // The input node's page decides validity. The output element must be placed on that
            // same page or have a reference entry there, such as one added by AddNewPageReference.
            Page inputNodePage = inputNode.Owner.MasterLocation.Value.Page;
            if (inputNodePage.HasElementEntry(outputNode.Owner.Parent)) {
                _FunctionalConnections.Add(new Connection(outputNode, inputNode));
            } else if (inputNodePage.HasReferenceEntry(outputNode)) {
                _FunctionalConnections.Add(new Connection(outputNode, inputNode));
            } else {
                throw new Exception("output node does not have reference on input nodes page");
            }

            // All three hooks run for every new connection; each acts only when the input node has
            // its own specific press-control type.
            this.HandlePressModeFBConnection(inputNode, outputNode);
            this.HandlePressInputFBConnection(inputNode, outputNode);
            this.HandlePressControlClosedLoopConnection(inputNode, outputNode);
        }

        /// <summary>
        /// When a visible mode input node of a press-control block is connected, it links the
        /// PressControl and the Mode in both directions and marks the mode as Connected. A Mode
        /// that already has a parent is left unchanged, so its first press control keeps it. The
        /// casts are not null-checked, so the owners must be a PressControl and a Mode.
        /// </summary>
        private void HandlePressModeFBConnection(InputNode inputNode, OutputNode outputNode) {
            if (inputNode is InputNodePressControlMode && inputNode.Visibility == NodeVisibility.Visible) {
                CALVAVO.Model.FunctionBlock.PressControl pc = inputNode.Owner.Parent as CALVAVO.Model.FunctionBlock.PressControl;
                CALVAVO.Model.FunctionBlock.Mode mode = outputNode.Owner.Parent as CALVAVO.Model.FunctionBlock.Mode;
                if (mode.ParentFunctionBlock == null) {
                    mode.ParentFunctionBlock = pc;
                    pc.ModeFunctionBlock = mode;
                    pc.ModeConnected = CALVAVO.Model.FunctionBlock.ChildFunctionBlockConnectionState.Connected;
                }
            }
        }

        /// <summary>
        /// Links a press-control block to a connected press-inputs block of either of two types,
        /// both ways, and marks PressInputsConnected. This happens only when the child has no
        /// parent yet; any other source type leaves both blocks unchanged.
        /// </summary>
        private void HandlePressInputFBConnection(InputNode inputNode, OutputNode outputNode) {
            if (inputNode is InputNodePressControlInputs && inputNode.Visibility == NodeVisibility.Visible) {
                CALVAVO.Model.FunctionBlock.PressControl pc = inputNode.Owner.Parent as CALVAVO.Model.FunctionBlock.PressControl;
                Element.Base ele = outputNode.Owner.Parent;
                if (ele is CALVAVO.Model.FunctionBlock.PressControlInputs) {
                    CALVAVO.Model.FunctionBlock.PressControlInputs pcInputs = ele as CALVAVO.Model.FunctionBlock.PressControlInputs;
                    if (pcInputs.ParentFunctionBlock == null) {
                        pcInputs.ParentFunctionBlock = pc;
                        pc.PressInputsFunctionBlock = pcInputs;
                        pc.PressInputsConnected = CALVAVO.Model.FunctionBlock.ChildFunctionBlockConnectionState.Connected;
                    }
                } else if (ele is CALVAVO.Model.FunctionBlock.PressControlInputsWithSQS) {
                    CALVAVO.Model.FunctionBlock.PressControlInputsWithSQS pcInputs = ele as CALVAVO.Model.FunctionBlock.PressControlInputsWithSQS;
                    if (pcInputs.ParentFunctionBlock == null) {
                        pcInputs.ParentFunctionBlock = pc;
                        pc.PressInputsFunctionBlock = pcInputs;
                        pc.PressInputsConnected = CALVAVO.Model.FunctionBlock.ChildFunctionBlockConnectionState.Connected;
                    }
                }
            }
        }
        #endregion
    }
}
