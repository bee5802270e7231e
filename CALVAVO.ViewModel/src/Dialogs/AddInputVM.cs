/*
 * Builds the icon picker for adding an input, then sends each picked icon to the matching add
 * flow. The constructor fills Categories with physical input icons grouped by category, with
 * virtual non-safety inputs when Ethernet is enabled, and with references when a page cell is
 * known. Each icon carries one of the OnSelect handlers. Physical and virtual picks open an
 * EditPropertiesVM whose callback adds the element and selects it, while a reference is added at
 * once. Every path ends in RequestCloseCommand, whose OnClose may first restore saved input
 * properties in SC10 mode; it shares that state with OnSelect through _isFromOnSelect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using CALVAVO.Model.Query;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Dialogs.EditProperties;
using CALVAVO.ViewModel.Info;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    using System.Windows.Input;

    /// <summary>
    /// VM for dialog to add a new input
    /// </summary>
    public class AddInputVM : IconSelectorVM
    {
        //-------------------------------------------------------------------------
        // Constructor
        //-------------------------------------------------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInputVM"/> class.
        /// </summary>
        /// <param name="project">project</param>
        /// <param name="gridPlacement">gridPlacement</param>
        /// <param name="module">module</param>
        public AddInputVM(Project project, Module module, GridPlacement gridPlacement)
            : base()
        {
            _project = project;
            _module = module;
            _gridPlacement = gridPlacement;

            // One category per input category the module (or, from the logic page, any module)
            // can take, then the virtual inputs and the references that fit the page cell.
            var physical = (module == null ? project.QueryAddableFunctionalInputs() : project.QueryAddablePhysicalElements(module)).ToArray();
            foreach (var cat in physical.Select(r => r.Value.CategoryType).Distinct().ToList())
            {
                var category = new IconSelectorCategoryVM { Header = new IconSelectorCategoryHeaderVM(cat), MiscText = TextVM.FromCategoryNRemaining(cat, project, module) };
                category.Elements.AddRange(physical.Where(r => r.Value.CategoryType == cat).Select(CreatePhysicalInputIcon));
                Categories.Add(category);
            }
            if (project.IsEthernetEnabled)
            {
                var virtualInputs = new IconSelectorCategoryVM { Header = new IconSelectorCategoryHeaderVM(CategoryType.VIRTUAL_NON_SAFETY_INPUT) };
                virtualInputs.Elements.AddRange(project.QueryAddableVirtualNonSafetyInputs().Select(CreateVirtualInputIcon));
                Categories.Add(virtualInputs);
            }
            // References need a concrete page cell, so OnSelectReference is only wired up when
            // both the placement and its page exist, and it can rely on them.
            if (gridPlacement != null && gridPlacement.Page != null)
            {
                var references = new IconSelectorReferenceCategoryVM { Header = new IconSelectorReferenceHeaderVM() };
                references.Elements.AddRange(project.QueryAddableFunctionalReferences(gridPlacement.Page, gridPlacement.Row, gridPlacement.Column).Select(CreateReferenceIcon));
                Categories.Add(references);
            }
        }

        #region ICommands

        /// <summary>
        /// ICommand to close this dialog.
        /// </summary>
        private ICommand _requestCloseCommand;

        /// <summary>
        /// Gets ICommand to close this dialog.
        /// </summary>
        /// <value>Close Command</value>
        public override ICommand RequestCloseCommand
        {
            get
            {
                // Created on first access and cached, so bindings and the handlers below all
                // execute the same command instance.
                if (_requestCloseCommand == null)
                {
                    _requestCloseCommand = new CALVAVO.ViewModel.Command.StandardCommand(OnClose);
                }
                return _requestCloseCommand;
            }
        }

        /// <summary>
        /// Execution of RequestCloseCommand.
        /// </summary>
        private void OnClose()
        {
            // needs to revert back in the case when go back from input properties dialog
            if (RootVM.IsSC10 && !_isFromOnSelect && _project._previousInputsName.Count > 0)
            {
                // _previousInputsName and _previousInputsProperties are parallel lists: every
                // project input whose FullName equals the name at index i gets the properties at
                // index i, and a name with no match is skipped.
                for (int i = 0; i < _project._previousInputsName.Count; i++)
                {
                
                    foreach (var item in _project.Inputs)
                    {
                        if(item.FullName == _project._previousInputsName[i])
                        {
                            // A matched name whose stored properties are null aborts the close
                            // with an exception, before the lists are cleared.
                            if (_project._previousInputsProperties[i] == null)
                            {
                                throw new Exception("AddInputVM.OnClose: properties not found.");
                            }
                            _project.UpdateElementProperties(item, _project._previousInputsProperties[i]);
                        }
                    }
                }
                // Both lists and the flag are reset, so a later close of this dialog does not
                // restore the same properties again.
                _project._previousInputsName.Clear();
                _project._previousInputsProperties.Clear();
                _isFromOnSelect = false;
            }

            // When OnSelect has set the flag, the restore block is skipped and the flag stays
            // true, so later closes of this instance skip the restore as well.
            Close();
        }

        #endregion
        //-------------------------------------------------------------------------------------------------
        // Properties
        //-------------------------------------------------------------------------------------------------

        /// <summary>
        /// Gets the header text for the dialog
        /// </summary>
        /// <value>HeaderText</value>
        public override TextVM HeaderText
        {
            get { return TextVM.FromTextKey(Language.TextKey.INPUTS_OUTPUTS_ADDINPUT); }
        }

        /// <summary>
        /// _project
        /// </summary>
        private readonly Project _project;

        /// <summary>
        /// Gets _project
        /// </summary>
        /// <value>_project</value>
        public Project Project
        {
            get { return _project; }
        }

        /// <summary>
        /// module
        /// </summary>
        private readonly Module _module;

        /// <summary>
        /// Gets module
        /// </summary>
        /// <value>module</value>
        public Module Module
        {
            get { return _module; }
        }

        /// <summary>
        /// gridPlacement
        /// </summary>
        private readonly GridPlacement _gridPlacement;

        /// <summary>
        /// Gets gridPlacement
        /// </summary>
        /// <value>gridPlacement</value>
        public GridPlacement GridPlacement
        {
            get { return _gridPlacement; }
        }

        private List<SubMenuVM> _subMenus;
        private int _isModifiedCount;
        private bool _isFromOnSelect;

        //-------------------------------------------------------------------------------------------------
        // Methods
        //-------------------------------------------------------------------------------------------------

        /// <summary>
        /// Executed if a virtual input is selected. 
        /// </summary>
        /// <param name="selectedIcon">descriptor icon</param>
        private void OnSelectVirtualInput(DescriptorIconVM selectedIcon)
        {
            // The cast holds because CreateVirtualInputIcon is the only place this handler is
            // attached, and it passes VirtualNonSafetyInputDescriptor values.
            VirtualNonSafetyInputDescriptor selectedDescriptor = (VirtualNonSafetyInputDescriptor)selectedIcon.ElementDescriptor;

            CALVAVO.Model.Property.Owner newProperties = Project.CreateDefaultVirtualInputProperties(selectedDescriptor, GridPlacement);

            // The input is not added here: AddNewVirtualNonSafetyInput runs only when the
            // properties dialog calls the callback with the edited data, and the new element is
            // then selected.
            ShowDialogMessage msg = new ShowDialogMessage(new CALVAVO.ViewModel.Dialogs.EditProperties.EditPropertiesVM(
                Project,
                newProperties,
                (newPropertyData) =>
                {
                    VirtualNonSafetyInput newElement = Project.AddNewVirtualNonSafetyInput(selectedDescriptor, newPropertyData);
                    MessengerInstance.Send(new SelectItemMessage(newElement));
                },
                selectedIcon.ElementDescriptor.ElementType,
                0
                ));

            MessengerInstance.Send(msg);

            // This dialog closes right after the properties dialog is requested, not after the
            // element exists.
            RequestCloseCommand.Execute(null);
        }

        /// <summary>
        /// Executed if a selection was made. Opens the dialog to set the creation properties
        /// </summary>
        /// <param name="selectedIcon">Selected Icon</param>
        private void OnSelect(DescriptorIconVM selectedIcon)
        {
            // Only CreatePhysicalInputIcon attaches this handler, and it passes
            // PhysicalElementDescriptor values, so the cast holds.
            PhysicalElementDescriptor selectedDescriptor = (PhysicalElementDescriptor)selectedIcon.ElementDescriptor;

            // Returns the first project module whose addable physical elements include an
            // available one of the picked element type, or null when no module has one.
            Module findNextAllowedModuleWithAdressing()
            {
                return Project.Modules.FirstOrDefault(mod => Project.QueryAddablePhysicalElements(mod).Any(
                    r => r.IsAvailable && r.Value.ElementType == selectedDescriptor.ElementType));
            }
            // Example: with a null module, and a picked type that only the second module still has
            // free, the properties are created for that second module; if no module has room,
            // nextModule is null.
            Module nextModule = _module ?? findNextAllowedModuleWithAdressing();
            CALVAVO.Model.Property.Owner newProperties = Project.CreateDefaultElementProperties(nextModule, selectedDescriptor, GridPlacement);
            //if ISD is present in the project, set any ISD input that is added to manual addressing with the autoconfig flags from other ISD input
            if (selectedDescriptor.ElementType == ElementType.SAFETY_INPUT_ISD_DEVICE && _project.HasISDInput())
            {
                // New ISD inputs take the project's autoconfig, reversed-order and power-up
                // acknowledge settings, so they match the ISD inputs already present.
                newProperties.ISDChannel.Autoconfig = _project.AutoConfig;
                newProperties.ISDChannel.ReversedOrder = _project.ReversedOrder;
                newProperties.ISDChannel.PowerupAckRequired = _project.PowerupAck;
            }
            // The cell is written into MasterLocation only when both a placement and a master
            // location exist; otherwise the defaults from CreateDefaultElementProperties stay.
            if (GridPlacement != null)
            {
                if (newProperties.MasterLocation != null)
                {
                    newProperties.MasterLocation.Value.Page = GridPlacement.Page;
                    newProperties.MasterLocation.Value.Row = GridPlacement.Row;
                    newProperties.MasterLocation.Value.Column = GridPlacement.Column;
                }
            }

            // As with virtual inputs, AddNewEquipmentElement runs only through the callback, which
            // then selects the new element.
            ShowDialogMessage msg = new ShowDialogMessage(new CALVAVO.ViewModel.Dialogs.EditProperties.EditPropertiesVM
            (
                Project,
                newProperties,
                (newPropertyData) =>
                {
                    var newElement = Project.AddNewEquipmentElement(selectedDescriptor, newPropertyData, true);
                    MessengerInstance.Send(new SelectItemMessage(newElement));
                },
                selectedIcon.ElementDescriptor.ElementType,
                _isModifiedCount
            ));

            MessengerInstance.Send(msg);
            // In SC10 mode with test pulses enabled on the first module, the flag makes the
            // following close skip the restore in OnClose; this reads Modules[0], so it needs at
            // least one module.
            if (RootVM.IsSC10 && !_project.Modules[0].Properties.DisableTestPulse.Value)
            {
                _isFromOnSelect = true;
            }

            RequestCloseCommand.Execute(null);
        }

        private void OnSelectReference(ReferenceIconVM icon)
        {
            // A new GridPlacement with the same cell is passed, so the model does not hold the
            // dialog's own placement instance.
            Project.AddReferenceToPage(icon.OutputNode, new GridPlacement { Page = GridPlacement.Page, Row = GridPlacement.Row, Column = GridPlacement.Column });

            // The selection targets the reference to the same output node on the dialog's page.
            SelectItemMessage msg = new SelectItemMessage(new ElementReference(icon.OutputNode, _gridPlacement.Page));
            MessengerInstance.Send(msg);

            RequestCloseCommand.Execute(null);
        }

        #region Info
        /// <summary>
        /// allows accessing help page about inputs and statuses
        /// </summary>
        private StandardCommand _infoCommand;

        public StandardCommand InfoCommand
        {
            get
            {
                // Created and labelled with the help text on first access; later gets return the
                // cached command.
                if (_infoCommand == null)
                {
                    _infoCommand = new StandardCommand(OnInfo);
                    _infoCommand.Label = TextVM.FromTextKey(TextKey.BUTTON_HELP);
                }

                return _infoCommand;
            }
        }

        private void OnInfo()
        {
            RootVM.ShowHelp(HelpTopic.ADDING_INPUTS_AND_STATUS_OUTPUTS);
        }
        #endregion

        private DescriptorIconVM CreatePhysicalInputIcon(Result<PhysicalElementDescriptor> result)
        {
            // The availability predicate ignores its argument and reads IsAvailable from the
            // result captured when the constructor's query ran.
            return new DescriptorIconVM(result.Value, OnSelect, ed => result.IsAvailable);
        }

        private void OnCloseSubMenus(object s, EventArgs e)
        {
            // Executes each submenu's own close command in list order.
            foreach (var subMenu in _subMenus)
            {
                subMenu.RequestCloseCommand.Execute(null);
            }
        }

        private DescriptorIconVM CreateVirtualInputIcon(Result<VirtualNonSafetyInputDescriptor> result)
        {
            return new DescriptorIconVM(result.Value, OnSelectVirtualInput, ed => result.IsAvailable);
        }

        private ReferenceIconVM CreateReferenceIcon(Result<OutputNode> res)
        {
            // Same pattern as the other icon factories: the predicate reads the captured result's
            // IsAvailable.
            return new ReferenceIconVM(res.Value, OnSelectReference, icon => res.IsAvailable);
        }
    }
}
