/*
 * Sets up the state of a project and exposes it. The project holds a base controller module,
 * catalogues of the module, function-block and virtual-status-output types it may use, and live
 * lists of elements, connections, pages, check-list results and virtual status outputs. The main
 * constructor checks the property owners it is given, picks the base module family and fills the
 * catalogues. It then creates the first functional page, places the base module's safety outputs
 * on it, builds the ladder logic model and calls RegenerateBackgroundData to fill the derived
 * data. Most lists are published as read-only views, while virtual status output slots and columns
 * are changed through methods that raise PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Model.Element;
using CALVAVO.Model.ExecutionOrder;
using CALVAVO.Model.Functional;
using CALVAVO.Model.InputTracking;
using CALVAVO.Model.LadderLogic;
using CALVAVO.Model.Property;
using CALVAVO.Model.Resets;
using CALVAVO.Model.Terminals;
using Input = CALVAVO.Model.Element.Input;
using Block = CALVAVO.Model.Element.Block;

namespace CALVAVO.Model
{
    public partial class Project : INotifyPropertyChanged
    {
        /// <summary>
        /// Forwards to the main constructor with masterId 0, so MasterId later reports a value
        /// derived from the type of the base module.
        /// </summary>
        public Project(CALVAVO.Model.Property.Owner initialProjectProperties, CALVAVO.Model.Property.Owner initialControllerProperties, 
                       CALVAVO.Model.Property.Owner initialEthernetProperties, bool autoCreateSafetyOutputs) : this (initialProjectProperties, initialControllerProperties, initialEthernetProperties, autoCreateSafetyOutputs, 0)
        {
        }

        /// <summary>
        /// Eight-slot arrays of lists, each list starting empty and independent of the others,
        /// paired by position with the eight names in _ISDDeviceNames.
        /// </summary>
        private List<ISDInput> _ISDInputs = new List<ISDInput>();
        private List<ISDInput>[] _ISDInputsArr = new List<ISDInput>[]
        {
            new List<ISDInput>(),
            new List<ISDInput>(),
            new List<ISDInput>(),
            new List<ISDInput>(),
            new List<ISDInput>(),
            new List<ISDInput>(),
            new List<ISDInput>(),
            new List<ISDInput>(),
        };

        private List<ISDInput>[] _ISDInputsArr2 = new List<ISDInput>[]
        {
            new List<ISDInput>(),
            new List<ISDInput>(),
            new List<ISDInput>(),
            new List<ISDInput>(),
            new List<ISDInput>(),
            new List<ISDInput>(),
            new List<ISDInput>(),
            new List<ISDInput>(),
        };

        private string[] _ISDDeviceNames = 
        {
            "DCD1",
            "DCD2",
            "DCD3",
            "DCD4",
            "DCD5",
            "DCD6",
            "DCD7",
            "DCD8",
        };

        /// <summary>
        /// Computes the execution order of function blocks and safety outputs; FunctionBlocksOrder,
        /// ExecutionOrderList and ExecutionOrderGroups return its results, which are refreshed only
        /// when RegenerateBackgroundData runs.
        /// </summary>
        private ExecutionOrder.Calculator _ExecutionOrderCalculator = new ExecutionOrder.Calculator();

        /// <summary>
        /// The base module is the only terminal owner the constructor adds here.
        /// </summary>
        private List<Terminals.IOwner> _TerminalOwners = new List<Terminals.IOwner>();

        private List<Element.Base> _FunctionalElements = new List<Element.Base>();

        /// <summary>
        /// Each new instance takes the current value of the shared _projectIdSeed and then
        /// increments it, so projects created one after another get consecutive ids.
        /// </summary>
        private readonly int _projectId = _projectIdSeed++;
        /// <summary>
        /// Catalogues of the element types this project offers, filled once by the constructor; an
        /// SC10 base gets fewer module and function block types.
        /// </summary>
        private BulkObservableCollection<ModuleDescriptor> _ModuleDescriptors = new BulkObservableCollection<ModuleDescriptor>();
        private BulkObservableCollection<BlockElementDescriptor> _FunctionBlockDescriptors = new BulkObservableCollection<BlockElementDescriptor>();
        private BulkObservableCollection<VirtualElementDescriptor> _VirtualStatusOutputDescriptors = new BulkObservableCollection<VirtualElementDescriptor>();

        protected BulkObservableCollection<Module> _Modules = new BulkObservableCollection<Module>();
        private BulkObservableCollection<Input> _Inputs = new BulkObservableCollection<Input>();
        private BulkObservableCollection<SafetyOutput> _SafetyOutputs = new BulkObservableCollection<SafetyOutput>();
        private BulkObservableCollection<StatusOutput> _StatusOutputs = new BulkObservableCollection<StatusOutput>();
        private BulkObservableCollection<VirtualStatusOutput> _VirtualStatusOutputs = new BulkObservableCollection<VirtualStatusOutput>();
        private BulkObservableCollection<Element.VirtualNonSafetyInput> _VirtualNonSafetyInputs = new BulkObservableCollection<Element.VirtualNonSafetyInput>();
        /// <summary>
        /// Fixed-size slot tables, one entry per possible virtual status output and per possible
        /// column; a null entry marks a free slot.
        /// </summary>
        private VirtualStatusOutput[] _VirtualStatusAssignments = new VirtualStatusOutput[Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS];
        private SafetyOutput[] _VirtualStatusOutputColumns = new SafetyOutput[Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUT_COLUMNS];
        private BulkObservableCollection<Block> _FunctionBlocks = new BulkObservableCollection<Block>();

        private BulkObservableCollection<Connection> _FunctionalConnections = new BulkObservableCollection<Connection>();
        private BulkObservableCollection<Functional.Page> _FunctionalPages = new BulkObservableCollection<Functional.Page>(); 

        private BulkObservableCollection<ResponseTimeSet> _SafetyOutputResponseTimeSets = new BulkObservableCollection<ResponseTimeSet>();

        /// <summary>
        /// Two separate group managers; DeleteAllVirtualStatusOutputs removes the track-input group
        /// outputs from the Virtuals one only.
        /// </summary>
        private GroupManager _InputTrackingGroupManager = new GroupManager();
        private GroupManager _InputTrackingGroupManagerVirtuals = new GroupManager();
        private BulkObservableCollection<CheckList.Error> _CheckListErrors = new BulkObservableCollection<CheckList.Error>();

        private BulkObservableCollection<CheckList.Warning> _CheckListWarnings = new BulkObservableCollection<CheckList.Warning>();

        private LadderLogic.Page _LadderLogicPage = new LadderLogic.Page();

        private ResetManager _ResetManager = new ResetManager();

        private  BitIndexer _BitIndexer = new BitIndexer();

        /// <summary>
        /// Gate for RegenerateBackgroundData: while false, that method rebuilds nothing.
        /// </summary>
        private bool _Regenerate = true;

        private int _FeatureID = 1;

        /// <summary>
        /// Builds a project around one base controller. All three property owners are required, and
        /// the project properties must match DefaultProjectProperties. masterId picks the base
        /// family: 4 selects SC10, and any other value uses the CALVAVO base or its analog variant.
        /// masterId 0 is kept as given, and MasterId then derives the reported id from the base
        /// module.
        /// </summary>
        public Project(CALVAVO.Model.Property.Owner initialProjectProperties, CALVAVO.Model.Property.Owner initialControllerProperties,
                       CALVAVO.Model.Property.Owner initialEthernetProperties, bool autoCreateSafetyOutputs, int masterId)
        {
            // All three owners are checked for null before any of them is read, so a null argument
            // fails before any work is done.
            if (initialProjectProperties == null)
            {
                throw new ArgumentNullException("initialProjectProperties");
            }

            if (initialControllerProperties == null)
            {
                throw new ArgumentNullException("initialControllerProperties");
            }

            if (initialEthernetProperties == null)
            {
                throw new ArgumentNullException("initialEthernetProperties");
            }

            // The project owner must have the same property definitions as
            // DefaultProjectProperties; any other set is refused before anything is copied.
            if (!initialProjectProperties.DoesDefinitionMatch(DefaultProjectProperties))
            {
                throw new Exception("Invalid initial project properties submitted");
            }

            // HasAnalogInput may be missing or hold null; both cases count as no analog input.
            bool hasAnalogInput = (initialControllerProperties.HasAnalogInput != null && initialControllerProperties.HasAnalogInput.Value);

            _masterId = masterId;

            // The family choice rests only on masterId 4 and on the analog flag; for example
            // masterId 0 with an analog input picks ModuleXS26Evm, while masterId 4 picks
            // ModuleSC10 even when the analog flag is set.
            bool SC10 = (_masterId == 4);
            BaseModuleDescriptor baseDescriptor;
            if (SC10)
            {
                baseDescriptor = (BaseModuleDescriptor)ModuleSC10.FamilyDescriptor;
            }
            else
            {
                baseDescriptor = hasAnalogInput ? (BaseModuleDescriptor)ModuleXS26Evm.FamilyDescriptor : ModuleXS26Base.FamilyDescriptor;
            }

            // The controller and ethernet owners are compared with their expected definitions only
            // while ApplicationSettings.Instance.AnalogInputFeature is off; with it on, owners of
            // any shape are accepted.
            if (!ApplicationSettings.Instance.AnalogInputFeature)
            {
                if (!initialControllerProperties.DoesDefinitionMatch(baseDescriptor.Properties))
                {
                    throw new Exception("Invalid initial controller properties submitted");
                }
                if (!initialEthernetProperties.DoesDefinitionMatch(DefaultEthernetProperties))
                {
                    throw new Exception("Invalid initial ethernet properties submitted");
                }
            }

            // The project and ethernet owners are stored as copies with Parent cleared, so later
            // edits by the caller to its own owners do not reach this project, and the copies hang
            // off no parent.
            _ProjectProperties = initialProjectProperties.CreateCopy();
            _ProjectProperties.Parent = null;

            _EthernetProperties = initialEthernetProperties.CreateCopy();

            // For an SC10 base, both the Lve and Cve ethernet flags are forced off on the stored
            // copy; the owner the caller passed in is not changed.
            if (_masterId == 4)
            {
                if (_EthernetProperties.EthernetSettings.LveEnabled || _EthernetProperties.EthernetSettings.CveEnabled)
                {
                    _EthernetProperties.EthernetSettings.CveEnabled = _EthernetProperties.EthernetSettings.LveEnabled = false;
                }
            }

            _EthernetProperties.Parent = null;

            // The expansion module types are offered only when the base is not SC10, so an SC10
            // project lists no module descriptors.
            if (!SC10)
            {
                _ModuleDescriptors.Add(ModuleXS16si.FamilyDescriptor);
                _ModuleDescriptors.Add(ModuleXS4so.FamilyDescriptor);
                _ModuleDescriptors.Add(ModuleXS2ro.FamilyDescriptor);
                _ModuleDescriptors.Add(ModuleEthercat.FamilyDescriptor);
            }

            _FunctionBlockDescriptors.Add(LogicBlock.NOT.FamilyDescriptor);
            _FunctionBlockDescriptors.Add(LogicBlock.AND.FamilyDescriptor);
            _FunctionBlockDescriptors.Add(LogicBlock.OR.FamilyDescriptor);
            _FunctionBlockDescriptors.Add(LogicBlock.NAND.FamilyDescriptor);
            _FunctionBlockDescriptors.Add(LogicBlock.NOR.FamilyDescriptor);
            _FunctionBlockDescriptors.Add(LogicBlock.XOR.FamilyDescriptor);
            _FunctionBlockDescriptors.Add(LogicBlock.SRFlipFlop.FamilyDescriptor);
            _FunctionBlockDescriptors.Add(LogicBlock.RSFlipFlop.FamilyDescriptor);
            _FunctionBlockDescriptors.Add(FunctionBlock.Bypass.FamilyDescriptor);
            _FunctionBlockDescriptors.Add(FunctionBlock.Delay.FamilyDescriptor);
            _FunctionBlockDescriptors.Add(FunctionBlock.EnablingDevice.FamilyDescriptor);
            _FunctionBlockDescriptors.Add(FunctionBlock.LatchReset.FamilyDescriptor);
            _FunctionBlockDescriptors.Add(FunctionBlock.Muting.FamilyDescriptor);
            _FunctionBlockDescriptors.Add(FunctionBlock.MutingTHC.FamilyDescriptor);

            // OneShot and PressControl join the block catalogue only for non-SC10 bases; the other
            // blocks above are offered to every project.
            if (!SC10)
            {
                _FunctionBlockDescriptors.Add(FunctionBlock.OneShot.FamilyDescriptor);
                _FunctionBlockDescriptors.Add(FunctionBlock.PressControl.FamilyDescriptor);
            }

            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.Bypass.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.Mute.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.OutputDelayInProgress.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.TrackInput.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.TrackInputFault.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.TrackInputFaultAll.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.TrackInputGroup1.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.TrackInputGroup2.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.TrackInputGroup3.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.TrackOutput.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.TrackOutputFault.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.TrackOutputFaultAll.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.TrackOutputLogicalState.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.WaitingForManualReset.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.SystemLockout.FamilyDescriptor);
            _VirtualStatusOutputDescriptors.Add(CALVAVO.Model.VirtualStatusOutputs.FunctionBlock.FamilyDescriptor);

            // The first functional page has to exist before the loop below, which places every
            // base safety output on it.
            var page = AddNewFunctionalPage();

            BaseModule baseModule;
            if (SC10)
            {
                // The controller owner passed in is handed to the base module as it is, not as a
                // copy.
                baseModule = new ModuleSC10(baseDescriptor, 0, initialControllerProperties, autoCreateSafetyOutputs);
            }
            else
            {
                baseModule = new ModuleXS26Base(baseDescriptor, 0, initialControllerProperties, autoCreateSafetyOutputs);
            }

            // Create a simulated analog module inside the base
            if (hasAnalogInput)
            {
                // Before the analog base is built, HasDisplay and IsExpandable are set to false on
                // the caller's controller owner, and the module built above is replaced by this
                // one.
                initialControllerProperties.HasDisplay.Value = false;
                initialControllerProperties.IsExpandable.Value = false;
                baseModule = new ModuleXS26Evm(baseDescriptor, 0, initialControllerProperties, autoCreateSafetyOutputs);
            }

            // Only the final module, after any analog replacement, becomes the base, the first
            // entry in Modules and the first terminal owner.
            _BaseModule = baseModule;

            _Modules.Add(baseModule);

            _TerminalOwners.Add(baseModule);

            // Safety outputs are laid out down the last column of the page, one per block of rows,
            // in the order the base module lists them.
            foreach (SafetyOutput output in baseModule.SafetyOutputs)
            {
                output.Properties.MasterLocation.Value.Page = page;
                // The row is read from _SafetyOutputs.Count before this output is added, so
                // outputs get rows 0, 2R, 4R and so on, where R is
                // FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK; with R = 4 the third output starts at row 16.
                output.Properties.MasterLocation.Value.Row = _SafetyOutputs.Count * (Constants.FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK * 2);
                output.Properties.MasterLocation.Value.Column = Constants.FUNCTIONAL_DIAGRAM_COLUMNS - 1;

                // Each output is renamed with the next free name built from its name property's
                // default prefix, so outputs from the base module do not share names.
                output.Properties.Name.Value = GetNextAvailableElementName(baseModule, output.Properties.Name.DefaultPrefix);

                _SafetyOutputs.Add(output);
                _FunctionalElements.Add(output);

                page.AddElementEntry(output, output.Properties.MasterLocation.Value);
            }

            // The ladder logic model is created after the safety outputs are in place and before
            // RegenerateBackgroundData, which calls into it right away and would otherwise find it
            // unset.
            _ladderLogicModel = new LadderLogicModel(this);

            RegenerateBackgroundData();

            // A base with no IsExpandable property is treated as full; otherwise the project is
            // full exactly when the base is not expandable.
            if (baseModule.Properties.IsExpandable == null)
            {
                IsFull = true;
            }
            else
            {
                IsFull = !baseModule.Properties.IsExpandable.Value;
            }
        }

        /// <summary>
        /// Rebuilds the derived data in a fixed order: ladder logic, safety output response times,
        /// execution order, bit indexes and feature id, with the check list last so it runs after
        /// the other steps.
        /// </summary>
        public void RegenerateBackgroundData()
        {
            if (_Regenerate)
            {
                RegenerateLadderLogic();
                RegnerateSafetyOutputResponseTimes();
                // The calculator is fed the current function blocks and the safety outputs in
                // module order, so the ordered views change only after this call.
                _ExecutionOrderCalculator.Update(_FunctionBlocks, SafetyOutputsInModuleOrder);
                RegenerateBitIndexes();
                FeatureIDRecalculate();
                RegenerateCheckList();
            }
        }

        /// <summary>
        /// After the model rebuilds, listeners are told LadderLogicPage changed, so bound views
        /// reload even though the property returns the same page object.
        /// </summary>
        private void RegenerateLadderLogic()
        {
            _ladderLogicModel.RegenerateLadderLogic();

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("LadderLogicPage"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public BaseModule BaseModule
        {
            get
            {
                return _BaseModule;
            }
        }

        /// <summary>
        /// With masterId 0, the reported id follows the base module type: 3 for ModuleXS26Evm and 2
        /// for any other base. Any other stored value is reported as it is.
        /// </summary>
        public int MasterId
        {
            get
            {
                if (_masterId == 0)
                    return (_BaseModule is ModuleXS26Evm) ? 3 : 2;
                else
                    return _masterId;
            }

            // Assigning the value already stored does nothing.
            private set
            {
                if (_masterId != value)
                {
                    _masterId = value;
                }
            }
        }

        /// <summary>
        /// Each list property returns a read-only view, so callers see later additions but must go
        /// through project methods to change the contents.
        /// </summary>
        public ReadOnlyBulkObservableCollection<ModuleDescriptor> ModuleDescriptors
        {
            get
            {
                return _ModuleDescriptors.AsReadOnly();
            }
        }

        public ReadOnlyBulkObservableCollection<BlockElementDescriptor> FunctionBlockDescriptors
        {
            get
            {
                return _FunctionBlockDescriptors.AsReadOnly();
            }
        }

        public ReadOnlyBulkObservableCollection<VirtualElementDescriptor> VirtualStatusOutputDescriptors
        {
            get
            {
                return _VirtualStatusOutputDescriptors.AsReadOnly();
            }
        }

        public ReadOnlyBulkObservableCollection<Model.Module> Modules
        {
            get
            {
                return _Modules.AsReadOnly();
            }
        }

        public ReadOnlyBulkObservableCollection<Input> Inputs
        {
            get
            {
                return _Inputs.AsReadOnly();
            }
        }

        public ReadOnlyBulkObservableCollection<SafetyOutput> SafetyOutputs
        {
            get
            {
                return _SafetyOutputs.AsReadOnly();
            }
        }

        public ReadOnlyBulkObservableCollection<StatusOutput> StatusOutputs
        {
            get
            {
                return _StatusOutputs.AsReadOnly();
            }
        }

        public ReadOnlyBulkObservableCollection<VirtualStatusOutput> VirtualStatusOutputs
        {
            get
            {
                return _VirtualStatusOutputs.AsReadOnly();
            }
        }

        public ReadOnlyBulkObservableCollection<Element.VirtualNonSafetyInput> VirtualNonSafetyInputs
        {
            get
            {
                return _VirtualNonSafetyInputs.AsReadOnly();
            }
        }

        /// <summary>
        /// Unlike the lists above, this returns the slot array itself, so writes to it change the
        /// project's slots directly and raise no notification.
        /// </summary>
        public VirtualStatusOutput[] VirtualStatusAssignments
        {
            get
            {
                return _VirtualStatusAssignments;
            }
        }

        public SafetyOutput[] VirtualStatusOutputColumns
        {
            get
            {
                return _VirtualStatusOutputColumns;
            }
        }

        public ReadOnlyBulkObservableCollection<Block> FunctionBlocks
        {
            get
            {
                return _FunctionBlocks.AsReadOnly();
            }
        }

        /// <summary>
        /// The order shown here comes from the last RegenerateBackgroundData run; blocks added
        /// since then do not appear until it runs again.
        /// </summary>
        public ReadOnlyBulkObservableCollection<Block> FunctionBlocksOrder
        {
            get
            {
                return _ExecutionOrderCalculator.OrderedBlocks;
            }
        }

        public ReadOnlyBulkObservableCollection<Element.Base> ExecutionOrderList
        {
            get
            {
                return _ExecutionOrderCalculator.OrderedElements;
            }
        }

        public ReadOnlyBulkObservableCollection<List<Entry>> ExecutionOrderGroups
        {
            get
            {
                return _ExecutionOrderCalculator.OrderedGroups;
            }
        }

        public ReadOnlyBulkObservableCollection<Connection> FunctionalConnections
        {
            get
            {
                return _FunctionalConnections.AsReadOnly();
            }
        }

        public ReadOnlyBulkObservableCollection<Functional.Page> FunctionalPages
        {
            get
            {
                return _FunctionalPages.AsReadOnly();
            }
        }

        public ReadOnlyBulkObservableCollection<ResponseTimeSet> SafetyOutputResponseTimeSets
        {
            get
            {
                return _SafetyOutputResponseTimeSets.AsReadOnly();
            }
        }

        /// <summary>
        /// Groups are owned by the group managers; this view reflects their current contents.
        /// </summary>
        public ReadOnlyBulkObservableCollection<Group> InputTrackingGroups
        {
            get
            {
                return _InputTrackingGroupManager.Groups;
            }
        }

        public ReadOnlyBulkObservableCollection<Group> InputTrackingGroupsVirtuals
        {
            get
            {
                return _InputTrackingGroupManagerVirtuals.Groups;
            }
        }

        public ReadOnlyBulkObservableCollection<CALVAVO.Model.CheckList.Error> BuildErrors
        {
            get
            {
                return _CheckListErrors.AsReadOnly();
            }
        }

        public ReadOnlyBulkObservableCollection<CALVAVO.Model.CheckList.Warning> BuildWarnings
        {
            get
            {
                return _CheckListWarnings.AsReadOnly();
            }
        }

        public LadderLogic.Page LadderLogicPage
        {
            get
            {
                return _LadderLogicPage;
            }
        }

        public ResetManager ResetManager
        {
            get
            {
                return _ResetManager;
            }
        }

        public CALVAVO.Model.BitIndexer BitIndexes
        {
            get
            {
                return _BitIndexer;
            }
        }

        /// <summary>
        /// Everything runs inside one change handle: columns are cleared first, then each filled
        /// slot is emptied, and the list is cleared last, so slots and list end up empty together.
        /// Only TrackInputGroup1, TrackInputGroup2 and TrackInputGroup3 outputs are also removed
        /// from the virtual input tracking groups. Calling it with nothing assigned changes
        /// nothing.
        /// </summary>
        public void DeleteAllVirtualStatusOutputs()
        {
            using (ChangeManager.CreateChangeHandle())
            {
                ClearAllVirtualStatusOutputColumns();

                for (int index = 0; index < Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUTS; ++index)
                {
                    var virtualOutput = _VirtualStatusAssignments[index];

                    if (virtualOutput == null)
                        continue;

                    if (virtualOutput is CALVAVO.Model.VirtualStatusOutputs.TrackInputGroup1
                        || virtualOutput is CALVAVO.Model.VirtualStatusOutputs.TrackInputGroup2
                        || virtualOutput is CALVAVO.Model.VirtualStatusOutputs.TrackInputGroup3)
                    {
                        _InputTrackingGroupManagerVirtuals.RemoveEntry(virtualOutput);
                    }

                    _VirtualStatusAssignments[index] = null;
                }

                _VirtualStatusOutputs.Clear();
            }
        }

        /// <summary>
        /// Places a safety output in a column slot; the index must lie in 0 to
        /// MAXIMUM_VIRTUAL_STATUS_OUTPUT_COLUMNS - 1, so an index equal to the maximum throws.
        /// Re-adding the output already in that slot opens no change handle and raises no event.
        /// </summary>
        public void AddVirtualStatusOutputColumn(int index, SafetyOutput safetyOutput)
        {
            if (index < 0 || index >= Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUT_COLUMNS)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (safetyOutput == null)
            {
                throw new ArgumentNullException("safetyOutput");
            }

            if (_VirtualStatusOutputColumns[index] != safetyOutput)
            {
                using (ChangeManager.CreateChangeHandle())
                {
                    _VirtualStatusOutputColumns[index] = safetyOutput;

                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("VirtualStatusOutputColumns"));
                    }
                }
            }
        }

        /// <summary>
        /// Clears one column slot after the same range check as AddVirtualStatusOutputColumn;
        /// clearing a slot that is already empty is a no-op with no event.
        /// </summary>
        public void RemoveVirtualStatusOutputColumn(int index)
        {
            if (index < 0 || index >= Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUT_COLUMNS)
            {
                throw new ArgumentOutOfRangeException("index");
            }
           
            if (_VirtualStatusOutputColumns[index] != null)
            {
                using (ChangeManager.CreateChangeHandle())
                {
                    _VirtualStatusOutputColumns[index] = null;

                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("VirtualStatusOutputColumns"));
                    }
                }
            }
        }

        /// <summary>
        /// Empties every column slot and raises at most one VirtualStatusOutputColumns event, and
        /// none when all slots were already empty. It opens no change handle itself;
        /// DeleteAllVirtualStatusOutputs calls it inside its own.
        /// </summary>
        private  void ClearAllVirtualStatusOutputColumns()
        {
            bool anyChanges = false;

            for (int index = 0; index < Constants.MAXIMUM_VIRTUAL_STATUS_OUTPUT_COLUMNS; ++index)
            {
                if (_VirtualStatusOutputColumns[index] != null)
                {
                    _VirtualStatusOutputColumns[index] = null;
                    anyChanges = true;
                }
            }
            if (anyChanges)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("VirtualStatusOutputColumns"));
                }
            }
        }

        public CALVAVO.Model.Property.Owner ProjectProperties
        {
            get
            {
                return _ProjectProperties;
            }
        }

        public CALVAVO.Model.Property.Owner EthernetProperties
        {
            get
            {
                return _EthernetProperties;
            }
        }

        /// <summary>
        /// These getters read the current values of the stored project properties copy, so they
        /// follow edits made through ProjectProperties.
        /// </summary>
        public string Author
        {
            get
            {
                return _ProjectProperties.Author.Value;
            }
        }

        public string ConfigurationName
        {
            get
            {
                return _ProjectProperties.ConfigurationName.Value;
            }
        }

        public string Note
        {
            get
            {
                return _ProjectProperties.Note.Value;
            }
        }

        public string ProjectName
        {
            get
            {
                return _ProjectProperties.ProjectName.Value;
            }
        }

        public DateTime ProjectDate
        {
            get
            {
                return _ProjectProperties.ProjectDate.Value;
            }
        }

        /// <summary>
        /// Builds the shared property definitions once per process, before any Project is used:
        /// eight project properties with starting values for the text fields, and five ethernet
        /// settings.
        /// </summary>
        static Project()
        {
            _FamilyProjectProperties.AddProperty(new Property.TextStrings.ConfigurationName("", 1, 16));
            _FamilyProjectProperties.AddProperty(new Property.TextStrings.ProjectName("", 0, 30));
            _FamilyProjectProperties.AddProperty(new Property.TextStrings.Author(0, 31));
            _FamilyProjectProperties.AddProperty(new Property.TextStrings.Note(0, 1000));
            _FamilyProjectProperties.AddProperty(new Property.CreationDate());
            _FamilyProjectProperties.AddProperty(new Property.ProjectDate());
            _FamilyProjectProperties.AddProperty(new Property.Booleans.ProfinetEnabled());
            _FamilyProjectProperties.AddProperty(new Property.Booleans.EthercatEnabled());

            _FamilyProjectProperties.ConfigurationName.Value = "New Config";
            _FamilyProjectProperties.ProjectName.Value = "New Project";
            _FamilyProjectProperties.Author.Value = "";
            _FamilyProjectProperties.Note.Value = "";

            _FamilyEthernetProperties.AddProperty(new EthernetSettings());
            _FamilyEthernetProperties.AddProperty(new ModbusSettings());
            _FamilyEthernetProperties.AddProperty(new EIPPCCCSettings());
            _FamilyEthernetProperties.AddProperty(new ActuationCode());
            _FamilyEthernetProperties.AddProperty(new NetworkTimeout());
        }

        /// <summary>
        /// Both lists start empty for each new project.
        /// </summary>
        public List<string> _previousInputsName = new List<string>();
        public List<CALVAVO.Model.Property.Owner> _previousInputsProperties = new List<CALVAVO.Model.Property.Owner>();
    }
}
