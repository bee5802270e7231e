/*
 * Places press-control function blocks on functional pages together with their child blocks (a
 * mode block or a press-control-inputs block), and records each child's connection state on the
 * parent. AddPressControlFBToNewPage recreates the press block on a new page and creates one child
 * beside it in the Connecting state; ConnectPressControlInputsFunctionBlock later wires the inputs
 * child into the parent and marks it Connected, and the Delete methods remove a child and reset
 * its state to Not_Connected. It also applies module, circuit and ISD channel edits to physical
 * elements, and builds default names by adding a number to a prefix. Most of the rest builds
 * ResultSet lists that pair each candidate module, element descriptor, output node or circuit with
 * an enabled flag, using the project's shared collections (_Modules, _Inputs, _FunctionBlocks,
 * _SafetyOutputs) and rule checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using log4net;
using CALVAVO.Common.Collections;
using CALVAVO.Device;
using CALVAVO.Model.Element;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.Functional;
using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Query;
using CALVAVO.Model.Rules;
using CALVAVO.Model.SafetyInput;
using CALVAVO.Model.Terminals;
using Input = CALVAVO.Model.Element.Input;
using Block = CALVAVO.Model.Element.Block;
using SafetyOutput = CALVAVO.Model.Element.SafetyOutput;

namespace CALVAVO.Model
{
    /// <summary>
    /// A project is the root of all user-defined content in the model.
    /// It contains the reference to the base module as well as lists of
    /// all the user-created Modules, elements, function blocks, and structures.
    /// </summary>
    public partial class Project : INotifyPropertyChanged
    {
        #region Domain Functions
        /// <summary>
        /// Connect additional inputs to press control function block
        /// </summary>
        /// <param name="pressControlFBName"></param>
        public CALVAVO.Model.Element.Block ConnectPressControlInputsFunctionBlock(TextString pressControlFBName)
        {
            // Stays null when no block has the given name or when the inputs child is not in the
            // Connecting state, so the caller gets null whenever nothing was wired.
            CALVAVO.Model.Element.Block SelectedBlock = null;
            // Matches on the name value only, and the first function block with that name is used.
            var PressControlFB = _FunctionBlocks.FirstOrDefault(f => { return f.Properties.Name.Value == pressControlFBName.Value; });
            if (PressControlFB != null)
            {
                // The block found by name is cast with `as`, so the code after this expects a
                // PressControl.
                var PressFB = PressControlFB as PressControl;
                // Only the Connecting state set by CreatePressInputsFunctionBlock triggers wiring,
                // so a repeat call after the state becomes Connected does nothing and returns
                // null.
                if (PressFB.PressInputsConnected == ChildFunctionBlockConnectionState.Connecting)
                {
                    // Changes are made on a copy of the property set, and UpdateElementProperties
                    // then applies the copy to the block instead of editing the live properties.
                    Property.Owner Properties = PressFB.Properties.CreateCopy();
                    // Connect Non Safety Input to press control FB
                    InputNode PropertyInputNode = Properties.OfType<InputNode>().First(p => { return p.Type == PropertyType.NODE_INPUT_PRESS_CONTROL_INPUTS; });
                    // The returned block is the inputs child, so callers receive the block that
                    // was just connected.
                    SelectedBlock = PressFB.PressInputsFunctionBlock;
                    // The child's first output node is the single source added to the parent's
                    // press-control-inputs input node, which First above requires to exist in the
                    // copy.
                    OutputNode SourceNode = SelectedBlock.Properties.OutputNodes[0];
                    PropertyInputNode.AddSourceNode(SourceNode);
                    // Update press control FB properties
                    UpdateElementProperties(Element: PressFB, NewProperties: Properties);
                    // The state becomes Connected only after the new properties are applied, which
                    // stops any later call from wiring the same source a second time.
                    PressFB.PressInputsConnected = ChildFunctionBlockConnectionState.Connected;
                }
            }
            return SelectedBlock;
        }

        /// <summary>
        /// Delete Mode function block
        /// </summary>
        /// <param name="functionBlock"></param>
        public void DeleteModeFunctionBlock(Element.Base functionBlock)
        {
            // A null block does nothing, and a press block without a mode child is also left
            // unchanged.
            if (functionBlock != null)
            {
                var PressFB = functionBlock as PressControl;
                var ModeFunctionblock = PressFB.ModeFunctionBlock;
                if (ModeFunctionblock != null)
                {
                    // The child is deleted first, and then the parent's reference and state are
                    // cleared, so the parent never points at a removed block and a new mode child
                    // can start again from Not_Connected.
                    DeleteFunctionalBlock(ModeFunctionblock);
                    PressFB.ModeFunctionBlock = null;
                    PressFB.ModeConnected = ChildFunctionBlockConnectionState.Not_Connected;
                }
            }
        }

        /// <summary>
        /// Delete press control inputs function block
        /// </summary>
        /// <param name="functionBlock"></param>

        public void DeletePressControlInputsFunctionBlock(Element.Base functionBlock)
        {
            // Mirrors DeleteModeFunctionBlock for the inputs child: null input or a missing child
            // leaves everything unchanged.
            if (functionBlock != null)
            {
                var PressFB = functionBlock as PressControl;
                var PresessInputFb = PressFB.PressInputsFunctionBlock;
                if (PresessInputFb != null)
                {
                    // The child is deleted before the reference is cleared and the state is reset
                    // to Not_Connected, so ConnectPressControlInputsFunctionBlock will ignore this
                    // press block until a new inputs child is created.
                    DeleteFunctionalBlock(PresessInputFb);
                    PressFB.PressInputsFunctionBlock = null;
                    PressFB.PressInputsConnected = ChildFunctionBlockConnectionState.Not_Connected;
                }
            }
        }
        /// <summary>
        /// Search a row for an empty location. If no empty location is found then move the press control function block.
        /// </summary>
        /// <param name="pageToSearch"></param>
        /// <param name="rowToSearch"></param>
        /// <param name="pressFBCurrentLocation"></param>
        /// <param name="pressFB"></param>
        /// <param name="emptyColumn"></param>
        /// <returns></returns>
        private bool SearchARowForEmptyFBSpace(Page pageToSearch, ref int rowToSearch, GridPlacement pressFBCurrentLocation, ref PressControl pressFB, ref int emptyColumn, bool modePlacement)
        {
            // Returns whether a free cell was found in the row, and reports its column through
            // emptyColumn.
            var emptyFound = false;
            var PressFbColumn = pressFBCurrentLocation.Column;
            // Scans left from the column just before the press block down to column 1, so column 0
            // is never checked; for example, a press block at column 3 checks column 2 and then
            // column 1.
            for (var i = PressFbColumn - 1; i >= 1; i--)
            {
                if (pageToSearch.GetEntry(rowToSearch, i) == null)
                {
                    emptyColumn = i;
                    emptyFound = true;
                    break;
                }
            }
            // Only when nothing is free on the left does the scan move right, from the press
            // block's own column up to column 5 inclusive.
            if (emptyFound == false)
            {
                for (var i = PressFbColumn; i <= 5; i++)
                {
                    if (pageToSearch.GetEntry(rowToSearch, i) == null)
                    {
                        // For mode placement, the press block itself moves into the free column
                        // and its old column is reported as empty, so the mode block ends up to
                        // its left. Example: press at column 2, column 1 taken, column 3 free, so
                        // the press block moves to 3 and emptyColumn is 2.
                        if (modePlacement)
                        {
                            emptyColumn = PressFbColumn;
                            MovePressControlFunctionBlock(pageToSearch, rowToSearch, i, pressFBCurrentLocation, ref pressFB);
                        }
                        else
                        {
                            // For other placements the free cell on the right is reported as it
                            // is, and the press block stays where it is.
                            emptyColumn = i;
                        }
                        emptyFound = true;
                        break;
                    }
                }
            }
            // False means that columns 1 to the left of the press block and the press block's
            // column to 5 were all occupied in this row.
            return emptyFound;
        }
        /// <summary>
        /// Move Press Control FB 
        /// </summary>
        /// <param name="page"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="location"></param>
        /// <param name="element"></param>
        private void MovePressControlFunctionBlock(Page page, int row, int column, GridPlacement location, ref PressControl element)
        {
            // A new placement is built from the page, row and column arguments to hold the target
            // cell.
            var Location = new GridPlacement();
            Location.Page = page;
            Location.Row = row;
            Location.Column = column;
            // The master location is changed on a copy of the properties, which
            // UpdateElementProperties applies, and Location is also set directly so that both
            // views of the position show the new cell.
            var NewProperties = element.Properties.CreateCopy();
            NewProperties.MasterLocation.Value = Location;
            UpdateElementProperties(element, NewProperties);
            element.Location = Location;
        }
        /// <summary>
        /// This function controls the changes made to delete a press and add an additional press. It covers the elemenmts of changing the page should the fb creation change directions and orientation on pages. 
        /// </summary>
        /// <param name="pressControlFBName"></param>
        /// <param name="createModeFB"></param>

        public void AddPressControlFBToNewPage(TextString pressControlFBName, bool createModeFB)
        {
            // The press block is looked up by name and cast with `as`, as in
            // ConnectPressControlInputsFunctionBlock.
            var PressControlFB = _FunctionBlocks.FirstOrDefault(f => { return f.Properties.Name.Value == pressControlFBName.Value; });
            PressControl PressControlBlock = PressControlFB as PressControl;
            Property.Owner PressControlBlockProperties = PressControlBlock.Properties;
            var location = new GridPlacement();
            // Each call adds a new functional page, and the press block is always placed there.
            var newPage = AddNewFunctionalPage();
            location.Page = newPage;
            // Row 4, column 2 leaves the cell at row 4, column 1 for a mode child and the cell at
            // row 3, column 1 for an inputs child, which are the offsets used by the two Create
            // methods.
            location.Row = 4;
            location.Column = 2;
            // The copy is taken before the delete, so the recreated block keeps the old block's
            // name and settings, with only the master location changed.
            var NewProperties = PressControlBlockProperties.CreateCopy();
            NewProperties.MasterLocation.Value = location;
            // The block is deleted and added again rather than moved, so the variable is then
            // pointed at the new instance returned by AddNewFunctionalBlock.
            DeleteFunctionalBlock(PressControlBlock);
            var PressControlFBElement = AddNewFunctionalBlock(PressControl.FamilyDescriptor, NewProperties);
            // The copied property set is re-parented to the new element.
            NewProperties.Parent = PressControlFBElement;
            PressControlBlock = PressControlFBElement as PressControl;
            // Location is set explicitly because both Create methods read the child's position
            // from pressControlFB.Location.
            PressControlBlock.Location = location;
            // Exactly one child is created per call: a mode block when createModeFB is true,
            // otherwise an inputs block.
            if (createModeFB)
            {
                CreateModeFunctionBlock(ref PressControlBlock);
            }
            else
            {
                CreatePressInputsFunctionBlock(ref PressControlBlock);
            }
        }
        /// <summary>
        /// This function is used to create a mode function block
        /// </summary>
        /// <param name="pressControlFB"></param>
        private void CreateModeFunctionBlock(ref PressControl pressControlFB)
        {
            var pressControlLocation = pressControlFB.Location;
            var location = new GridPlacement();
            location.Page = pressControlLocation.Page;
            location.Row = pressControlLocation.Row;
            // The mode block goes in the same row, one column to the left; for example, a press
            // block at row 4, column 2 gives a mode block at row 4, column 1.
            location.Column = pressControlLocation.Column - 1;
            var properties = CreateDefaultBlockProperties(Mode.FamilyDescriptor, location);
            var ModeFB = AddNewFunctionalBlock(Mode.FamilyDescriptor, properties);
            // The state is set to Connecting whatever type is returned, but the two-way
            // parent/child links are set only when the new block is a Mode.
            pressControlFB.ModeConnected = ChildFunctionBlockConnectionState.Connecting;
            if (ModeFB is Mode)
            {
                var modeFB = ModeFB as Mode;
                modeFB.ParentFunctionBlock = pressControlFB;
                pressControlFB.ModeFunctionBlock = modeFB;
            }
        }
        /// <summary>
        /// This function is used to create the pres control inputs function block
        /// </summary>
        /// <param name="pressControlFB"></param>
        private void CreatePressInputsFunctionBlock(ref PressControl pressControlFB)
        {
            var pressControlLocation = pressControlFB.Location;
            var location = new GridPlacement();
            location.Page = pressControlLocation.Page;
            // The inputs block goes one row up and one column to the left; for example, a press
            // block at row 4, column 2 gives row 3, column 1.
            location.Row = pressControlLocation.Row - 1;
            location.Column = pressControlLocation.Column - 1;
            // The SQS variant is the default choice of descriptor.
            BlockElementDescriptor pressControlInputsDescriptor = PressControlInputsWithSQS.FamilyDescriptor;
            // The plain PressControlInputs descriptor is used only when the IsExpandable property
            // exists and is false, so a missing IsExpandable keeps the SQS variant.
            if (_BaseModule.Properties.IsExpandable != null && _BaseModule.Properties.IsExpandable.Value == false)
            {
                pressControlInputsDescriptor = PressControlInputs.FamilyDescriptor;
            }
            var properties = CreateDefaultBlockProperties(pressControlInputsDescriptor, location);
            var PressInputsFB = AddNewFunctionalBlock(pressControlInputsDescriptor, properties);
            // Unlike the mode child, the child reference is stored on the parent before its type
            // is checked, so the parent always points at the new block.
            pressControlFB.PressInputsConnected = ChildFunctionBlockConnectionState.Connecting;
            pressControlFB.PressInputsFunctionBlock = PressInputsFB;
            // Either of the two inputs types gets its back-link to the parent press block, since
            // both variants expose ParentFunctionBlock.
            if (PressInputsFB is PressControlInputs)
            {
                var pressControlInputsFB = PressInputsFB as PressControlInputs;
                pressControlInputsFB.ParentFunctionBlock = pressControlFB;
            }
            else if (PressInputsFB is PressControlInputsWithSQS)
            {
                var pressControlInputsFB = PressInputsFB as PressControlInputsWithSQS;
                pressControlInputsFB.ParentFunctionBlock = pressControlFB;
            }
        }

        /// <summary>
        /// Applies module, circuit and ISD channel changes to a physical element and returns the number of changes handled.
        /// </summary>
        /// <param name="targetElement"></param>
        /// <param name="newProperties"></param>
        /// <returns></returns>
        private int HandleEquipmentPropertyChanges(IPhysicalElement targetElement, Property.Owner newProperties)
        {
            // The element's current module and circuit are compared with those in the proposed
            // property set.
            Property.Selections.Module SelectionModule = targetElement.Properties.Module;
            Circuit ElementCircuit = targetElement.Properties.Circuit;
            Property.Selections.Module newModule = newProperties.Module;
            Circuit newCircuit = newProperties.Circuit;
            int handledChanges = 0;
            // All four values must exist, otherwise the call throws before anything is changed.
            if (SelectionModule == null || newModule == null || ElementCircuit == null || newCircuit == null)
            {
                throw new Exception("invalid element specified");
            }
            // Only one branch runs, in this order of priority: module change, circuit change on
            // the same module, ISD channel settings; so the result is always 0 or 1.
            if (SelectionModule.DoesValueMatch(newModule) == false)
            {
                // The new circuit is checked against the new module before anything is released,
                // so an invalid assignment throws while the element is still on its old module.
                if (newModule.Value.IsCircuitValid(newCircuit, targetElement.TerminalUser) == false)
                {
                    throw new Exception("Invalid circuit assignment was made on new module");
                }
                // The element is released from the old module before the module value is
                // reassigned, and the released event receives the element's parent module at that
                // point.
                SelectionModule.Value.RemoveExistingElement(targetElement);
                UpdateSafetyOutputEnabledStates(SelectionModule.Value);
                FireEventModuleTerminalsReleased(targetElement.ParentModule);
                // A status output may need a safety output split on the target module, and the
                // terminal type of the first new terminal selects which safety output to look up.
                if (targetElement is StatusOutput)
                {
                    var outputType = newCircuit.TerminalsValue[0].Type;
                    var splittableOutput = LookupSplittableSafetyOutput(newModule.Value, outputType);
                    if (splittableOutput != null)
                    {
                        SplitSafetyOutput(splittableOutput);
                    }
                }
                // The module is switched and the circuit set before AddExistingElement, so the
                // element is registered with its new circuit.
                SelectionModule.Value = newModule.Value;
                ElementCircuit.SetValue(newCircuit.CircuitValue, newCircuit.TerminalsValue);
                SelectionModule.Value.AddExistingElement(targetElement, newCircuit);
                UpdateSafetyOutputEnabledStates(SelectionModule.Value);
                FireEventModuleTerminalsUsed(SelectionModule.Value);
                handledChanges++;
            } // if module changed
            else if (ElementCircuit.DoesValueMatch(newCircuit) == false)
            {
                // A circuit change on the same module is checked against that module's terminals
                // for this element's terminal user.
                if (SelectionModule.Value.IsCircuitValid(newCircuit, targetElement.TerminalUser) == false)
                {
                    throw new Exception("Invalid circuit assignment was made on same module");
                }
                // The old terminals are released while ElementCircuit still holds them, and the
                // circuit value is only replaced after the new terminals and pins are marked used;
                // doing the SetValue first would release the wrong terminals.
                SelectionModule.Value.Terminals.ReleaseUsedTerminals(targetElement.TerminalUser, ElementCircuit.TerminalsValue);
                UpdateSafetyOutputEnabledStates(SelectionModule.Value);
                FireEventModuleTerminalsReleased(targetElement.ParentModule);
                if (targetElement is StatusOutput)
                {
                    var outputType = newCircuit.TerminalsValue[0].Type;
                    var splittableOutput = LookupSplittableSafetyOutput(SelectionModule.Value, outputType);
                    if (splittableOutput != null)
                    {
                        SplitSafetyOutput(splittableOutput);
                    }
                }
                var User = targetElement.TerminalUser;
                SelectionModule.Value.Terminals.AddUsedTerminals(User, newCircuit.TerminalsValue, newCircuit.CircuitValue.CircuitPins);
                UpdateSafetyOutputEnabledStates(SelectionModule.Value);
                FireEventModuleTerminalsUsed(targetElement.ParentModule);
                ElementCircuit.SetValue(newCircuit.CircuitValue, newCircuit.TerminalsValue);
                handledChanges++;
            } // else if circuit changed
            else if (targetElement.Type == ElementType.SAFETY_INPUT_ISD_DEVICE)
            {
                // Handle multiple ISDs setting auto config and/or powerup ack on both ISDs vice just one
                int isdChanges = 0;
                // This branch runs only when both the module and the circuit are unchanged, and
                // then compares the old and new ISD channel settings.
                var OldISDChannel = targetElement.Properties.ISDChannel;
                var NewISDChannel = newProperties.ISDChannel;
                ISDDevice targetISDDevice = targetElement as ISDDevice;
                // A change to auto config or power-up acknowledge is passed to UpdateIsds only
                // when the element really is an ISDDevice.
                if ((OldISDChannel.Autoconfig != NewISDChannel.Autoconfig) || (OldISDChannel.PowerupAckRequired != NewISDChannel.PowerupAckRequired))
                {
                    if (targetISDDevice != null)
                    {
                        UpdateIsds(OldISDChannel.Autoconfig, NewISDChannel.Autoconfig, targetISDDevice, OldISDChannel.PowerupAckRequired, NewISDChannel.PowerupAckRequired);
                        isdChanges = 1;
                    }
                }
                // The project-level auto config, reversed order and power-up acknowledge fields
                // copy the new channel's values, and any difference counts as a single change.
                if (_AutoConfig != NewISDChannel.Autoconfig)
                {
                    _AutoConfig = NewISDChannel.Autoconfig;
                    isdChanges = 1;
                }
                if (_ReversedOrder != NewISDChannel.ReversedOrder)
                {
                    _ReversedOrder = NewISDChannel.ReversedOrder;
                    isdChanges = 1;
                }
                if (_PowerupAck != NewISDChannel.PowerupAckRequired)
                {
                    _PowerupAck = NewISDChannel.PowerupAckRequired;
                    isdChanges = 1;
                }
                handledChanges += isdChanges;
            } // else if ISD parameter possibly changed
            return handledChanges;
        }
        #endregion

        #region Naming Functions
        /// <summary>
        /// With AddReset set, "RS" is put in front of the prefix; for example, prefix "X" gives
        /// names such as "RSX1".
        /// </summary>
        public string ChangeBlockNameLogicType(string defaultPrefix, bool AddReset)
        {
            string RecommendedPrefix = defaultPrefix;
            if (AddReset == true)
            {
                RecommendedPrefix = "RS" + defaultPrefix;
            }
            return GetNextAvailableBlockName(RecommendedPrefix);
        }

        /// <summary>
        /// Returns the first name of the form prefix plus number, from 1 to 5000, that
        /// IsElementNameUsed reports as unused for the given module; for example, with "X1" and
        /// "X2" taken it returns "X3".
        /// </summary>
        private string GetNextAvailableElementName(Module parentModule, string recommendedPrefix)
        {
            var NextName = "";
            // A null prefix throws ArgumentNullException and an empty prefix throws a general
            // Exception, so a name is never just a bare number.
            if (recommendedPrefix == null)
            {
                throw new System.ArgumentNullException("RecommendedPrefix");
            }
            if (recommendedPrefix.Length < 1)
            {
                throw new System.Exception("Recommended prefix contains no characters");
            }
            // The search stops at 5000 tries and then throws rather than returning a name.
            for (var Index = 0; Index < 5000; Index++)
            {
                NextName = recommendedPrefix + (Index + 1).ToString();
                if (this.IsElementNameUsed(parentModule, NextName) == false)
                {
                    return NextName;
                }
            }
            throw new System.Exception("Internal error - out of default element names");
        }

        /// <summary>
        /// Same search and limits as GetNextAvailableElementName, but IsElementNameUsed receives
        /// null for the module.
        /// </summary>
        private string GetNextAvailableBlockName(string recommendedPrefix)
        {
            var NextName = "";
            if (recommendedPrefix == null)
            {
                throw new System.ArgumentNullException("RecommendedPrefix");
            }
            if (recommendedPrefix.Length < 1)
            {
                throw new System.Exception("Recommended prefix contains no characters");
            }
            for (var Index = 0; Index < 5000; Index++)
            {
                NextName = recommendedPrefix + (Index + 1).ToString();
                if (IsElementNameUsed(null, NextName) == false)
                {
                    return NextName;
                }
            }
            throw new System.Exception("Internal error - out of default element names");
        }
        #endregion

        #region Add-On Module Functions
        /// <summary>
        /// Returns the descriptor's default properties and throws ArgumentNullException for a null
        /// descriptor.
        /// </summary>
        [Obsolete("Not used anywhere")]
        private Property.Owner CreateDefaultModuleProperties(ModuleDescriptor descriptor)
        {
            if (descriptor == null)
            {
                throw new ArgumentNullException("descriptor");
            }
            else
            {
                return descriptor.CreateDefaultProperties();
            }
        }

        /// <summary>
        /// Returns an empty set when the project-level rule does not allow add-on modules;
        /// otherwise every descriptor is listed, enabled only when its own rule returns VALID.
        /// </summary>
        public ResultSet<ModuleDescriptor> QueryAddableModules()
        {
            var Results = new ResultSet<ModuleDescriptor>();
            if (Rules.AddOnModules.Case_NNNN_CanAddOnModulesBeUsed(this) == RulingType.VALID)
            {
                foreach (var descriptor in _ModuleDescriptors)
                {
                    var enabled = false;
                    if (Rules.AddOnModules.Case_NNNN_CanAddOnModuleBeAdded(this, descriptor) == RulingType.VALID)
                    {
                        enabled = true;
                    }
                    Results.AddResult(descriptor, enabled);
                }
            }
            return Results;
        }
        #endregion
        #region Adding Physical Elements
        /// <summary>
        /// Only safety input, non-safety input and status output descriptors of the module are
        /// listed, and other categories are left out.
        /// </summary>
        public ResultSet<PhysicalElementDescriptor> QueryAddablePhysicalElements(Module ParentModule)
        {
            var Results = new ResultSet<PhysicalElementDescriptor>();
            if (ParentModule == null)
            {
                throw new ArgumentNullException("ParentModule");
            }
            foreach (var descriptor in ParentModule.Descriptor.ElementDescriptors.OfType<PhysicalElementDescriptor>())
            {
                if (descriptor.CategoryType == CategoryType.SAFETY_INPUT || descriptor.CategoryType == CategoryType.NON_SAFETY_INPUT || descriptor.CategoryType == CategoryType.STATUS_OUTPUT)
                {
                    // The module fit check comes first, and status outputs are also disabled when
                    // no status outputs remain in the project.
                    var fitsInModule = ParentModule.WillElementFit(descriptor);
                    if ((descriptor.CategoryType == CategoryType.STATUS_OUTPUT) && (TotalRemainingStatusOutputs <= 0))
                    {
                        fitsInModule = false;
                    }
                    // The switch only refines descriptors that already fit, so it can turn an
                    // enabled entry off but cannot enable one that does not fit; types not listed
                    // keep the fit result.
                    if (fitsInModule == true)
                    {
                        switch (descriptor.ElementType)
                        {
                            case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT_ALL:
                            case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT_ALL:
                                break;
                            // Tracking status outputs are enabled only when at least one item of
                            // the matching kind exists to track, such as a bypass block, a muting
                            // block or a suitable safety output.
                            case ElementType.STATUS_OUTPUT_BYPASS:
                                fitsInModule = QueryAvailableBypassBlocks().Any();
                                break;
                            case ElementType.STATUS_OUTPUT_MUTE:
                                fitsInModule = QueryAvailableMutingBlocks().Any();
                                break;
                            case ElementType.STATUS_OUTPUT_SYSTEM_LOCKOUT:
                                fitsInModule = true;
                                break;
                            case ElementType.STATUS_OUTPUT_TRACK_INPUT:
                            case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT:
                                fitsInModule = QueryAvailableStatusOutputInputs(descriptor.ElementType, false).Any();
                                break;
                            case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP1:
                            case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2:
                            case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP3:
                                fitsInModule = QueryAvailableStatusOutputInputs(descriptor.ElementType, false).Any();
                                break;
                            case ElementType.STATUS_OUTPUT_OUTPUT_DELAY_IN_PROGRESS:
                            case ElementType.STATUS_OUTPUT_TRACK_OUTPUT:
                            case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT:
                            case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_LOGICAL_STATE:
                                fitsInModule = QueryAvailableStatusOutputSafetyOutputs(descriptor.ElementType).Any();
                                break;
                            case ElementType.STATUS_OUTPUT_WAITING_FOR_MANUAL_RESET:
                                fitsInModule = QueryAvailableManualResetInputs().Any();
                                break;
                            case ElementType.STATUS_OUTPUT_TRACK_FUNCTION_BLOCK:
                                fitsInModule = QueryAvailableFunctionBlocksForStatusOutput().Any();
                                break;
                            case ElementType.STATUS_OUTPUT_TRACK_PRESS_FUNCTION_BLOCK:
                                fitsInModule = QueryAvailablePressFunctionBlocksForStatusOutput().Any();
                                break;
                            // For ISD devices the base module's HasIsd value decides only when
                            // _masterId is 2; other values keep the fit result.
                            case ElementType.SAFETY_INPUT_ISD_DEVICE:
                                if (_masterId == 2)
                                {
                                    fitsInModule = this._BaseModule.Properties.HasIsd.Value;
                                }
                                break;
                        }
                    }
                    Results.AddResult(descriptor, fitsInModule);
                }
            }
            return Results;
        }

        public ResultSet<VirtualNonSafetyInputDescriptor> QueryAddableVirtualNonSafetyInputs()
        {
            var Results = new ResultSet<VirtualNonSafetyInputDescriptor>();
            // Only the base module's virtual non-safety input descriptors are considered, and the
            // result holds an array of them.
            foreach (var descriptor in _BaseModule.Descriptor.ElementDescriptors.OfType<VirtualNonSafetyInputDescriptor>().ToArray())
            {
                var fitsInModule = true;
                // Types not named in the switch stay enabled.
                switch (descriptor.ElementType)
                {
                    case ElementType.VIRTUAL_NON_SAFETY_INPUT_MANUAL_RESET:
                    case ElementType.VIRTUAL_NON_SAFETY_INPUT_CANCEL_OFF_DELAY:
                        // this elmenet have a virtual reset bit index property that must be available
                        fitsInModule = VirtualResetBitIndex.AvailableValues(this).Any();
                        break;
                    case ElementType.VIRTUAL_NON_SAFETY_INPUT_ON_OFF:
                    case ElementType.VIRTUAL_NON_SAFETY_INPUT_MUTE_ENABLE:
                        // this elementhave a virtual input bit index property that must be available
                        fitsInModule = VirtualInputBitIndex.AvailableValues(this).Any();
                        break;
                }
                Results.AddResult(descriptor, fitsInModule);
            }
            return Results;
        }
        #endregion
        #region Adding Functional Elements

        public ResultSet<PhysicalElementDescriptor> QueryAddableFunctionalInputs()
        {
            var Results = new ResultSet<PhysicalElementDescriptor>();
            // Descriptors are gathered from every module, duplicates removed, and only safety and
            // non-safety input categories kept.
            foreach (PhysicalElementDescriptor descriptor in _Modules.SelectMany(m => m.Descriptor.ElementDescriptors).Distinct()
                .Where(d => (d.CategoryType == CategoryType.SAFETY_INPUT || d.CategoryType == CategoryType.NON_SAFETY_INPUT)).ToList<ElementDescriptor>().OfType<PhysicalElementDescriptor>())
            {
                bool isValid = false;
                // A descriptor is enabled when at least one module both offers it and has room for
                // it.
                bool fitsInModule = _Modules.Any(m => m.Descriptor.ElementDescriptors.Contains(descriptor) && m.WillElementFit(descriptor));
                if (fitsInModule)
                {
                    isValid = true;
                    // For an ISD device the _masterId rule from QueryAddablePhysicalElements
                    // applies here too.
                    if (descriptor.ElementType == ElementType.SAFETY_INPUT_ISD_DEVICE && _masterId == 2)
                    {
                        isValid = this._BaseModule.Properties.HasIsd.Value;
                    }
                }
                Results.AddResult(descriptor, isValid);
            }
            return Results;
        }

        public ResultSet<BlockElementDescriptor> QueryAddableFunctionalElements()
        {
            var Results = new ResultSet<BlockElementDescriptor>();
            foreach (var descriptor in _FunctionBlockDescriptors)
            {
                // Every descriptor gets the same flag: all are enabled while function blocks
                // remain in the project, and all are disabled once none remain.
                var isValid = TotalRemainingFunctionBlocks > 0;
                Results.AddResult(descriptor, isValid);
            }
            return Results;
        }

        public ResultSet<OutputNode> QueryAddableFunctionalReferences(Functional.Page page, int row, int column)
        {
            var Results = new ResultSet<OutputNode>();
            var possibleReferences = new List<OutputNode>();
            if (page == null)
            {
                throw new System.ArgumentNullException("page");
            }
            // Rows must lie in 0 to FUNCTIONAL_DIAGRAM_ROWS minus 1, while columns stop one
            // earlier, so the last diagram column can never take a reference.
            if (row < 0 || row >= Constants.FUNCTIONAL_DIAGRAM_ROWS)
            {
                throw new System.ArgumentOutOfRangeException("row");
            }
            if (column < 0 || column >= Constants.FUNCTIONAL_DIAGRAM_COLUMNS - 1)
            {
                throw new System.ArgumentOutOfRangeException("column");
            }
            Element.Base element;
            // Candidates are all output nodes of inputs, only visible output nodes of function
            // blocks, and all output nodes of safety outputs that are available.
            foreach (Input input in _Inputs)
            {
                foreach (OutputNode outputNode in input.Properties.OutputNodes)
                {
                    possibleReferences.Add(outputNode);
                }
            }
            foreach (Block block in _FunctionBlocks)
            {
                foreach (OutputNode outputNode in block.Properties.OutputNodes)
                {
                    if (outputNode.Visibility == NodeVisibility.Visible)
                    {
                        possibleReferences.Add(outputNode);
                    }
                }
            }
            foreach (SafetyOutput output in _SafetyOutputs)
            {
                if (output.IsAvailable == true)
                {
                    foreach (OutputNode outputNode in output.Properties.OutputNodes)
                    {
                        possibleReferences.Add(outputNode);
                    }
                } // Outputs
            }
            foreach (OutputNode outputNode in possibleReferences)
            {
                var isValid = true;
                // The element that owns the node is reached through the node's owner property set.
                element = outputNode.Owner.Parent;
                // Outputs are never able to be moved in the functional diagram.
                if (!(element is SafetyOutput))
                {
                    // Inputs and blocks cannot be referenced on the page they are placed on, or on
                    // a page that already shows them.
                    if (element.Properties.MasterLocation.Value.Page == page)
                    {
                        isValid = false;
                    }
                    if (page.HasElementEntry(element) == true)
                    {
                        isValid = false;
                    }
                }
                // A page never gets two references to the same node.
                if (page.HasReferenceEntry(outputNode) == true)
                {
                    isValid = false;
                }
                // An occupied target cell disables every candidate, but each candidate is still
                // listed.
                if (page.HasEntry(row, column) == true)
                {
                    isValid = false;
                }
                Results.AddResult(outputNode, isValid);
            }
            return Results;
        }
        #endregion
        #region Drag & Drop Functions
        public ResultSet<Module> QueryValidModulesForNewPhysicalElement(PhysicalElementDescriptor NewElementDescriptor)
        {
            var Results = new ResultSet<Module>();
            if (NewElementDescriptor == null)
            {
                // A null descriptor gives an empty result instead of an exception.
                return Results;
            }
            foreach (var Module in _Modules)
            {
                // EtherCAT modules are left out of the result entirely; every other module is
                // listed, valid when it offers the descriptor and has room.
                if (Module.Descriptor.ModuleType != ModuleType.ETHERCAT)
                {
                    var validElement = Module.Descriptor.ElementDescriptors.Contains(NewElementDescriptor);
                    var validSpace = Module.WillElementFit(NewElementDescriptor);
                    var isValid = validElement && validSpace;
                    Results.AddResult(Module, isValid);
                }
            }
            return Results;
        }

        public ResultSet<Module> QueryValidModulesForExistingPhysicalElement(IPhysicalElement ExistingElement)
        {
            var Results = new ResultSet<Module>();
            // A null element gives an empty result.
            if (ExistingElement == null)
            {
                return Results;
            }
            foreach (var Module in _Modules)
            {
                var moduleFound = false;
                // A module is a candidate only when it offers a descriptor with the same category
                // and element type as the element.
                foreach (PhysicalElementDescriptor descriptor in Module.Descriptor.ElementDescriptors.OfType<PhysicalElementDescriptor>())
                {
                    if (descriptor.CategoryType == ExistingElement.Category && descriptor.ElementType == ExistingElement.Type)
                    {
                        moduleFound = true;
                        break;
                    }
                }
                var isValid = false;
                if (moduleFound)
                {
                    // The element's current module is always valid without a fit check, because
                    // the element already occupies its terminals there.
                    if (ExistingElement.Properties.Module.Value == Module)
                    {
                        isValid = true;
                    }
                    else
                    {
                        if (Module.WillElementFit(ExistingElement))
                        {
                            isValid = true;
                        }
                        // prevent a manual reset on an expansion module from being dragged to the system
                        if (isValid == true)
                        {
                            // A manual reset that has the SYSTEM reset option may only go to the
                            // first module in _Modules.
                            if ((ExistingElement is IManualReset) && (ExistingElement.Properties.ResetOptions.Value.Contains(ManualResetOptionType.SYSTEM) == true) && (Module != _Modules.ElementAt<Module>(0)))
                            {
                                isValid = false; // index 0 is always the base module
                            }

                        }
                    }
                }
                Results.AddResult(Module, isValid);
            }
            return Results;
        }

        /// <summary>
        /// Every input that implements IManualReset is listed as enabled, and other inputs are left
        /// out.
        /// </summary>
        public ResultSet<IManualReset> QueryValidManualResetsForPhysicalElement()
        {
            var Results = new ResultSet<IManualReset>();
            foreach (Element.Input Input in _Inputs)
            {
                if (Input is IManualReset)
                {
                    Results.AddResult((IManualReset)Input, true);
                }
            }
            return Results;
        }
        #endregion

        #region Drag & Drop Drag Over Circuit Options
        public ResultSet<CircuitDefinition> QueryAvailableCircuitOptions(Module ParentModule, Element.Base Element)
        {
            var Results = new ResultSet<CircuitDefinition>();
            Property.Owner Properties = null;
            Terminals.Owner Terminals = null;
            User terminalUser = null;
            // A null module, a null element or an element that is not an IUser gives an empty
            // result.
            if (ParentModule == null)
            {
                return Results;
            }
            Terminals = ParentModule.Terminals;
            if (Element == null)
            {
                return Results;
            }
            if ((Element is IUser) == false)
            {
                return Results;
            }
            terminalUser = (Element as IUser).TerminalUser;
            Properties = Element.Properties;
            // A safety output offers only its current circuit, always enabled, so its circuit
            // cannot be changed here.
            if (Element is SafetyOutput)
            {
                Results.AddResult(Element.Properties.Circuit.CircuitValue, true);
                return Results;
            }
            // Each allowable circuit is listed, enabled only when the module's terminals can hold
            // it for this element's terminal user and the circuit rule returns VALID.
            foreach (var Circuit in Properties.Circuit.AllowableCircuits)
            {
                var Valid = false;
                if ((Terminals.WillCircuitFit(Circuit, terminalUser) == true) && (Rules.Circuits.Case_NNNN_CanCircuitDefinitionBeUsed(Element, Circuit) == RulingType.VALID))
                {
                    Valid = true;
                }
                Results.AddResult(Circuit, Valid);
            }
            return Results;
        }

        /// <summary>
        /// Unlike the element overload, terminal fit is checked with no terminal user and no
        /// circuit rule is applied.
        /// </summary>
        public ResultSet<CircuitDefinition> QueryAvailableCircuitOptions(Module ParentModule, CircuitGroup InitialCircuitGroup)
        {
            var Results = new ResultSet<CircuitDefinition>();
            Terminals.Owner Terminals = null;
            if (ParentModule == null)
            {
                return Results;
            }
            Terminals = ParentModule.Terminals;
            // Every circuit in the group is listed, enabled when it fits on the module's
            // terminals.
            foreach (var Circuit in InitialCircuitGroup)
            {
                var Valid = Terminals.WillCircuitFit(Circuit, null);
                Results.AddResult(Circuit, Valid);
            }
            return Results;
        }
        #endregion
    }
}
