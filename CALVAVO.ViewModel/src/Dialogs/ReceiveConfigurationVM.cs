/*
 * A dialog of actions for the device that was connected when it opened. It can read the
 * configuration into a wiring diagram, read it through the device manager, or show fault log,
 * configuration log and module information dialogs. The constructor captures the device and weakly
 * subscribes to the device manager, so the dialog closes itself once the manager's Device becomes
 * a different instance. The import commands are enabled only while the shared
 * ReadModelInformationService reports a readable, non-factory-default configuration and the device
 * is compatible. A successful wiring import replaces the root model and switches to the wiring
 * diagram view.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Text;
using CALVAVO.Language;

namespace CALVAVO.ViewModel.Dialogs
{
    public class ReceiveConfigurationVM : DialogBase
    {
        private readonly DeviceManagerVM _deviceManager;
        /// <summary>
        /// A snapshot of the device at construction. It is compared against the live Device to
        /// detect a change, and it is the source of the Profinet values.
        /// </summary>
        private readonly XS26Device _device;

        private ReadModelInformationService _modelInformation;

        private StandardCommand _importWiringCommand;
        private StandardCommand _importFaultLogCommand;
        private StandardCommand _importConfigLogCommand;
        private StandardCommand _viewDeviceInfoCommand;
        private StandardCommand _cancelCommand;

        public ReceiveConfigurationVM(DeviceManagerVM deviceManager, ReadModelInformationService modelInformation)
        {
            _deviceManager = deviceManager;
            _device = _deviceManager.Device;
            // The weak subscription keeps the manager's event from holding this dialog alive. The
            // handler receives the target as a parameter instead of capturing this.
            _deviceManager.PropertyChangedWeakSubscribe(this, (ReceiveConfigurationVM target, object sender, PropertyChangedEventArgs e) => target.deviceManager_PropertyChanged(sender, e));

            ModelInformation = modelInformation;
        }

        private void deviceManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on every property change of the manager, but closes only when Device now refers
            // to another object, including null.
            if (_device != _deviceManager.Device)
            {
                Close();
            }
        }

        public ReadModelInformationService ModelInformation
        {
            get { return _modelInformation; }
            private set { Set(() => ModelInformation, ref _modelInformation, value); }
        }
        public bool ProfinetEnabled
        {
            get
            {
                return _device.ProfinetEnabled;
            }
        }
        public string ProfinetDeviceName
        {
            get
            {
                return _device.ProfinetDeviceName;
            }
        }
        public StandardCommand ImportWiringCommand
        {
            get
            {
                if (_importWiringCommand == null)
                {
                    // Unlike ImportConfigurationCommand, this also needs a confirmed
                    // configuration. The predicate reads the service and device state each time
                    // the command is queried.
                    _importWiringCommand = new StandardCommand(OnImportWiring, () => _modelInformation.ConfigurationIsReadable && _modelInformation.ConfigurationIsConfirmed && RootVM.DeviceVM.IsDeviceCompatible() && !ModelInformation.IsfactoryDefaultConfig);
                }
                return _importWiringCommand;
            }
        }

        public void OnImportWiring()
        {
            // Gives the command a parameterless target; the overload below also lets callers pass
            // a callback.
            OnImportWiring(null);
        }
        public void OnImportWiring(Action onComplete = null)
        {
            var root = RootVM;
            // Reads through the root's current device rather than the captured _device.
            CommProgress<BinaryProject> receiveProgress = root.DeviceVM.Device.ReadConfig();
            var progressVm = new CommProgressVM(receiveProgress, true);
            progressVm.HeaderText = TextVM.FromTextKey(TextKey.Progress_Read);
            ShowDialog(progressVm);
            // Runs when the read finishes. On success, the binary result is converted to XML and
            // then to a WiringDiagramProject through the factory, so the loaded model is of that
            // type.
            receiveProgress.Completed += (s, e) =>
            {
                if (e.Success)
                {
                        var xmlProject = e.Result.ToXml();
                        var projectFactory = new Func<Owner, Owner, Owner, bool, int, Model.Project>((a, b, c, m, d) => new WiringDiagram.WiringDiagramProject(a, b, c, m, d));
                        Model.Project uploadedProject = xmlProject.ToWiringDiagramProject(new XMLConfigurationReader(), projectFactory);
                        // The root model is replaced before this dialog closes, and then the
                        // wiring diagram view is switched on. onComplete runs last and only on
                        // success.
                        root.Model = uploadedProject;
                        Close();
                        root.WiringDiagramViewActive = true;
                        if (onComplete != null)
                        {
                            onComplete();
                        }
                }
                else
                {
                    // On failure, the error is shown in its own dialog, this dialog stays open and
                    // onComplete is not called.
                    var resultVm = new CommFailureVM(e);
                    ShowDialog(resultVm);
                }
            };
        }
        public StandardCommand ImportFaultLogCommand
        {
            get
            {
                if (_importFaultLogCommand == null)
                {
                    _importFaultLogCommand = new StandardCommand(OnImportFaultLog);
                }
                return _importFaultLogCommand;
            }
        }

        public void OnImportFaultLog()
        {
            // Uses the manager's current device; the log dialog is shown before Reload is called
            // on it.
            FaultLogVM vm = new FaultLogVM(_deviceManager.Device);
            ShowDialog(vm);
            vm.Reload();
        }
        public StandardCommand ImportConfigLogCommand
        {
            get
            {
                if (_importConfigLogCommand == null)
                {
                    _importConfigLogCommand = new StandardCommand(OnImportConfigLog, () => true);
                }
                return _importConfigLogCommand;
            }
        }

        public void OnImportConfigLog()
        {
            ConfigLogVM vm = new ConfigLogVM(_deviceManager.Device);
            ShowDialog(vm);
            vm.Reload();
        }

        public ICommand ImportConfigurationCommand
        {
            get
            {
                // A new command is built on each read. Before reading, an unsaved model triggers a
                // save, don't save or cancel prompt.
                return new StandardCommand(() =>
                {
                    if (!RootVM.ModelIsSaved)
                    {
                        var result = RootVM.DialogProvider.AskSaveDontCancel();
                        switch (result)
                        {
                            case SaveCancelResult.SAVE:
                                RootVM.OnSave();
                                // A cancelled or failed save keeps the unsaved project.
                                if (!RootVM.ModelIsSaved)
                                    return;
                                break;
                            case SaveCancelResult.DONTSAVE:
                                break;
                            case SaveCancelResult.CANCEL:
                                return;
                            default:
                                break;
                        }
                    }
                    // Clears SampleProjectPath, then leaves the read to DeviceManagerVM.OnRead
                    // instead of the wiring import path above.
                    RootVM.SampleProjectPath = "";
                    _deviceManager.OnRead();
                }, () => _modelInformation.ConfigurationIsReadable && RootVM.DeviceVM.IsDeviceCompatible() && !ModelInformation.IsfactoryDefaultConfig);
            }
        }

        #region ViewDeviceInfoCommand
        public ICommand ViewDeviceInfoCommand
        {
            get
            {
                if (_viewDeviceInfoCommand == null)
                {
                    _viewDeviceInfoCommand = new StandardCommand(OnViewDeviceInfo);
                }
                return _viewDeviceInfoCommand;
            }
        }

        private void OnViewDeviceInfo()
        {
            ShowDialog(new ModuleInformationVM(_modelInformation));
        }
        #endregion

        #region CancelCommand
        public StandardCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new StandardCommand(Close);
                }
                return _cancelCommand;
            }
        }
        public override ICommand CancelCloseCommand
        {
            get
            {
                return CancelCommand;
            }
        }
        #endregion
    }
}
