/*
 * Backs the Industrial Ethernet tab by holding one view model per protocol and per input view, and
 * by choosing which of them is shown. Two selections are kept apart: SelectedProtocol is the
 * user's pending pick, while SelectedProtocolModel is derived from the project properties and the
 * stored last protocol. Changing SelectedProtocol may raise a confirm dialog, and its Continue or
 * Cancel command either commits the pick to the model or reverts it. SelectedViewUpdate combines
 * the committed protocol with the input/output option to pick SelectedView. The commands clear
 * outputs, auto-configure Modbus and export protocol data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALVAVO.Model;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using log4net;
using CALVAVO.Model.Property;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    /// <summary>
    /// The main view model for the Industrial Ethernet tab
    /// </summary>
    public class IndustrialEthernetPageVM : ViewModelBase
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shared by all the protocol view models built in the constructor; every protocol decision
        /// below reads its properties and modules.
        /// </summary>
        private Model.Project _project;

        private ModbusVM _ModbusVM;
        private EIPAssembliesVM _EIPAssVM;
        private EIPExplicitVM _EIPExpVM;
        private PCCCVM _PCCCVM;
        private ProfinetVM _Profinet;
        /// <summary>
        /// The Virtual Inputs Virtual Module VM
        /// </summary>
        private readonly VirtualInputsVM _InputsVM;
        private readonly ProfinetInputsVM _ProfinetInputsVM;
        private readonly EthercatInputsVM _EthercatInputsVM;
        private EthercatVM _Ethercat;
        /// <summary>
        /// Pending UI choice. It can differ from SelectedProtocolModel while a confirm dialog is
        /// open, and is set directly by project_Updated without any dialog.
        /// </summary>
        private ViewModelBase _SelectedProtocol;
        /// <summary>
        /// Starts false and is passed to both EtherCAT view models at construction, so they begin
        /// with the non-explicit names.
        /// </summary>
        private bool _IsExplicit = false;
        private bool _IsExplicitVisible = false;

        public readonly KeyTextVM OutputChoice = new KeyTextVM(Language.TextKey.Input_Output_Output);
        public readonly KeyTextVM InputChoice = new KeyTextVM(Language.TextKey.Input_Output_Input);
        /// <summary>
        /// Creates a new Industrial Ethernet page for a project
        /// </summary>
        /// <param name="project">Project model</param>
        public IndustrialEthernetPageVM(Model.Project project)
        {
            _project = project;
            _ModbusVM = new ModbusVM(project);
            _EIPAssVM = new EIPAssembliesVM(project);
            _EIPExpVM = new EIPExplicitVM(project);
            _PCCCVM = new PCCCVM(project);
            _Profinet = new ProfinetVM(project);
            _InputsVM = new VirtualInputsVM(this, project);
            _ProfinetInputsVM = new ProfinetInputsVM(project);
            // Both EtherCAT view models get the same explicit flag here, and the IsExplicit setter
            // later updates both together.
            _Ethercat = new EthercatVM(project, _IsExplicit);
            _EthercatInputsVM = new EthercatInputsVM(project, _IsExplicit);
            // Needs every protocol and input view model created first, because it may assign any
            // of them to SelectedView.
            SelectedViewUpdate();

            MessengerInstance.Register<ModelUpdatedMessage>(this, project_Updated);
            // Any property change on this object re-derives SelectedView, so changes to
            // SelectedInputOutputOption or SelectedProtocolModel keep the shown view in step.
            PropertyChanged += (s, e) =>
            {
                SelectedViewUpdate();
            };
            // The explicit naming switch starts visible only when the committed protocol is
            // already EtherCAT.
            IsExplicitVisible = (_Ethercat == SelectedProtocolModel) ? true : false;
        }
        /// <summary>
        /// Reacts to any model update. When EtherCAT is switched globally, it moves the pending
        /// selection directly, skipping the SelectedProtocol setter and its dialogs, then asks the
        /// view to re-read the protocol list and the selection.
        /// </summary>
        private void project_Updated(ModelUpdatedMessage message)
        {
            // EthercatEnabled can be null, and then the EtherCAT part is skipped entirely.
            if(_project.ProjectProperties.EthercatEnabled != null)
            {
                // Catch global EtherCAT changes (All Protocol tab)
                if (_project.ProjectProperties.EthercatEnabled.Value && _SelectedProtocol != _Ethercat)
                {
                    _SelectedProtocol = _Ethercat;
                    IsExplicitVisible = true;
                }
                
                if (!_project.ProjectProperties.EthercatEnabled.Value && _SelectedProtocol == _Ethercat)
                {
                    // Falls back to whatever SelectedProtocolModel now derives from the properties
                    // and the stored last protocol.
                    _SelectedProtocol = SelectedProtocolModel;
                    IsExplicitVisible = false;
                } 
            }

            if(_project.ProjectProperties.ProfinetEnabled.Value)
            {
                if (SelectedProtocolModel != _Profinet)
                {
                    SelectedProtocolModel = _Profinet;
                }
            }
            else if (SelectedProtocolModel == _Profinet)
            {
                SelectedProtocolModel = _ModbusVM;
            }
            // Protocols depends on MasterId, so the list is re-read after each model update.
            RaisePropertyChanged("Protocols");
            this.RaisePropertyChanged(() => SelectedProtocol);
        }

        /// <summary>
        /// The selected protocol
        /// </summary>
        public ViewModelBase SelectedProtocol
        {
            // Lazily seeds the pending choice from the committed model on first read or after it
            // has been cleared.
            get
            {
                if(_SelectedProtocol == null)
                {
                    _SelectedProtocol = SelectedProtocolModel;
                }
                return _SelectedProtocol;
            }
            set
            {
                // Runs only for a real change, so Cancel assigning the committed value back does
                // not repeat the dialogs.
                if(_SelectedProtocol != value)
                {
                    Log.DebugFormat("SelectedProtocol.Set {0}=>{1}", _SelectedProtocol, value);
                    // Assigned before any dialog so that ToggleProfinetContinue can read the
                    // pending choice back through SelectedProtocol.
                    _SelectedProtocol = value;
                    // Switching to EtherCAT when the project has no EtherCAT added asks for
                    // confirmation. The method returns without raising a change, and the dialog's
                    // commands finish or revert the switch.
                    if (value == _Ethercat && !_project.IsEthercatAdded)
                    {
                        AlertVM confirmToggleDialog = new AlertVM(new KeyTextVM(Language.TextKey.Confirm_when_toggle_to_EtherCAT));
                        confirmToggleDialog.Commands.Clear(); // Reset the default commands
                        confirmToggleDialog.Commands.Add(new StandardCommand(ToggleProfinetContinue) { Label = TextVM.FromTextKey(Language.TextKey.Button_Continue) });
                        confirmToggleDialog.Commands.Add(new StandardCommand(ToggleProfinetCancel) { Label = TextVM.FromTextKey(Language.TextKey.Button_Cancel) });
                        ShowDialog(confirmToggleDialog);
                        return;

                    }

                    // Leaving EtherCAT while it is added in the project also asks first, because
                    // committing will delete a module in the SelectedProtocolModel setter.
                    if (value != _Ethercat && _project.IsEthercatAdded)
                    {
                        AlertVM confirmToggleDialog = new AlertVM(new KeyTextVM(Language.TextKey.Proceed_removing_ethercat));
                        confirmToggleDialog.Commands.Clear(); // Reset the default commands
                        confirmToggleDialog.Commands.Add(new StandardCommand(ToggleProfinetContinue) { Label = TextVM.FromTextKey(Language.TextKey.Button_Continue) });
                        confirmToggleDialog.Commands.Add(new StandardCommand(ToggleProfinetCancel) { Label = TextVM.FromTextKey(Language.TextKey.Button_Cancel) });
                        ShowDialog(confirmToggleDialog);
                        return;
                    }

                    //PROFINET warning here
                    if (value != SelectedProtocolModel)
                    {
                        // The Profinet warning applies in both directions, both into and out of
                        // Profinet, and only when virtual status outputs or non-safety inputs
                        // exist. With none of either, the change is committed at once.
                        if (value == _Profinet || SelectedProtocolModel == _Profinet)
                        {
                            if (_project.VirtualStatusOutputs.Count > 0 || _project.VirtualNonSafetyInputs.Count > 0)
                            {
                                AlertVM confirmToggleDialog = new AlertVM(new KeyTextVM(Language.TextKey.Confirm_when_toggle_to_Profinet));
                                confirmToggleDialog.Commands.Clear(); // Reset the default commands
                                confirmToggleDialog.Commands.Add(new StandardCommand(ToggleProfinetContinue) { Label = TextVM.FromTextKey(Language.TextKey.Button_Continue) });
                                confirmToggleDialog.Commands.Add(new StandardCommand(ToggleProfinetCancel) { Label = TextVM.FromTextKey(Language.TextKey.Button_Cancel) });
                                Log.DebugFormat("ShowConfirmDialog");
                                // Unlike the EtherCAT dialogs, this branch does not return, so the
                                // change notification below still fires while the dialog waits.
                                ShowDialog(confirmToggleDialog);
                            }
                            else
                            {
                                SelectedProtocolModel = value;
                            }
                        }
                        else
                        {                            
                            SelectedProtocolModel = value;
                        }
                    }
                    this.RaisePropertyChanged(() => SelectedProtocol);
                }                
            }
        }
        /// <summary>
        /// Continue command shared by all three confirm dialogs. It closes every dialog and commits
        /// the pending pick, which runs the property, module and settings updates in the
        /// SelectedProtocolModel setter.
        /// </summary>
        public void ToggleProfinetContinue()
        {
            RootVM.DialogStack.Clear();
            Log.DebugFormat("ToggleProfinetContinue");
            SelectedProtocolModel = SelectedProtocol;
        }
        /// <summary>
        /// Cancel command for the same dialogs. For example, with Modbus committed and EtherCAT
        /// picked, cancelling assigns Modbus back. That value is not EtherCAT and equals the model,
        /// so no dialog reappears and the setter only raises the change.
        /// </summary>
        public void ToggleProfinetCancel()
        {
            RootVM.DialogStack.Clear();
            Log.DebugFormat("ToggleProfinetCancel");
            SelectedProtocol = SelectedProtocolModel;
        }
        /// <summary>
        /// The protocol selected in Project/Properties/Protocol
        /// </summary>
        public ViewModelBase SelectedProtocolModel
        {
            get
            {
                // Profinet takes priority over EtherCAT when both flags are set. Only when neither
                // is set does the stored last Ethernet protocol decide.
                if (_project.ProjectProperties.ProfinetEnabled.Value) return _Profinet;
                if (_project.ProjectProperties.EthercatEnabled != null && _project.ProjectProperties.EthercatEnabled.Value) return _Ethercat;
                var ethernetProtocol = RootVM.Find(MessengerInstance).RecentFileProvider.LastEthernetProtocol;
                switch (ethernetProtocol)
                {
                    case "MODBUS":
                        return _ModbusVM;
                    case "EIPASS":
                        return _EIPAssVM;
                    case "EIPEXP":
                        return _EIPExpVM;
                    case "PCCC":
                        return _PCCCVM;
                    default:
                        // An unknown or missing stored name falls back to Modbus.
                        return _ModbusVM;
                }
            }
            set
            {
                // The old value is derived from the current properties rather than a field, so it
                // reflects any global change made since the last set.
                var oldValue = SelectedProtocolModel;

                if (oldValue != value)
                {
                    Log.DebugFormat("SelectedProtocolModel.Set {0}=>{1}", oldValue, value);
                    // The project properties are rewritten only when Profinet is the new or the
                    // old value. A copy is edited and passed to UpdateProjectProperties instead of
                    // changing the live properties.
                    if (value == _Profinet || oldValue == _Profinet)
                    {
                        var updatedProperties = _project.ProjectProperties.CreateCopy();
                        updatedProperties.ProfinetEnabled.Value = (value == _Profinet);
                        if (updatedProperties.EthercatEnabled != null) updatedProperties.EthercatEnabled.Value = (value == _Ethercat);
                        _project.UpdateProjectProperties(updatedProperties);
                    }
                    if (value == _Ethercat && oldValue != _Ethercat)
                    {
                        // Entering EtherCAT adds a new module built from the EtherCAT family's
                        // default properties.
                        _project.AddNewEquipmentModule(ModuleEthercat.FamilyDescriptor, ModuleEthercat.FamilyDescriptor.CreateDefaultProperties());
                    }
                    //Need to delete the ethcat module if deselected
                    if(value != _Ethercat && oldValue == _Ethercat)
                    {
                        // Leaving EtherCAT deletes the second entry of Modules, if there is more
                        // than one.
                        if(_project.Modules.Count > 1) _project.DeleteEquipmentModule(_project.Modules[1]);
                    }
                    IsExplicitVisible = (_Ethercat == value) ? true : false;
                    // Only the four non-Profinet, non-EtherCAT choices are written to settings,
                    // using the same names the getter switches on, and they are persisted straight
                    // away.
                    if (value != _Profinet && value != _Ethercat)
                    {
                        ISettingsProvider instance = RootVM.Find(MessengerInstance).RecentFileProvider;
                        if(value == _ModbusVM)instance.LastEthernetProtocol = "MODBUS";
                        if(value == _EIPAssVM)instance.LastEthernetProtocol = "EIPASS";
                        if(value == _EIPExpVM)instance.LastEthernetProtocol = "EIPEXP";
                        if(value == _PCCCVM)instance.LastEthernetProtocol = "PCCC";
                        instance.Persist();
                    }
                    this.RaisePropertyChanged(() => SelectedProtocolModel);
                    // CanExportData is derived from this property, so the view must re-read it
                    // too.
                    this.RaisePropertyChanged(() => CanExportData);
                }
            }
        }

        /// <summary>
        /// All protocol choices
        /// </summary>
        public IEnumerable<ViewModelBase> Protocols
        {
            // Which protocols are listed depends on MasterId. With 4 the list is Modbus, EIP
            // assemblies, EIP explicit, PCCC and Profinet. With 2 it is Modbus, Profinet and
            // EtherCAT. Any other value gives Modbus and Profinet only.
            get
            {
                yield return _ModbusVM;
                if (_project.MasterId == 4)
                {
                    yield return _EIPAssVM;
                    yield return _EIPExpVM;
                    yield return _PCCCVM;
                }
                yield return _Profinet;

                if (_project.MasterId == 2) yield return _Ethercat;
            }
        }
        /// <summary>
        /// Whether the EtherCAT input/output names are shown as explicit
        /// </summary>
        public bool IsExplicit
        {
            get
            {
                return _IsExplicit;
            }
            set
            {
                // Pushes the new naming mode to both EtherCAT view models. No property change is
                // raised for this property itself.
                if (_IsExplicit != value)
                {
                    _IsExplicit = value;
                    _Ethercat.UpdateNames(_IsExplicit);
                    _EthercatInputsVM.UpdateNames(_IsExplicit);
                }
            }
        }
        /// <summary>
        /// The property which determines whether the input/output selection is visible
        /// </summary>
        public bool IsExplicitVisible
        {
            get
            {
                return _IsExplicitVisible;
            }
            set
            {
                Set(() => IsExplicitVisible, ref _IsExplicitVisible, value);
            }
        }


        /// <summary>
        /// Options for choosing input/output
        /// </summary>
        public IEnumerable<KeyTextVM> InputOutputOptions
        {
            get
            {
                yield return OutputChoice;
                yield return InputChoice;
            }
        }

        private KeyTextVM _SelectedInputOutputOption;
        /// <summary>
        /// The selected input/output option
        /// </summary>
        public KeyTextVM SelectedInputOutputOption
        {
            get
            {
                // When nothing has been chosen yet, this reads as OutputChoice, so the output view
                // is the default.
                return _SelectedInputOutputOption ?? OutputChoice;
            }
            set
            {
                Set(() => SelectedInputOutputOption, ref _SelectedInputOutputOption, value);
            }
        }

        private ViewModelBase _SelectedView;
        public ViewModelBase SelectedView
        {
            get
            {
                return _SelectedView;
            }
            set
            {
                Set(()=>SelectedView,ref _SelectedView, value);
            }
        }
        /// <summary>
        /// With Output selected, the committed protocol's own view model is shown. With Input
        /// selected, the view is the Profinet or EtherCAT input view when that protocol is
        /// committed, and otherwise the shared virtual inputs view. The explicit switch is shown
        /// only for EtherCAT inputs, and this method does not change it on the Profinet branch.
        /// </summary>
        public void SelectedViewUpdate()
        {
            if (SelectedInputOutputOption == OutputChoice)
            {
                SelectedView = SelectedProtocolModel;
            }
            else if (SelectedProtocolModel == Profinet)
            {
                SelectedView = _ProfinetInputsVM;
            }
            else if (SelectedProtocolModel == _Ethercat)
            {
                SelectedView = _EthercatInputsVM;
                IsExplicitVisible = true;
            }
            else
            {
                SelectedView = _InputsVM;
                IsExplicitVisible = false;
            }
        }

        /// <summary>
        /// VM for the virtual modules which act as signals
        /// </summary>
        public VirtualInputsVM InputsVM
        {
            get
            {
                return _InputsVM;
            }
        }
        /// <summary>
        /// VM for profinet assembly
        /// </summary>
        public ProfinetInputsVM ProfinetInputsVM
        {
            get
            {
                return _ProfinetInputsVM;
            }
        }

        /// <summary>
        /// VM for EtherCAT assembly
        /// </summary>
        public EthercatInputsVM EthercatInputsVM
        {
            get
            {
                return _EthercatInputsVM;
            }
        }
        /// <summary>
        /// VM for Modbus input register
        /// </summary>
        public ModbusVM Modbus
        {
            get
            {
                return _ModbusVM;
            }
        }
        /// <summary>
        /// VM for EIP assembly input register
        /// </summary>
        public EIPAssembliesVM EIPAssemblies
        {
            get
            {
                return _EIPAssVM;
            }
        }

        /// <summary>
        /// VM for EIP explicit input register
        /// </summary>
        public EIPExplicitVM EIPExplicit
        {
            get
            {
                return _EIPExpVM;
            }
        }
        /// <summary>
        /// VM for PCCC input register
        /// </summary>
        public PCCCVM PCCC
        {
            get
            {
                return _PCCCVM;
            }
        }
        /// <summary>
        /// VM for Profinet IO module input register
        /// </summary>
        public ProfinetVM Profinet
        {
            get
            {
                return _Profinet;
            }
        }

        /// <summary>
        /// VM for EtherCAT module input register
        /// </summary>
        public EthercatVM Ethercat
        {
            get
            {
                return _Ethercat;
            }
        }

        private StandardCommand _clearAllCommand;
        /// <summary>
        /// Clears all virtual status outputs
        /// </summary>
        public StandardCommand ClearAllCommand
        {
            get
            {
                if (_clearAllCommand == null)
                {
                    // The second delegate decides whether the command can run; see
                    // ClearAllEnabled.
                    _clearAllCommand = new StandardCommand(OnClearAll, ClearAllEnabled);
                }
                return _clearAllCommand;
            }
        }
        public void OnClearAll()
        {
            // Not awaited, so the command returns while the deletion and dialog close happen
            // later.
            OnClearAllAsync();
        }
        public async Task OnClearAllAsync()
        {
            LoadingProjectVM loadingDialog = new LoadingProjectVM();
            loadingDialog.ShowSpinning = false;
            // A non-spinning loading dialog is shown and the UI is given a chance to draw it
            // before the work starts.
            ShowDialog(loadingDialog);
            AllowUIToUpdate();
            await Task.Run(() =>
            {
                // The deletion is handed to BeginInvoke from a worker task, and the dialog is
                // closed when that task finishes.
                BeginInvoke(() =>
                {
                    _project.DeleteAllVirtualStatusOutputs();
                });
            });
            loadingDialog.Close();
        }
        public bool ClearAllEnabled()
        {
            // Enabled only when there is at least one virtual status output and the output view is
            // selected.
            return _project.VirtualStatusOutputs.Count > 0 && SelectedInputOutputOption == OutputChoice;
        }

        private StandardCommand _autoConfigureCommand;
        public StandardCommand AutoConfigureCommand
        {
            get
            {
                if (_autoConfigureCommand == null)
                {
                    // Enabled only on the output view, whichever protocol is selected.
                    _autoConfigureCommand = new StandardCommand(OnAutoConfigure,
                        () =>
                        {
                            return SelectedInputOutputOption == OutputChoice;
                        });
                }
                return _autoConfigureCommand;
            }
        }
        public void OnAutoConfigure()
        {
            // Fire-and-forget, like OnClearAll.
            OnAutoConfigureAsync();
        }
        public async Task OnAutoConfigureAsync()
        {
            LoadingProjectVM loadingDialog = new LoadingProjectVM();
            loadingDialog.ShowSpinning = false;
            ShowDialog(loadingDialog);
            AllowUIToUpdate();
            await Task.Run(() =>
            {
                BeginInvoke(() =>
                {
                    // Always auto-configures Modbus, whatever protocol is currently selected.
                    Modbus.AutoConfigure();
                });
            });
            loadingDialog.Close();

        }

        /// <summary>
        /// True if the user can export protocol data (ex Assembly Data)
        /// </summary>
        public bool CanExportData
        {
            get
            {
                // Export is offered only for EIP assemblies, Profinet and EtherCAT, judged by the
                // committed protocol rather than the pending one.
                return SelectedProtocolModel == EIPAssemblies || SelectedProtocolModel==Profinet || SelectedProtocolModel == Ethercat;
            }
        }
        private StandardCommand _exportDataCommand;
        public StandardCommand ExportDataCommand
        {
            get
            {
                if (_exportDataCommand == null)
                {
                    // Created without an enable check. Whether export is offered comes from
                    // CanExportData instead.
                    _exportDataCommand = new StandardCommand(OnExportData);
                }
                return _exportDataCommand;
            }
        }

        public void OnExportData()
        {
            // The export dialog gets the committed protocol plus both the virtual and the Profinet
            // input view models, and is shown through a messenger message instead of ShowDialog.
            ExportProtocolDataVM exportDialog = new ExportProtocolDataVM(SelectedProtocolModel, _InputsVM, _ProfinetInputsVM);
            MessengerInstance.Send(new ShowDialogMessage(exportDialog));
        }
    }
}
