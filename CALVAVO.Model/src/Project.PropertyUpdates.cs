using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;

namespace CALVAVO.Model
{
    /// <summary>
    /// Applying edited copies of properties to the project, its Ethernet settings, its modules and
    /// its elements. Callers edit a copy (Owner.CreateCopy) and hand it in; only what differs is
    /// applied, inside one change handle, so the change is undone and reported as one.
    /// </summary>
    public partial class Project : INotifyPropertyChanged
    {
        /// <summary>
        /// True when both owners hold a property of this type and their values differ.
        /// </summary>
        private bool IsPropertyChanging(Owner actualProperties, Owner revisedProperties, PropertyType propertyType)
        {
            // Both owners are asked by type, so order of properties in either owner does not
            // matter.
            Property.Base actual = actualProperties.LookupProperty(propertyType);
            Property.Base revised = revisedProperties.LookupProperty(propertyType);
            // A property missing on either side counts as unchanged, so a property the copy lacks
            // is never applied.
            if (actual == null || revised == null)
            {
                return false;
            }
            return !actual.DoesValueMatch(revised);
        }

        /// <summary>
        /// Applies the edited properties of an element: its name, its module and circuit (physical
        /// elements), its place on the functional diagram and its page references, its wiring
        /// (connections are added and removed to match the input and output nodes of the copy),
        /// its virtual status number and network locations, and every other setting.
        /// </summary>
        public void UpdateElementProperties(Element.Base Element, Owner NewProperties)
        {
            if (Element == null) { throw new ArgumentNullException("Element"); }
            if (NewProperties == null) { throw new ArgumentNullException("NewProperties"); }

            Owner actualProperties = Element.Properties;
            // The copy must carry the same set of properties as the element before any value is
            // compared or applied.
            if (!actualProperties.DoesDefinitionMatch(NewProperties))
            {
                throw new Exception("Invalid element properties submitted");
            }

            int changes = 0;
            // The checks below throw inside the handle, after any earlier edits in this call have
            // already been made.
            using (ChangeManager.CreateChangeHandle())
            {
                if (IsPropertyChanging(actualProperties, NewProperties, PropertyType.TEXT_STRING_NAME))
                {
                    // The name is checked in the module the copy names, which is null when the
                    // copy has no module property.
                    Module module = NewProperties.Module != null ? NewProperties.Module.Value : null;
                    if (IsElementNameUsed(module, NewProperties.Name.Value, Element))
                    {
                        throw new Exception("Attempt to rename an element to a name already in use");
                    }
                    actualProperties.Name.Value = NewProperties.Name.Value;
                    changes++;
                }

                // Only physical elements that already have both a module and a circuit go through
                // the equipment step.
                if (Element is CALVAVO.Model.Element.IPhysicalElement && actualProperties.Module != null && actualProperties.Circuit != null)
                {
                    changes += HandleEquipmentPropertyChanges((CALVAVO.Model.Element.IPhysicalElement)Element, NewProperties);
                }

                changes += UpdateElementLocations(Element, NewProperties);

                changes += UpdateFunctionalInputNodeConnections(actualProperties, NewProperties);
                changes += UpdateFunctionalOutputNodeConnections(actualProperties, NewProperties);

                if (IsPropertyChanging(actualProperties, NewProperties, PropertyType.SELECTION_VIRTUAL_STATUS_OUTPUT_NUMBER))
                {
                    int oldNumber = actualProperties.VirtualStatusOutputNumber.Value;
                    int newNumber = NewProperties.VirtualStatusOutputNumber.Value;
                    // Valid numbers run from 0 to MAXIMUM_VIRTUAL_STATUS_OUTPUTS - 1; this check
                    // comes before the number is used as an index.
                    if (newNumber < 0 || newNumber >= Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS)
                    {
                        throw new Exception("virtual status number out of range");
                    }
                    // Any occupant of the new slot blocks the change, and nothing has been stored
                    // for this property yet.
                    if (_VirtualStatusAssignments[newNumber] != null)
                    {
                        throw new Exception("Virtual status assignment already in use.");
                    }
                    CALVAVO.Model.Element.VirtualStatusOutput virtualOutput = Element as CALVAVO.Model.Element.VirtualStatusOutput;
                    // The assignment table changes only for virtual status outputs registered with
                    // the project; any other element just gets the number stored.
                    if (virtualOutput != null && _VirtualStatusOutputs.Contains(virtualOutput))
                    {
                        // The old slot is cleared only if it is in range and still holds this
                        // output, so another output's slot is never cleared.
                        if (oldNumber >= 0 && oldNumber < Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS && _VirtualStatusAssignments[oldNumber] == virtualOutput)
                        {
                            _VirtualStatusAssignments[oldNumber] = null;
                        }
                        _VirtualStatusAssignments[newNumber] = virtualOutput;
                    }
                    actualProperties.VirtualStatusOutputNumber.Value = newNumber;
                    changes++;
                }
                if (IsPropertyChanging(actualProperties, NewProperties, PropertyType.SELECTION_PROFINET_LOCATION))
                {
                    actualProperties.ProfinetLocation.Value = NewProperties.ProfinetLocation.Value;
                    changes++;
                }
                if (IsPropertyChanging(actualProperties, NewProperties, PropertyType.SELECTION_ETHERCAT_LOCATION))
                {
                    actualProperties.EthercatLocation.Value = NewProperties.EthercatLocation.Value;
                    changes++;
                }

                changes += HandleGenericPropertyChanges(actualProperties, NewProperties);

                // One Updated event however many properties changed, and none when nothing did.
                if (changes > 0)
                {
                    Element.FireEventUpdated();
                }
            }
        }

        /// <summary>
        /// Moves the element to its new master location and moves its output references to their
        /// new cells. A reference is moved from each placement no longer listed to a newly listed
        /// one, in list order; a placement dropped with no new one removes that reference.
        /// </summary>
        private int UpdateElementLocations(Element.Base element, Owner revisedProperties)
        {
            int result = 0;
            Owner actualProperties = element.Properties;

            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.LOCATION_MASTER))
            {
                GridPlacement oldLocation = actualProperties.MasterLocation.Value;
                GridPlacement newLocation = revisedProperties.MasterLocation.Value;
                // A master location must be on a page; clearing it is rejected.
                if (newLocation == null || newLocation.Page == null)
                {
                    throw new Exception("Invalid element location submitted");
                }
                // On the same page the move is left to MoveElementEntry; the occupancy check below
                // applies only across pages or when there was no old location.
                if (oldLocation != null && oldLocation.Page == newLocation.Page)
                {
                    newLocation.Page.MoveElementEntry(element, oldLocation, newLocation);
                }
                else
                {
                    // The target cell is checked before the element leaves its old page, so a
                    // rejected move leaves the element where it was.
                    if (newLocation.Page.HasEntry(newLocation.Row, newLocation.Column))
                    {
                        throw new Exception("The specified entry location is already occupied.");
                    }
                    if (oldLocation != null)
                    {
                        oldLocation.Page.RemoveElementEntry(element, oldLocation);
                    }
                    newLocation.Page.AddElementEntry(element, newLocation);
                }
                // Stored only after the page entries have been moved, so the property and the page
                // agree.
                actualProperties.MasterLocation.Value = newLocation;
                result++;
            }

            if (IsPropertyChanging(actualProperties, revisedProperties, PropertyType.LOCATION_REFERENCES))
            {
                List<GridPlacement> actualReferences = actualProperties.ReferenceLocations.Value;
                List<GridPlacement> revisedReferences = revisedProperties.ReferenceLocations.Value;
                // Placements are compared with DoesMatch, not by reference, and both lists keep
                // the order of their source lists.
                List<GridPlacement> removed = actualReferences.Where(a => !revisedReferences.Any(r => r.DoesMatch(a))).ToList();
                List<GridPlacement> added = revisedReferences.Where(r => !actualReferences.Any(a => a.DoesMatch(r))).ToList();
                // This method can only move or drop existing references; two removed and three
                // added throws before anything is moved.
                if (added.Count > removed.Count)
                {
                    throw new Exception("A new page reference needs AddReferenceToPage");
                }

                for (int index = 0; index < removed.Count; ++index)
                {
                    GridPlacement oldPlacement = removed[index];
                    // The entry at the old cell must be an output node of this element; otherwise
                    // this throws, possibly after earlier references in this loop were moved.
                    PageEntry entry = oldPlacement.Page.GetEntry(oldPlacement.Row, oldPlacement.Column);
                    if (entry == null || entry.OutputNode == null || entry.OutputNode.Owner.Parent != element)
                    {
                        throw new Exception("Page reference of the element not found");
                    }
                    // removed[i] is paired with added[i]; with three removed and one added, the
                    // first moves and the other two are removed from their pages.
                    if (index < added.Count)
                    {
                        GridPlacement newPlacement = added[index];
                        if (newPlacement.Page == oldPlacement.Page)
                        {
                            oldPlacement.Page.MoveEntry(entry, oldPlacement, newPlacement);
                        }
                        else
                        {
                            oldPlacement.Page.RemoveEntry(entry, oldPlacement);
                            newPlacement.Page.AddEntry(entry, newPlacement);
                        }
                        // removed and added were built with ToList, so editing actualReferences
                        // here does not change what the loop walks over.
                        actualReferences.Add(newPlacement);
                    }
                    else
                    {
                        oldPlacement.Page.RemoveEntry(entry, oldPlacement);
                    }
                    // oldPlacement was taken from actualReferences itself, so Remove finds it in
                    // the list.
                    actualReferences.Remove(oldPlacement);
                    // One count per removed placement, whether it was moved or dropped.
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Applies the edited project properties (names, author, note, dates and the industrial
        /// Ethernet protocol flags).
        /// </summary>
        public void UpdateProjectProperties(Owner newProjectProperties)
        {
            if (newProjectProperties == null) { throw new ArgumentNullException("newProjectProperties"); }
            // The copy must carry the same property set as the project before any value is
            // applied.
            if (!_ProjectProperties.DoesDefinitionMatch(newProjectProperties))
            {
                throw new Exception("Invalid project properties submitted");
            }

            using (ChangeManager.CreateChangeHandle())
            {
                Owner actual = _ProjectProperties;
                if (IsPropertyChanging(actual, newProjectProperties, PropertyType.TEXT_STRING_CONFIGURATION_NAME))
                {
                    actual.ConfigurationName.Value = newProjectProperties.ConfigurationName.Value;
                    RaisePropertyChanged("ConfigurationName");
                }
                if (IsPropertyChanging(actual, newProjectProperties, PropertyType.TEXT_STRING_PROJECT_NAME))
                {
                    actual.ProjectName.Value = newProjectProperties.ProjectName.Value;
                    RaisePropertyChanged("ProjectName");
                }
                if (IsPropertyChanging(actual, newProjectProperties, PropertyType.TEXT_STRING_AUTHOR))
                {
                    actual.Author.Value = newProjectProperties.Author.Value;
                    RaisePropertyChanged("Author");
                }
                if (IsPropertyChanging(actual, newProjectProperties, PropertyType.TEXT_STRING_NOTE))
                {
                    actual.Note.Value = newProjectProperties.Note.Value;
                    RaisePropertyChanged("Note");
                }
                // Creation date, Profinet and EtherCAT changes are applied without raising
                // PropertyChanged.
                if (IsPropertyChanging(actual, newProjectProperties, PropertyType.CREATION_DATE))
                {
                    actual.CreationDate.Value = newProjectProperties.CreationDate.Value;
                }
                if (IsPropertyChanging(actual, newProjectProperties, PropertyType.PROJECT_DATE))
                {
                    actual.ProjectDate.Value = newProjectProperties.ProjectDate.Value;
                    RaisePropertyChanged("ProjectDate");
                }
                if (IsPropertyChanging(actual, newProjectProperties, PropertyType.BOOLEAN_PROFINET_ENABLED))
                {
                    actual.ProfinetEnabled.Value = newProjectProperties.ProfinetEnabled.Value;
                }
                if (IsPropertyChanging(actual, newProjectProperties, PropertyType.BOOLEAN_ETHERCAT_ENABLED))
                {
                    actual.EthercatEnabled.Value = newProjectProperties.EthercatEnabled.Value;
                }
            }
        }

        public EthernetSettings EthernetSettings
        {
            get { return _EthernetProperties.EthernetSettings; }
        }

        /// <summary>
        /// Applies the edited Ethernet properties. The change handle carries
        /// UpdateEthernetPropertiesChangeContext, so listeners can tell these changes apart.
        /// </summary>
        public void UpdateEthernetProperties(Owner newEthernetProperties)
        {
            if (newEthernetProperties == null) { throw new ArgumentNullException("newEthernetProperties"); }
            if (!_EthernetProperties.DoesDefinitionMatch(newEthernetProperties))
            {
                throw new Exception("Invalid ethernet properties submitted");
            }

            // The context goes on the handle, so every change made below is reported under it.
            using (ChangeManager.CreateChangeHandle(UpdateEthernetPropertiesChangeContext))
            {
                Owner actual = _EthernetProperties;
                if (IsPropertyChanging(actual, newEthernetProperties, PropertyType.ETHERNET_SETTINGS))
                {
                    // The existing settings object is updated in place rather than replaced.
                    actual.EthernetSettings.UpdateSettings(newEthernetProperties.EthernetSettings);
                    RaisePropertyChanged("EthernetSettings");
                }
                if (IsPropertyChanging(actual, newEthernetProperties, PropertyType.MODBUS_SETTINGS))
                {
                    // Only these two fields are taken from the edited Modbus settings.
                    actual.ModbusSettings.SwapCharacterBytes = newEthernetProperties.ModbusSettings.SwapCharacterBytes;
                    actual.ModbusSettings.NumericalFormat32Bit = newEthernetProperties.ModbusSettings.NumericalFormat32Bit;
                    RaisePropertyChanged("ModbusSettings");
                }
                if (IsPropertyChanging(actual, newEthernetProperties, PropertyType.EIP_PCCC_SETTINGS))
                {
                    // Only these three fields are taken from the edited EIP PCCC settings.
                    actual.EIPPCCCSettings.SwapCharacterBytes = newEthernetProperties.EIPPCCCSettings.SwapCharacterBytes;
                    actual.EIPPCCCSettings.NumericalFormat32Bit = newEthernetProperties.EIPPCCCSettings.NumericalFormat32Bit;
                    actual.EIPPCCCSettings.StringLengthType = newEthernetProperties.EIPPCCCSettings.StringLengthType;
                    RaisePropertyChanged("EIPPCCCSettings");
                }
                if (IsPropertyChanging(actual, newEthernetProperties, PropertyType.ACTUATION_CODE))
                {
                    actual.ActuationCode.Value = newEthernetProperties.ActuationCode.Value;
                }
                if (IsPropertyChanging(actual, newEthernetProperties, PropertyType.NETWORK_TIMEOUT))
                {
                    // Both the timeout value and its enabled flag are taken from the copy.
                    actual.NetworkTimeout.Value = newEthernetProperties.NetworkTimeout.Value;
                    actual.NetworkTimeout.Enabled = newEthernetProperties.NetworkTimeout.Enabled;
                }
            }
        }

        /// <summary>
        /// Applies the edited feature flags of a module. A change to the base module's expandable
        /// or Ethernet flag recomputes whether more modules can be added.
        /// </summary>
        public void UpdateModuleProperties(Module module, Owner newModuleProperties)
        {
            if (module == null) { throw new ArgumentNullException("module"); }
            if (newModuleProperties == null) { throw new ArgumentNullException("newModuleProperties"); }
            // The module must belong to this project before its properties are touched.
            if (!_Modules.Contains(module)) { throw new Exception("Specified module is not in the project"); }
            if (!module.Properties.DoesDefinitionMatch(newModuleProperties))
            {
                throw new Exception("Invalid module properties submitted");
            }

            using (ChangeManager.CreateChangeHandle())
            {
                bool changed = false;
                // Only Boolean properties are applied; other kinds in the copy are ignored.
                foreach (Property.Boolean revised in newModuleProperties.OfType<Property.Boolean>())
                {
                    if (IsPropertyChanging(module.Properties, newModuleProperties, revised.Type))
                    {
                        ((Property.Boolean)module.Properties.LookupProperty(revised.Type)).Value = revised.Value;
                        changed = true;
                    }
                }

                if (changed)
                {
                    // Only the base module's flags decide IsFull, and only when it has an
                    // IsExpandable property.
                    if (module == _BaseModule && module.Properties.IsExpandable != null)
                    {
                        // With N = MAXIMUM_MODULES: an expandable base with Ethernet allows N + 1
                        // modules, an expandable base without Ethernet allows N.
                        int maxModule = (module.Properties.IsExpandable.Value && module.Properties.HasEthernet.Value) ? Constants.MAXIMUM_MODULES + 1 : Constants.MAXIMUM_MODULES;
                        // A base that is not expandable makes the project full whatever the module
                        // count.
                        IsFull = !module.Properties.IsExpandable.Value || _Modules.Count >= maxModule;
                    }
                    module.FireEventUpdated();
                }
            }
        }

        /// <summary>
        /// Default properties for a new virtual status output: the first free virtual status
        /// number and network locations, and the first candidate for each selector.
        /// </summary>
        public Owner CreateDefaultVirtualStatusOutputProperties(VirtualElementDescriptor descriptor)
        {
            // A null descriptor yields null rather than an exception.
            if (descriptor == null)
            { return null; }

            Owner newElementProperties = descriptor.CreateDefaultProperties();

            // Each default is set only when the descriptor has that property and a candidate
            // exists; otherwise the descriptor's own default stays.
            if (newElementProperties.VirtualStatusOutputNumber != null)
            {
                var firstAvailableNumber = QueryAvailableVirtualStatusNumbers(null).FirstOrDefault(r => r.IsAvailable);
                if (firstAvailableNumber != null)
                {
                    newElementProperties.VirtualStatusOutputNumber.Value = firstAvailableNumber.Value;
                }
            }

            if (newElementProperties.ProfinetLocation != null)
            {
                var firstAvailableLocation = QueryAvailableProfinetLocations(descriptor, null).FirstOrDefault();
                if (firstAvailableLocation != null)
                {
                    newElementProperties.ProfinetLocation.Value = firstAvailableLocation;
                }
            }

            if (newElementProperties.EthercatLocation != null)
            {
                var firstAvailableLocation = QueryAvailableEthercatLocations(descriptor, null).FirstOrDefault();
                if (firstAvailableLocation != null)
                {
                    newElementProperties.EthercatLocation.Value = firstAvailableLocation;
                }
            }

            if (newElementProperties.InputSelector != null)
            {
                var firstAvailableInput = QueryAvailableStatusOutputInputs(descriptor.ElementType, true).FirstOrDefault();
                if (firstAvailableInput != null)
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

            if (newElementProperties.MutingBlockSelector != null)
            {
                var firstAvailableMutingBlock = QueryAvailableMutingBlocks().FirstOrDefault();
                if (firstAvailableMutingBlock != null)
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

            return newElementProperties;
        }

        /// <summary>
        /// The first free single cell in the input column (column 0) of the functional pages. When
        /// every page is full the placement is on a new page, which the add registers with the
        /// project (see AddNewEquipmentElement).
        /// </summary>
        private GridPlacement GetNextAvailableFunctionalInputLocation()
        {
            foreach (Functional.Page page in _FunctionalPages)
            {
                int row;
                // Pages are tried in list order, so the first page with a free cell wins.
                if (page.GetNextAvailableRow(0, 1, out row))
                {
                    return new GridPlacement(page, row, 0);
                }
            }
            // The new page is created here but not added to _FunctionalPages.
            return new GridPlacement(new Functional.Page(this), 0, 0);
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // With no listeners the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
