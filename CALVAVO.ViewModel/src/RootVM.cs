/*
 * Holds the application's top-level state: the open Project, the file it came from, whether it is
 * saved or confirmed, and the set of page view-models built from it. New projects, files opened
 * from disk and binary configurations are installed by assigning Model. The Model setter leaves
 * live and simulation mode, moves the ProjectUpdated and connection subscriptions to the new
 * project, rebuilds every page view-model and refreshes the window title. Later edits come back
 * through Model_Updated, which drops the confirmed state, marks the project unsaved and broadcasts
 * a ModelUpdatedMessage. Open dialogs live in DialogStack, which is fed both directly and through
 * ShowDialogMessage, and a dialog leaves the stack when it raises RequestClose. Keyboard input,
 * file, language, icon and device commands are exposed as command properties, most of them created
 * on first get.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WPF;
using CALVAVO.Device;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.CheckList;
using CALVAVO.Model.Element;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.Interfaces;
using CALVAVO.Model.Property;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.ConfigurationSummary;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.ViewModel.Dialogs.EditProperties;
using CALVAVO.ViewModel.Discovery;
using CALVAVO.ViewModel.Equipment;
using CALVAVO.ViewModel.Functional;
using CALVAVO.ViewModel.IndustrialEthernet;
using CALVAVO.ViewModel.Info;
using CALVAVO.ViewModel.LL;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Samples;
using CALVAVO.ViewModel.Simulator;
using CALVAVO.ViewModel.Text;
using CALVAVO.ViewModel.Tree;
using CALVAVO.ViewModel.WiringDiagram;

using Property = CALVAVO.Model.Property;
using CALVAVO.GaldeNo;

namespace CALVAVO.ViewModel
{
    public partial class RootVM : ViewModelBase, IDisposable
    {
        /// <summary>
        /// One logger for every RootVM instance; it records how long page view-model creation takes
        /// and each change of full-screen state.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(RootVM));

        /// <summary>
        /// Created in the constructor with this instance, so HelpCommand and both ShowHelp
        /// overloads can rely on it once construction has finished.
        /// </summary>
        private HelpProvider _helpProvider;
        private StandardCommand _helpCommand;
        /// <summary>
        /// Handler for Help menu item
        /// </summary>
        public StandardCommand HelpCommand
        {
            get
            {
                // The command is built on the first get only when a help provider exists; until
                // then the getter returns null and a later read tries again.
                if (_helpCommand == null)
                    if (_helpProvider != null)
                        _helpCommand = new StandardCommand(_helpProvider.OnHelp);

                return _helpCommand;
            }
        }

        /// <summary>
        /// Call from any VM to invoke the help view in the view
        /// </summary>
        /// <param name="helpTopic"></param>
        public void ShowHelp(HelpTopic? helpTopic)
        {
            // Forwards the optional topic unchanged; the help provider decides what a null topic
            // shows.
            _helpProvider.ShowHelp(helpTopic);
        }

        /// <summary>
        /// Call from any VM to invoke the help view in the view
        /// </summary>
        /// <param name="elementType"></param>
        public void ShowHelp(ElementType elementType)
        {
            // Overload for callers that know an element type rather than a help topic; it is
            // passed straight through to the provider.
            _helpProvider.ShowHelp(elementType);
        }

        /// <summary>
        /// Finds the RootVM that has a messenger instance matching the provided messenger.
        /// </summary>
        /// <param name="messenger"></param>
        /// <returns></returns>
        public static RootVM Find(IMessenger messenger)
        {
            // Broadcasts a FindMessage on the given messenger. Each RootVM registered on that
            // messenger adds itself in its RegisterForMessages handler, and the collected list is
            // then filtered to the instance whose MessengerInstance is that same messenger. When
            // nothing answers, or nothing matches, FirstOrDefault returns null.
            FindMessage msg = new FindMessage();
            messenger.Send(msg);

            return (from r in msg.Instances where r.MessengerInstance == messenger select r).FirstOrDefault();
        }

        /// <summary>
        /// A message sent for finding the RootVM associated with a specific messenger instance
        /// </summary>
        private class FindMessage
        {
            /// <summary>
            /// Starts empty and is filled by each RootVM that receives the message, so a messenger
            /// with no registered RootVM leaves it empty and Find returns null.
            /// </summary>
            public List<RootVM> Instances = new List<RootVM>();
        }

        /// <summary>
        /// ShutDownApplication is raised from the ShutDownMessage handler and from
        /// WindowCloseFailCommand once the user has agreed to close; ModelHadUpdates is raised at
        /// the end of Model_Updated.
        /// </summary>
        public event EventHandler<EventArgs> ShutDownApplication;
        public event EventHandler<EventArgs> ModelHadUpdates;

        /// <summary>
        /// Null until CheckForSoftwareUpdates runs; ShowSoftwareUpdate creates it on demand the
        /// first time the dialog is requested.
        /// </summary>
        public SoftwareUpdateVM SoftwareUpdateViewModel { get; set; }

        private StandardCommand _checkForUpdatesCommand;
        public StandardCommand CheckForUpdatesCommand
        {
            get
            {
                if (_checkForUpdatesCommand == null)
                {
                    // Executable only while the update feature is not disabled in settings, the
                    // same flag that OnDisableSoftwareUpdate toggles.
                    _checkForUpdatesCommand = new StandardCommand(ShowSoftwareUpdate, CanShowSoftwareUpdate);
                }
                return _checkForUpdatesCommand;
            }
        }

        public bool IsGardanixBrand()
        {
            // Reads the company name from the entry executable's version resource and tests it for
            // a fixed brand text; ReadFlexBlock1ToBinaryProject uses the result to decide whether
            // its read error box is shown.
            return FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).CompanyName.Contains("Gardanix");
        }

        public void ShowSoftwareUpdate()
        {
            // The first request starts the asynchronous update check and the dialog is shown right
            // away, while that check may still be running; later requests reuse the same
            // view-model.
            if (SoftwareUpdateViewModel == null)
            {
                CheckForSoftwareUpdates();
            }
            ShowDialog(SoftwareUpdateViewModel);
        }

        public bool CanShowSoftwareUpdate()
        {
            // Reads the same settings flag as IsEnabledSoftwareUpdate and
            // DisableSoftwareUpdateFeature.
            return !_settingsProvider.DisableSoftwareUpdateFeature;
        }

        private StandardCommand _disableSoftwareUpdateCommand;
        public StandardCommand DisableSoftwareUpdateCommand
        {
            get
            {
                if (_disableSoftwareUpdateCommand == null)
                {
                    _disableSoftwareUpdateCommand = new StandardCommand(OnDisableSoftwareUpdate);
                }
                return _disableSoftwareUpdateCommand;
            }
        }

        public bool IsEnabledSoftwareUpdate
        {
            get { return !_settingsProvider.DisableSoftwareUpdateFeature; }
        }

        public void OnDisableSoftwareUpdate()
        {
            // RecentFileProvider returns the same _settingsProvider object, so this flips the very
            // flag that CanShowSoftwareUpdate, IsEnabledSoftwareUpdate and
            // DisableSoftwareUpdateFeature read.
            RecentFileProvider.DisableSoftwareUpdateFeature = !RecentFileProvider.DisableSoftwareUpdateFeature;
            // Both names are raised because both bindable properties are derived from the flag
            // that was just flipped.
            RaisePropertyChanged("DisableSoftwareUpdateFeature");
            RaisePropertyChanged("IsEnabledSoftwareUpdate");
            if (SoftwareUpdateViewModel != null)
            {
                // Only an update view-model that already exists is told about the change here.
                SoftwareUpdateViewModel.UpdateAfterSoftwareUpdateFeatureChange();
            }
        }

        /// <summary>
        /// Public wrapper around the protected RaisePropertyChanged, so code outside this class can
        /// raise a change notification on this instance by property name.
        /// </summary>
        public void MyRaisePropertyChanged(string s)
        {
            RaisePropertyChanged(s);
        }

        public bool DisableSoftwareUpdateFeature
        {
            get { return RecentFileProvider.DisableSoftwareUpdateFeature; }
        }

        /// <summary>
        /// Single instance for the lifetime of this view-model; it is not rebuilt when the project
        /// changes.
        /// </summary>
        private readonly OffCauseVM _offCause = new OffCauseVM();
        /// <summary>
        /// Open dialogs in the order they were shown. The last entry is treated as the topmost one:
        /// Escape cancels DialogStack.Last(), and the ShowDialogMessage handler moves a
        /// ContinueConfigVM to the end.
        /// </summary>
        private readonly BulkObservableCollection<DialogBase> _dialogStack = new BulkObservableCollection<DialogBase>();
        /// <summary>
        /// Mirror of the settings provider's recent-file list; it is cleared and refilled from the
        /// provider after each successful save or open.
        /// </summary>
        private readonly BulkObservableCollection<FileInfo> _recentFiles = new BulkObservableCollection<FileInfo>();
        /// <summary>
        /// The current project behind Model. Its ProjectUpdated and FunctionalConnections events
        /// are subscribed only while it is the current one.
        /// </summary>
        private Project _project = null;
        private FileInfo _projectFile;
        /// <summary>
        /// This field and the page fields below are replaced together in ReInitChildViewModels; a
        /// page not built for the current kind of project is null.
        /// </summary>
        private ModuleLayoutThumbnailVM _moduleLayoutThumbnail = null;
        private EquipmentVM _equipment = null;
        private TreeViewSummaryVM _treeViewSummary = null;
        private BuildIssuesVM _buildIssues = null;
        private FunctionalVM _functional = null;
        private SelectedItemsVM _selectedItems = null;
        private WiringDiagramVM _wiringDiagram = null;
        private LLGridVM _llDiagram = null;
        private IndustrialEthernetPageVM _indEthernet = null;
        private IsdSummaryVM _isdSummary = null;
        private IsdVM _isdVm = null;
        private IsdPage2VM _isdMyPage2Vm = null;
        private ConfigurationSummaryVM _configSummary = null;
        /// <summary>
        /// Created once in the constructor with the messenger and reset on every Model assignment.
        /// </summary>
        private CircuitPreferences _circuitPreferences = null;
        private readonly IDialogProvider _dialogProvider;
        private readonly ISettingsProvider _settingsProvider;

        /// <summary>
        /// Starts true; afterwards it is recomputed from live and simulation mode by the device
        /// handler and from the project kind by ReInitChildViewModels.
        /// </summary>
        private bool _editingEnabled = true;
        private TestFlowDocVM _testFlowDoc = new TestFlowDocVM();

        #region Constructor and initialization

        /// <summary>
        /// Convenience constructor that starts in non-SC10 mode with needShow left false.
        /// </summary>
        public RootVM(ISettingsProvider settingsProvider, IDialogProvider dialogProvider) : this(settingsProvider, dialogProvider, false, false) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="settingsProvider"></param>
        /// <param name="dialogProvider"></param>
        public RootVM(ISettingsProvider settingsProvider, IDialogProvider dialogProvider, bool isSC10, bool needShow = false)
        {            
            // Handlers are registered before any other state is set up, so they are already in
            // place while the starting project at the end of the constructor is built.
            RegisterForMessages();

            //
            // Core services
            //
            _settingsProvider = settingsProvider;
            // The recent-file list is seeded from the stored settings before any project is
            // opened.
            _recentFiles.AddRange(_settingsProvider.RecentFiles());
            _dialogProvider = dialogProvider;

            //
            // Sub ViewModels
            //
            _device = new DeviceManagerVM();
            // The undo manager receives this instance; UndoRedo exposes it and the key handler
            // uses it for Ctrl+Z and Ctrl+Y.
            _undoManager = new UndoManager(this);

            // _iconEuro is static, so the value read here is shared by every RootVM and is what
            // IconIsUSStatic returns.
            _iconEuro = settingsProvider.EuroIcons;

            //
            // Help
            //
            _helpProvider = new HelpProvider(this);

            // IsSC10 must be set before OnNewProject runs, because that method picks the SC10 or
            // the other default controller properties, and master id 4 or 2, from it.
            IsSC10 = isSC10;

            // Editing is recomputed on every property change the device manager reports, not only
            // on changes of IsLiveMode; it is off while live mode or simulation mode is on.
            _device.PropertyChanged += delegate
            {
                EditingEnabled = !_device.IsLiveMode && !IsSimulationMode;
            };

            _circuitPreferences = new CircuitPreferences(MessengerInstance);

            // Builds the starting project without asking the user: with false, OnNewProject runs
            // the settings dialog's save command directly instead of showing the dialog, and that
            // command's callback assigns Model.
            OnNewProject(false);

            // 3 is the row span used while fault logs are hidden; IsFaultLogsVisible switches
            // between 1 and 3.
            BuildIssueViewRowSpan = 3;
            // Empty rather than null, so WindowTitleSet, which compares it with String.Empty,
            // takes the branch without a sample path.
            SampleProjectPath = String.Empty;
}

        /// <summary>
        /// Runs when the preferences dialog closes and brings the open model in line with the
        /// preferences now stored in settings: the CVE and LVE flags, the controller's four
        /// capability flags, and EtherCAT derived from the protocol text. Each group goes through
        /// the model's update method only when a value differs, so closing the dialog without
        /// changes leaves the model untouched.
        /// </summary>
        private void PrefVm_RequestClose(object sender, EventArgs e)
        {
            bool cve = Model.EthernetProperties.EthernetSettings.CveEnabled;
            bool lve = Model.EthernetProperties.EthernetSettings.LveEnabled;
            if (Model.EthernetProperties.EthernetSettings.CveEnabled != _settingsProvider.CveEnabled ||
                Model.EthernetProperties.EthernetSettings.LveEnabled != _settingsProvider.LveEnabled)
            {
                // The copy is edited and handed to UpdateEthernetProperties as one change, instead
                // of the live properties being modified in place.
                Property.Owner m_workingCopy = Model.EthernetProperties.CreateCopy();
                m_workingCopy.EthernetSettings.CveEnabled = _settingsProvider.CveEnabled;
                m_workingCopy.EthernetSettings.LveEnabled = _settingsProvider.LveEnabled;
                Model.UpdateEthernetProperties(m_workingCopy);
            }

            // Modules[0] is treated as the controller. Its four flags are compared and replaced as
            // one group through a copy of its properties; an SC10 controller has none of them.
            if (!IsSC10 && (Model.Modules[0].Properties.HasIsd.Value != _settingsProvider.HasIsd
                || Model.Modules[0].Properties.IsExpandable.Value != _settingsProvider.IsExpandable
                || Model.Modules[0].Properties.HasEthernet.Value != _settingsProvider.HasEthernet
                || Model.Modules[0].Properties.HasDisplay.Value != _settingsProvider.HasDisplay))
            {

                var controllerProperties = Model.Modules[0].Properties.CreateCopy();
                controllerProperties.HasIsd.Value = _settingsProvider.HasIsd;
                controllerProperties.IsExpandable.Value = _settingsProvider.IsExpandable;
                controllerProperties.HasEthernet.Value = _settingsProvider.HasEthernet;
                controllerProperties.HasDisplay.Value = _settingsProvider.HasDisplay;
                Model.UpdateModuleProperties(Model.Modules[0], controllerProperties);

            }

            // The protocol is compared with the exact text "ETHERCAT"; any other value, including
            // "PROFINET", means EtherCAT off.
            bool etherCatEnabled = _settingsProvider.Protocol == "ETHERCAT";
            // A project without an EthercatEnabled property is left as it is.
            if (Model.ProjectProperties.EthercatEnabled != null && Model.ProjectProperties.EthercatEnabled.Value != etherCatEnabled)
            {
                Model.UpdateEtherCat(etherCatEnabled);
            }


            ((PreferenceVM)sender).RequestClose -= PrefVm_RequestClose;
        }

        public void CheckForSoftwareUpdates()
        {
            // A new update view-model is created on every call and replaces any earlier one; its
            // asynchronous check is not awaited, so ShowSoftwareUpdate can show it immediately.
            SoftwareUpdateViewModel = new SoftwareUpdateVM(_settingsProvider);
            SoftwareUpdateViewModel.CheckForSoftwareUpdatesAsync();
        }

        private void RegisterForMessages()
        {
            // Answers Find's broadcast by adding this instance to the message's list.
            MessengerInstance.Register<FindMessage>(this, fm => fm.Instances.Add(this));

            // A dialog sent by message is pushed on the stack, then the first ContinueConfigVM
            // that is not already last is moved to the end, so it stays above dialogs opened after
            // it. Example: stack [A, Continue] plus B gives [A, Continue, B] and then [A, B,
            // Continue].
            MessengerInstance.Register<ShowDialogMessage>(this, (sdm) =>
                {
                    DialogStack.Add(sdm.ViewModel);

                    foreach (var dlg in DialogStack)
                    {
                        if (dlg is ContinueConfigVM)
                        {
                            int index = DialogStack.IndexOf(dlg);

                            // Only a ContinueConfigVM that is not already last is moved; the break
                            // ends the loop right after the collection has been changed.
                            if (index != DialogStack.Count - 1)
                            {
                                DialogStack.Remove(dlg);
                                DialogStack.Add(dlg);
                                break;
                            }
                        }
                    }
                }
            );



            // Forwards the object to edit and its completion callback to OnEditObject;
            // ProjectSettingsCommand sends this message with the current Model.
            MessengerInstance.Register<EditObjectMessage>(this, (msg) => OnEditObject(msg.EditObject, msg.OnComplete));
            // The event is copied to a local before the null test, so a handler removed in between
            // cannot cause a null call.
            MessengerInstance.Register<ShutDownMessage>(this, (msg) => { var s = ShutDownApplication; if (s != null) s(this, new EventArgs()); });
            MessengerInstance.Register<EditTranslationMessage>(this, (msg) =>
                {
                    // Opens a translation editor for the single text key carried by the message.
                    LanguageEditorSingleVM vm = new LanguageEditorSingleVM(msg.TextKey);
                    this.ShowDialog(vm);
                }
            );


            // One-shot: the inverted-logic alert is shown for the first such message only, because
            // the handler unregisters itself; later messages of this type are no longer received
            // by this instance.
            MessengerInstance.Register<InvertedLogicCreatedMessage>(this, (msg) =>
                {
                    this.ShowDialog(new AlertInvertedLogicVM());
                    MessengerInstance.Unregister<InvertedLogicCreatedMessage>(this);
                }
                );

            // Same one-shot pattern as the inverted-logic alert: the first infinite-mute message
            // shows a warning and removes this handler.
            MessengerInstance.Register<InfiniteMuteMessage>(this, (msg) =>
                {
                    new AlertVM(new KeyTextVM(TextKey.MCM_MUTE_BLINK_INFINITE)) { HeaderText = new KeyTextVM(TextKey.MCM_MUTE_NOT_ALLOWED), ShowWarningIcon = true }.Show();
                    MessengerInstance.Unregister<InfiniteMuteMessage>(this);
                }
                );

            // Unlike the two handlers above, this one stays registered, so the warning is shown
            // for every single-channel change message.
            MessengerInstance.Register<CALVAVO.ViewModel.Messages.SQSSingleChannelChangeMessage>(this, (msg) =>
            {
                new AlertVM(new KeyTextVM(TextKey.SQS_SINGLE_CH_MSG)) { HeaderText = new KeyTextVM(TextKey.SQS_SINGLE_CH_TITLE), ShowWarningIcon = true }.Show();
            });
            // Hooks dialogItem_RequestClose on every dialog added to the stack and unhooks it from
            // every dialog removed; items that do not implement IRequestClose are skipped by
            // OfType. With dialogItem_RequestClose this makes a dialog leave the stack when it
            // asks to close.
            _dialogStack.CollectionChangedBulk += (s, e) =>
                {
                    if (e.NewItems != null)
                    {
                        foreach (IRequestClose item in e.NewItems.OfType<IRequestClose>())
                        {
                            item.RequestClose += dialogItem_RequestClose;
                        }
                    }
                    if (e.OldItems != null)
                    {
                        foreach (IRequestClose item in e.OldItems.OfType<IRequestClose>())
                        {
                            item.RequestClose -= dialogItem_RequestClose;
                        }
                    }
                };

            // Lockout log changes recompute whether the fault log area is shown.
            MessengerInstance.Register<StateChangedLockoutLogRecordsEventArgs>(this, LockoutLogChanged);
        }

        /// <summary>
        /// Gets whether or not editing of the Model is enabled.
        /// This value is not writable, because it needs to get updated according to various conditions.
        /// This value is bound to in various places, and some default interaction implementations may not check this value before performing edits.
        /// OnNewProject needs to be called after changing this value in order to refresh allowEdits on the model.
        /// </summary>
        public bool EditingEnabled
        {
            get { return _editingEnabled; }
            // Private: only this class decides when editing is allowed. A new value is stored and
            // EditingEnabledChangedMessage, carrying this instance and the new value, is
            // broadcast; setting the current value again sends nothing.
            private set
            {
                if (value != _editingEnabled)
                {
                    Set(() => EditingEnabled, ref _editingEnabled, value);
                    MessengerInstance.Send(new EditingEnabledChangedMessage(this, _editingEnabled));
                }
            }
        }

        private bool _isPrinting;
        public bool IsPrinting
        {
            get
            {
                return _isPrinting;
            }
            set
            {
                // Set returns true only when the value really changed, so IsNotPrinting is raised
                // only in that case.
                if (Set(() => IsPrinting, ref _isPrinting, value))
                {
                    RaisePropertyChanged(() => IsNotPrinting);
                }
            }
        }

        public bool IsNotPrinting
        {
            get
            {
                return (!IsPrinting);
            }

        }

        /// <summary>
        /// Removes the dialog that raised RequestClose; the resulting collection change then
        /// unhooks this handler from it through the CollectionChangedBulk subscription.
        /// </summary>
        void dialogItem_RequestClose(object sender, EventArgs e)
        {
            DialogStack.Remove(sender as DialogBase);
        }

        #endregion


        //
        // IDisposable members
        //
        #region IDisposable Members

        public void Dispose()
        {
            // Standard dispose pattern: the work is done in Dispose(true), and finalization is
            // suppressed afterwards.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The device manager is disposed only when disposing is true; the three unregistrations
        /// below run in either case.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _device.Dispose();
            }

            MessengerInstance.Unregister<ShowDialogMessage>(this);
            MessengerInstance.Unregister<EditObjectMessage>(this);
            MessengerInstance.Unregister<SelectItemMessage>(this);
        }

        #endregion

        /// <summary>
        /// Exposed through the bulk-collection interface; the same backing collection is used for
        /// the whole life of this instance.
        /// </summary>
        public IBulkObservableCollection<DialogBase> DialogStack
        {
            get { return _dialogStack; }
        }

        /// <summary>
        /// Installs a project decoded from a binary configuration. A failed CRC check shows an
        /// error and leaves the current model untouched. Otherwise the binary is converted through
        /// XML, the optional Ethernet override is applied, device passwords and flex block 1 may be
        /// read into binaryProject, and ISD chains are refreshed from the device. The project is
        /// then checked against the analog input feature, and finally assigned to Model inside a
        /// change handle.
        /// </summary>
        public void ModelSetFromBinary(BinaryProject binaryProject, Property.Owner ethernetPropertiesOverride, bool noPasswordupdate = false)
        {
            if (!binaryProject.ValidateCRC())
            {
                var errDlg = new ExceptionDialogVM(new BinaryProject.CrcMismatchException(), new KeyTextVM(TextKey.PROJECT_LOAD_FAILED_UNKNOWN), true, false, true);
                DialogStack.Add(errDlg);
                return;
            }

            Project newProject;
            // The binary form is turned into XML and read with the same XMLConfigurationReader
            // used for XML files, so both file types become a Project through one reader.
            var convertXml = binaryProject.ToXml();
            newProject = convertXml.ToProject(new XMLConfigurationReader());

            if (ethernetPropertiesOverride != null)
            {
                newProject.UpdateEthernetProperties(ethernetPropertiesOverride);
            }

            // In this class master id 4 stands for SC10: OnNewProject creates projects with 4 when
            // IsSC10 is true and 2 otherwise.
            binaryProject.IsSc10 = (newProject.MasterId == 4) ? true : false;

            // True skips every device read below; ReadConfigFile passes true when a binary file is
            // opened from disk.
            if (!noPasswordupdate)
            {
                if (_device != null)
                {
                    if (_device.Device != null)
                    {
                        // The passwords read from the device are written into binaryProject. A
                        // failed read only shows a message box with the suffix " (RPS)", and
                        // loading continues.
                        ServiceResult<ReadPasswordSettingsService> result = _device.Device.PasswordsRead();
                        if (result.Success)
                        {
                            binaryProject.SetPassword(result.ReturnValue);
                        }
                        else
                        { 
                            MessageBox.Show(GetTranslatedString(TextKey.ERR_COMM_RPS, CurrentLanguage) + " (RPS)");
                        }

                        // Flex block 1 is read only from devices that support CVE/LVE. Over
                        // Ethernet, a network login with change rights must report a privileged
                        // user first; if the login fails or the user is not privileged, the block
                        // is skipped without a message. Over any other connection it is read
                        // directly.
                        if (_device.Device.CveLveSupported)
                        {
                            //Check to see if we are connected via Ethernet, if so login with allow changes
                            if (DeviceVM.IsEthernetConnection() == true)
                            {
                                ServiceResult<NetworkLoginService> loggedIn = _device.Device.NetworkLogin(NetworkLoginMode.ProtectedGroupAllowChanges, null);
                                if (loggedIn.Success && loggedIn.ReturnValue.GetAuthorizedUser() == AUTH_USER.Privileged)
                                {
                                    ReadFlexBlock1ToBinaryProject(binaryProject);
                                }
                            }
                            else
                            {
                                ReadFlexBlock1ToBinaryProject(binaryProject);
                            }
                        }
                    }
                }
            }

            //
            // Auto configure
            //
            if (this.RootVM.DeviceVM.Device != null && newProject.HasISDInput() && newProject.AutoConfig)
            {
                // UpdateAutoconfig supplies the ISD chain indexes to refresh; each index is cast
                // to UInt32 for the device call.
                foreach (int isdChain in newProject.UpdateAutoconfig())
                {
                    var isdValues = this.RootVM.DeviceVM.Device.ReadIsdChainInfo2((UInt32)isdChain);
                    // A chain the controller does not report in three reads keeps the project's
                    // own values.
                    for (int read = 1; isdValues.ReturnValue == null && read < 3; read++)
                    {
                        isdValues = this.RootVM.DeviceVM.Device.ReadIsdChainInfo2((UInt32)isdChain);
                    }
                    // The chain is updated with the channel index and ISD types the device
                    // reported.
                    if (isdValues.ReturnValue != null)
                        newProject.UpdateChain(isdValues.ReturnValue.ChannelIndex, isdValues.ReturnValue.IsdTypes);
                }
            }


            // MasterId 3 projects load only while the analog input feature is on, and with the
            // feature on only MasterId 3 projects load. Either mismatch throws after the device
            // reads above, but before Model is touched, so the current project stays open.
            if (newProject.MasterId == 3 && this.AnalogInputFeature == false )
            {
                throw new XmlProject.UnsupportedFeatureException();
            }

            if (newProject.MasterId != 3 && this.AnalogInputFeature == true)
            {
                throw new XmlProject.UnsupportedFeatureException();
            }

            // The change handle spans the model assignment and the three assignments after it; the
            // manager's ChangesCompleted is re-raised as ModelSwappedOut.
            using (ModelChangeManager.CreateChangeHandle())
            {
                Model = newProject;
                this.IsSC10 = (Model.MasterId == 4) ? true : false;
                // Cleared so that Save falls back to Save As; when this runs from ReadConfigFile,
                // a step queued there sets ModelFile to the opened file afterwards.
                ModelFile = null;
                // Must come after the Model assignment, since the Model setter clears
                // ModelConfirmed. Only a binary flagged as confirmed is kept, and that enables the
                // .xcc save path and the confirmed text in the title.
                ModelConfirmed = binaryProject.IsConfirmed ? binaryProject : null;
            }
        }

        /// <summary>
        /// Reads flex block 1 from the device into bProj: the raw buffer of FLEX_BLOCK_1_SIZE bytes
        /// is stored, parsed, and then given its block info, the same sequence used in
        /// UpdateBinaryProjectNetworkAndPasswordPayload.
        /// </summary>
        public void ReadFlexBlock1ToBinaryProject(CALVAVO.Model.Services.BinaryProject bProj)
        {
            ServiceResult<ReadFlexBlockService> ethResult = _device.Device.FlexBlocksRead();
            if (ethResult.Success)
            {
                bProj.flexBlock1.SetBlock1Buffer(ethResult.ReturnValue.FlexBlock, (uint)CALVAVO.Device.FlexBlock1.FLEX_BLOCK_1_SIZE);
                bProj.flexBlock1.ParseBuffer();
                bProj.flexBlock1.SetBlockInfo(ethResult.ReturnValue.FBlockInfo);
            }
            else
            {
                // A failed read shows a message box with the suffix " (FLEX)" only when the brand
                // check returns false; otherwise it passes silently.
                if (!this.RootVM.IsGardanixBrand())
                {
                    MessageBox.Show(GetTranslatedString(TextKey.ERR_COMM_RPS, CurrentLanguage) + " (FLEX)");
                }
            }
        }

        /// <summary>
        /// Non-null only while the open project is the one read from a confirmed binary;
        /// Model_Updated clears it on any edit except an Ethernet-properties-only update, and the
        /// Model setter clears it on each swap.
        /// </summary>
        private BinaryProject _modelConfirmed = null;
        public BinaryProject ModelConfirmed
        {
            get
            {
                return _modelConfirmed;
            }
            private set
            {
                Set(() => ModelConfirmed, ref _modelConfirmed, value);
            }
        }

        /// <summary>
        /// Refreshes bProj from the connected device: network settings, the three users' passwords
        /// and permissions, and flex block 1. It returns at once when the connected device lacks
        /// CVE/LVE support or bProj is null, and does nothing without a device. The reads are
        /// independent; a failed read leaves that part of bProj as it was, with no message.
        /// </summary>
        public void UpdateBinaryProjectNetworkAndPasswordPayload(BinaryProject bProj)
        {
            if(DeviceVM.Device != null && DeviceVM.Device.CveLveSupported == false)
            {
                return;
            }


            if (bProj == null)
                return;
            if (DeviceVM.Device != null)
            {
                ServiceResult<Property.Owner> networkResult = DeviceVM.Device.NetworkSettingsReadProperties();
                // Network settings are copied only when read and when they differ from the device's.
                if (networkResult.Success && !bProj.EthernetProperties.EthernetSettings.DoesValueMatch(networkResult.ReturnValue.EthernetSettings))
                {
                    // Written only when the read succeeded and the values differ from the ones
                    // already in bProj.
                    bProj.EthernetProperties.EthernetSettings.UpdateSettings(networkResult.ReturnValue.EthernetSettings);
                }

                ServiceResult<ReadPasswordSettingsService> result = DeviceVM.Device.PasswordsRead();
                if (result.Success)
                {
                    // User1 receives only its password, while User2 and User3 also receive their
                    // three permission flags.
                    bProj.User1.Password.Value = result.ReturnValue.User1.Password.Value;
                    bProj.User2.Password.Value = result.ReturnValue.User2.Password.Value;
                    bProj.User2.AllowChangeConfiguration = result.ReturnValue.User2.AllowChangeConfiguration;
                    bProj.User2.AllowChangeNetworkSettings = result.ReturnValue.User2.AllowChangeNetworkSettings;
                    bProj.User2.AllowViewConfiguration = result.ReturnValue.User2.AllowViewConfiguration;

                    bProj.User3.Password.Value = result.ReturnValue.User3.Password.Value;
                    bProj.User3.AllowChangeConfiguration = result.ReturnValue.User3.AllowChangeConfiguration;
                    bProj.User3.AllowChangeNetworkSettings = result.ReturnValue.User3.AllowChangeNetworkSettings;
                    bProj.User3.AllowViewConfiguration = result.ReturnValue.User3.AllowViewConfiguration;
                }


                // Same buffer, parse and block-info sequence as ReadFlexBlock1ToBinaryProject, but
                // a failure here shows no message.
                ServiceResult<ReadFlexBlockService> ethResult = DeviceVM.Device.FlexBlocksRead();
                if (ethResult.Success)
                {
                    bProj.flexBlock1.SetBlock1Buffer(ethResult.ReturnValue.FlexBlock, (uint)CALVAVO.Device.FlexBlock1.FLEX_BLOCK_1_SIZE);
                    bProj.flexBlock1.ParseBuffer();

                    bProj.flexBlock1.SetBlockInfo(ethResult.ReturnValue.FBlockInfo);
                }

            }
        }

        public event EventHandler<ChangesCompletedEventArgs> ModelSwappedOut;
        private ChangeManager _ModelChangeManager;
        /// <summary>
        /// Created on first use and hooked to ModelChangeManager_ChangesCompleted, which re-raises
        /// the completion as ModelSwappedOut.
        /// </summary>
        private ChangeManager ModelChangeManager
        {
            get
            {
                if (_ModelChangeManager == null)
                {
                    _ModelChangeManager = new ChangeManager();
                    _ModelChangeManager.ChangesCompleted += ModelChangeManager_ChangesCompleted;
                }

                return _ModelChangeManager;
            }
        }

        void ModelChangeManager_ChangesCompleted(object sender, ChangesCompletedEventArgs e)
        {
            // The event is copied to a local before the null test and the call.
            var completeHandler = this.ModelSwappedOut;
            if (completeHandler != null)
                completeHandler(this, e);
        }


        /// <summary>
        /// Assigning the same project does nothing. A new one runs in order: busy cursor on, live
        /// and simulation mode off, old project's events detached, value stored and marked saved,
        /// new events attached, circuit preferences reset, all pages rebuilt, confirmed state
        /// cleared, the Ethernet tab left if the new project has Ethernet off, busy cursor off, and
        /// the title rebuilt.
        /// </summary>
        public Project Model
        {
            get { return _project; }
            set
            {
                if (value != _project)
                {
                    using (ModelChangeManager.CreateChangeHandle())
                    {
                        MouseUtilities.AddBusyCursorRequestor(this);

                        // Live mode is left through its toggle command, so the same code path as
                        // the user's toggle runs.
                        if (DeviceVM.IsLiveMode)
                        {
                            DeviceVM.ToggleLiveModeCommand.Execute(null);

                        }
                        if (IsSimulationMode)
                        {
                            // The setter turns simulation off in the device manager and clears
                            // Simulator.
                            IsSimulationMode = false;
                        }


                        // This is not ideal, but it makes the closing of dialogs smooth.
                        // We'll do this so at least the dialogs can close before the busy clock hits.
                        AllowUIToUpdate();


                        // Detaching from the old project first means updates it raises later no
                        // longer mark the new model as unsaved.
                        if (_project != null)
                        {
                            _project.ProjectUpdated -= Model_Updated;
                            _project.FunctionalConnections.CollectionChangedBulk -= FunctionalConnections_CollectionChangedBulk;
                        }

                        #region RaisePropertyChanged

                        Set(() => Model, ref _project, value);
                        // A freshly assigned project counts as saved until its first update
                        // reaches Model_Updated.
                        ModelIsSaved = true;

                        // Re-attach the change event after the RaisePropertyChanged call so that any "edit" actions
                        // executed from the main form (causing a new empty project to be created), don't mark the project
                        // as having been modified.
                        if (_project != null)
                        {
                            _project.ProjectUpdated += Model_Updated;
                            _project.FunctionalConnections.CollectionChangedBulk += FunctionalConnections_CollectionChangedBulk;
                        }


                        #endregion

                        // Circuit preferences belong to one project, so they are reset for each
                        // new one.
                        _circuitPreferences.ResetPreferences();

                        // Runs after _project holds the new value, because ReInitChildViewModels
                        // builds every page from _project.
                        ReInitChildViewModels();
                        // Cleared on every swap; ModelSetFromBinary sets it again after the swap
                        // when the binary was confirmed.
                        ModelConfirmed = null;

                        if (CurrentTabSelection != null)
                        {
                            // When the selected tab shows the IE page and the new project has
                            // Ethernet disabled, the view is moved back to tab 0.
                            if (CurrentTabSelection.DataContext == IE && this.Model != null)
                            {
                                if (this.Model.IsEthernetEnabled == false)
                                {
                                    this.RootVM.CurrentTabIndex = 0;
                                }
                            }
                        }

                        AllowUIToUpdate();

                        MouseUtilities.RemoveBusyCursorRequestor(this);

                        //
                        // Let's also set the filename in the title of the window
                        //
                        WindowTitleSet(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a complete new set of page view-models for _project, swaps them into the bindable
        /// properties, and then disposes the old set. A wiring diagram project gets only four pages
        /// (thumbnail, equipment, selected items and wiring diagram), any other project gets all
        /// thirteen, and a null project leaves every page null. Creation time is logged.
        /// </summary>
        private void ReInitChildViewModels()
        {
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
            ModuleLayoutThumbnailVM moduleLayoutThumbnail = null;
            EquipmentVM equipment = null;
            TreeViewSummaryVM treeViewSummary = null;
            BuildIssuesVM buildIssues = null;
            FunctionalVM functional = null;
            SelectedItemsVM selectedItems = null;
            WiringDiagramVM wiringDiagram = null;
            ConfigurationSummaryVM configSummary = null;
            LLGridVM llDiagram = null;
            IndustrialEthernetPageVM indEthernet = null;
            IsdSummaryVM isdSummary = null;
            IsdVM isdVm = null;
            IsdPage2VM isdMy2Vm = null;
            if (_project is WiringDiagramProject)
            {
                moduleLayoutThumbnail = new ModuleLayoutThumbnailVM(_project);
                equipment = new EquipmentVM(_project);

                selectedItems = new SelectedItemsVM(this);

                wiringDiagram = new WiringDiagramVM(_project);

            }
            else if (_project != null)
            {

                moduleLayoutThumbnail = new ModuleLayoutThumbnailVM(_project);
                equipment = new EquipmentVM(_project);
                treeViewSummary = new TreeViewSummaryVM(_project);

                buildIssues = new BuildIssuesVM(_project);

                // FunctionalVM is the only page given its predecessor; _functional still holds the
                // old instance here because the swap happens further down.
                functional = new FunctionalVM(_project, _functional);

                selectedItems = new SelectedItemsVM(this);

                wiringDiagram = new WiringDiagramVM(_project);

                configSummary = new ConfigurationSummaryVM(_project, false);

                llDiagram = new LLGridVM(_project);


                indEthernet = new IndustrialEthernetPageVM(_project);
                isdSummary = new IsdSummaryVM(_project);
                isdVm = new IsdVM(_project);
                isdMy2Vm = new IsdPage2VM(_project);
            }

            stopwatch.Stop();
            _log.InfoFormat("create VMs:{0} ms", stopwatch.ElapsedMilliseconds);

             // The old instances are captured before the properties are replaced, so they are
             // disposed only after the new ones are in place.
             ViewModelBase[] oldVms = {ModuleLayoutThumbnail, Equipment, TreeViewSummary, BuildIssues , Functional, SelectedItems
                                        , WiringDiagram, ConfigSummary, LL, IE, ISD, Isd, IsdMyPage2Vm };


            ModuleLayoutThumbnail = moduleLayoutThumbnail;
            this.Equipment = equipment;
            TreeViewSummary = treeViewSummary;
            BuildIssues = buildIssues;
            Functional = functional;
            SelectedItems = selectedItems;
            WiringDiagram = wiringDiagram;
            ConfigSummary = configSummary;
            LL = llDiagram;
            IE = indEthernet;
            ISD = isdSummary;
            Isd = isdVm;
            IsdMyPage2Vm = isdMy2Vm;


             // OfType skips null entries and any page that does not implement IDisposable.
             IEnumerable<IDisposable> disposables = oldVms.OfType<IDisposable>();

             foreach (IDisposable disp in disposables)
             {
                 disp.Dispose();
             }

            

            // Editing is turned off for wiring diagram projects and on otherwise; the
            // EditingEnabled setter broadcasts the change.
            EditingEnabled = !(_project is WiringDiagramProject);
            // The two tab tests compare the selected tab's DataContext with the page objects,
            // which have just been replaced, so their bindings are refreshed.
            RaisePropertyChanged(() => FunctionalViewActive);
            RaisePropertyChanged(() => WiringDiagramViewActive);
        }

        /// <summary>
        /// When connections are added, the first new one is sent for selection; every change, add
        /// or remove, also sends ConnectionsChangedMessage.
        /// </summary>
        void FunctionalConnections_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                SelectItemMessage msg = new SelectItemMessage(e.NewItems[0]);
                MessengerInstance.Send(msg);
            }

            MessengerInstance.Send(new ConnectionsChangedMessage());
        }


        /// <summary>
        /// Runs for each completed set of model changes. The confirmed state survives only updates
        /// in which every change item has the Ethernet-properties context; All returns true for an
        /// empty list, so an update with no items also keeps it. Then the project is marked
        /// unsaved, the title rebuilt, ModelHadUpdates raised and a ModelUpdatedMessage sent.
        /// </summary>
        public void Model_Updated(object sender, ChangesCompletedEventArgs e)
        {
            bool projectPropertyEthernetUpdate = e.ChangeItems.All(ch => ch.Context == Project.UpdateEthernetPropertiesChangeContext);
            if (ModelConfirmed != null && !projectPropertyEthernetUpdate)
            {
                ModelConfirmed = null;
                // The extension is lowered first, so both ".xcc" and ".XCC" clear ModelFile.
                if (ModelFile != null && ModelFile.Extension.ToLower() == ".xcc")
                {
                    // Don't allow save, but load/save as OK.
                    ModelFile = null;
                }
            }

            // An edit that turns Ethernet off while the IE tab is shown sends the view back to tab
            // 0, the same rule the Model setter applies.
            if(CurrentTabSelection != null)
            { 
                if(CurrentTabSelection.DataContext == IE)
                {
                    if(this.Model.IsEthernetEnabled == false)
                    {
                        this.RootVM.CurrentTabIndex = 0;
                    }
                }
            }

            // Every update marks the project unsaved, so the title gains its "*" marker when a
            // file is loaded.
            ModelIsSaved = false;
            WindowTitleSet(sender, e);

            var handler = ModelHadUpdates;
            if (handler != null)
                handler(this, EventArgs.Empty);

            MessengerInstance.Send(new ModelUpdatedMessage());
        }

        private DeviceManagerVM _device = null;
        public DeviceManagerVM DeviceVM
        {
            get { return _device; }
        }

        /// <summary>
        /// Static, so the icon style is shared by every instance and by IconIsUSStatic.
        /// </summary>
        private static bool _iconEuro = false;

        private TextVM _windowTitle;
        /// <summary>
        /// The first read builds the title and subscribes to this instance's PropertyChanged, so
        /// later changes of ModelFile, ModelIsSaved or ModelConfirmed rebuild it; later reads
        /// return the stored value.
        /// </summary>
        public TextVM WindowTitle
        {
            get
            {
                if (!_windowTitleInitialized)
                {
                    _windowTitleInitialized = true;
                    WindowTitleSet(null, null);
                    PropertyChanged += (s, e) =>
                        {
                            if (e.PropertyName == "ModelFile" ||
                                e.PropertyName == "ModelIsSaved" ||
                                e.PropertyName == "ModelConfirmed")
                            {
                                WindowTitleSet(s, e);
                            }
                        };
                }
                return _windowTitle;
            }

            set { Set(() => WindowTitle, ref _windowTitle, value); }
        }

        private bool _windowTitleInitialized;
        /// <summary>
        /// Picks one of six title formats from two tests: whether a file is loaded, or else a
        /// sample path, or neither; and whether the discovery view-model knows a connected
        /// controller. Example with file plant.xml, unsaved changes and no controller:
        /// "&lt;configuration name&gt; (&lt;not-confirmed text&gt;, *plant.xml) - &lt;program
        /// text&gt;".
        /// </summary>
        public void WindowTitleSet(object sender, EventArgs e)
        {
            TextVM title = new KeyTextVM(TextKey.PROGRAM);

            TextVM filename = new StringTextVM(Model == null ? "" : Model.ConfigurationName);
            TextVM confirmText = ModelConfirmed == null ? new KeyTextVM(TextKey.PROJECT_NOT_CONFIRMED) : new KeyTextVM(TextKey.PROJECT_CONFIRMED);

            ControllerInformation controllerInfo = null;
            TextVM connectedInterfaceWithIP = null;
            string connectedIP = "";

            if(_device != null)
            {
                if(_device.Device != null)
                {
                    // The connection text starts with "Network: " or "USB: " by client type, then
                    // the controller name in quotes, for example Network: "Cell1"; the IP address
                    // is appended further down.
                    if (_device.Device.GaldeNoClient.Type == GaldeNo.ClientType.Network)
                    {
                        connectedIP = "Network: ";
                    }
                    else if (_device.Device.GaldeNoClient.Type == GaldeNo.ClientType.USB)
                    {
                        connectedIP = "USB: ";
                    }

                    connectedIP += "\"" + _device.GetConnectedControllerName() + "\"";
                }
            }

            // Controller info comes only from the discovery view-model, which exists once the
            // discovery dialog has been opened; before that, the formats without the connection
            // part are used.
            if (_availableControllersVM != null)
            {
                controllerInfo = _availableControllersVM.GetConnectedControllerInfo();
                if( controllerInfo != null)
                {
                    connectedInterfaceWithIP = new StringTextVM(controllerInfo == null ? "" : connectedIP + " : " + controllerInfo.IPAddress);
                }
            }

            if (ModelFile != null)
            {
                TextVM fileText;
                if (this.ModelFile != null)
                {
                    fileText = new StringTextVM(ModelFile.Name);
                }
                else
                {
                    fileText = new KeyTextVM(TextKey.NO_FILE);
                }
                // "*" marks unsaved changes and sits directly before the file name in the title.
                TextVM saveText = new StringTextVM(ModelIsSaved ? "" : "*");

                if (controllerInfo == null)
                {
                    WindowTitle = new FormatTextVM(new StringTextVM("{0} ({1}, {2}{3}) - {4}"),
                        filename, confirmText, saveText, fileText, title);
                }
                else
                {
                    WindowTitle = new FormatTextVM(new StringTextVM("{0} ({1}, {2}{3}) - {4}    >> {5}"),
                        filename, confirmText, saveText, fileText, title, connectedInterfaceWithIP);
                }
            }
            else if (SampleProjectPath != String.Empty)
            {
                // The sample path replaces the file name, and no "*" is shown in this branch.
                TextVM fileText = new StringTextVM(SampleProjectPath);

                if (controllerInfo == null)
                {
                    WindowTitle = new FormatTextVM(new StringTextVM("{0} ({1}, {2}) - {3}"),
                        filename, confirmText, fileText, title);
                }
                else
                {
                    WindowTitle = new FormatTextVM(new StringTextVM("{0} ({1}, {2}) - {3}  >> {4} "),
                        filename, confirmText, fileText, title, connectedInterfaceWithIP);
                }
            }
            else
            {
                if (controllerInfo == null)
                {
                    WindowTitle = new FormatTextVM(new StringTextVM("{0} ({1}) - {2}"),
                        filename, confirmText, title);
                }
                else
                {
                    WindowTitle = new FormatTextVM(new StringTextVM("{0} ({1}) - {2}   >> {3} "),
                        filename, confirmText, title, connectedInterfaceWithIP);
                }
            }
        }

        private UndoManager _undoManager = null;

        /// <summary>
        /// IconIsUS and IconIsEuro mirror the static flag; IconEuroCommand and IconUSCommand raise
        /// both when it changes.
        /// </summary>
        public bool IconIsUS { get { return !_iconEuro; } }

        public static bool IconIsUSStatic { get { return !_iconEuro; } }

        public bool IconIsEuro { get { return _iconEuro; } }

        /// <summary>
        /// Maps a module type to its display name; types not listed in the switch yield
        /// string.Empty.
        /// </summary>
        public string ModuleName(CALVAVO.Model.Module m)
        {
            string name = string.Empty;
            switch (m.ModuleType)
            {
                case ModuleType.XS26SI_DEI:
                    name = "CALVAVO-2de";
                    break;
                case ModuleType.XS26SI_DE:
                    name = "SCx-B-26-2T-5";
                    break;
                case ModuleType.ETHERCAT:
                    name = "SCx-N-Cat";
                    break;
                case ModuleType.XS26SI:
                    name = "SCx-B-26-2T-8";
                    break;
                case ModuleType.SC26SI:
                    name = "SC26-2";
                    break;
                case ModuleType.SC26SI_DE:
                    name = "SC26-2de";
                    break;
                case ModuleType.SC26SI_E:
                    name = "SC26-2e";
                    break;
                case ModuleType.SC26SI_D:
                    name = "SC26-2d";
                    break;
                case ModuleType.XS26SI_E:
                    name = "SCx-B-26-2T-6";
                    break;
                case ModuleType.SC26SI_EVM:
                    name = "SC26-2evm";
                    break;
                case ModuleType.XS26SI_D:
                    name = "SCx-B-26-2T-7";
                    break;
                case ModuleType.XS8NSI:
                    name = "XS8ni";
                    break;
                case ModuleType.XS8SI:
                    name = "XS8si";
                    break;
                case ModuleType.XS16SI:
                    name = "SCx-I-16";
                    break;
                case ModuleType.XS2SSO:
                    name = "XS2so";
                    break;
                case ModuleType.XS4SSO:
                    name = "SCx-O-4T";
                    break;
                case ModuleType.XS2RSO:
                    name = "SCx-O-2R";
                    break;
                case ModuleType.XS1RSO:
                    name = "XS1ro";
                    break;
                case ModuleType.SC10_2ROE:
                    name = "SCR P";
                    break;
            }
            return name;
        }

        /// <summary>
        /// Each page property raises a change only when Set stores a different instance, which
        /// happens on every rebuild in ReInitChildViewModels.
        /// </summary>
        public ModuleLayoutThumbnailVM ModuleLayoutThumbnail { get { return _moduleLayoutThumbnail; } private set { Set(() => this.ModuleLayoutThumbnail, ref _moduleLayoutThumbnail, value); } }

        public OffCauseVM OffCause { get { return _offCause; } }

        public EquipmentVM Equipment { get { return _equipment; } private set { Set(() => this.Equipment, ref _equipment, value); } }

        public WiringDiagramVM WiringDiagram { get { return _wiringDiagram; } private set { Set(() => this.WiringDiagram, ref _wiringDiagram, value); } }

        public FunctionalVM Functional { get { return _functional; } private set { Set(() => this.Functional, ref _functional, value); } }

        public ConfigurationSummaryVM ConfigSummary { get { return _configSummary; } private set { Set(() => this.ConfigSummary, ref _configSummary, value); } }

        public SelectedItemsVM SelectedItems { get { return _selectedItems; } private set { Set(() => this.SelectedItems, ref _selectedItems, value); } }

        public TestFlowDocVM TestFlowDoc { get { return _testFlowDoc; } }

        public void ClearSelections()
        {
            // SelectedItems is rebuilt with each model, so this clears the list of the current
            // instance only.
            SelectedItems.SelectedItems.Clear();
        }

        public UndoManager UndoRedo { get { return _undoManager; } }

        public LLGridVM LL { get { return _llDiagram; } private set { Set(() => this.LL, ref _llDiagram, value); } }

        public IndustrialEthernetPageVM IE { get { return _indEthernet; } private set { Set(() => this.IE, ref _indEthernet, value); } }

        public IsdSummaryVM ISD { get { return _isdSummary; } private set { Set(() => this.ISD, ref _isdSummary, value); } }

        public IsdVM Isd { get { return _isdVm; } private set { Set(() => this.Isd, ref _isdVm, value); } }

        public IsdPage2VM IsdMyPage2Vm { get { return _isdMyPage2Vm; } private set { Set(() => this.IsdMyPage2Vm, ref _isdMyPage2Vm, value); } }

        //
        // TreeView View model object
        //
        public TreeViewSummaryVM TreeViewSummary { get { return _treeViewSummary; } private set { Set(() => this.TreeViewSummary, ref _treeViewSummary, value); } }

        //
        // Build Issues VM object
        //
        public BuildIssuesVM BuildIssues { get { return _buildIssues; } private set { Set(() => this.BuildIssues, ref _buildIssues, value); } }

        // File for loaded/saved Project
        public FileInfo ModelFile
        {
            get { return _projectFile; }
            set
            {
                Set(() => ModelFile, ref _projectFile, value);
            }
        }

        /// <summary>
        /// Looks up the implicit DataTemplate keyed by the object's exact runtime type in the given
        /// dictionary; a template for a base type is not found. It returns null when there is no
        /// template, otherwise the template's loaded content with the object as its DataContext.
        /// </summary>
        public static FrameworkElement CreateFrameworkElementFromObject(object sourceObject, ResourceDictionary resourceDictionary)
        {
            var dTemplate = resourceDictionary[new DataTemplateKey(sourceObject.GetType())] as DataTemplate;
            if (dTemplate != null)
            {
                var frameworkElement = dTemplate.LoadContent() as FrameworkElement;
                frameworkElement.DataContext = sourceObject;
                return frameworkElement;
            }

            return null;
        }

        /// <summary>
        /// Depth-first search of the visual tree below parent. It returns the first descendant of
        /// type T; when childName is given, a T must also have that Name. Descendants of a T whose
        /// name does not match are not searched. The result is null when nothing matches or parent
        /// is null.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            // Confirm parent and childName are valid.

            if (parent == null)
                return null;

            T foundChild = null;
            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(parent); i < count; ++i)
            {
                var childToCheck = VisualTreeHelper.GetChild(parent, i);

                // If the child is not of the request child type child
                var child = childToCheck as T;
                if (child == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(childToCheck, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null)
                        break;
                }

                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = childToCheck as FrameworkElement;
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)childToCheck;
                        break;
                    }

                    continue;
                }
                else
                {
                    // child element found.
                    foundChild = (T)childToCheck;
                    break;
                }

            }

            return foundChild;
        }

        /// <summary>
        /// Handler for Save Command in GUI.
        /// If no ModelFile path (i.e. save has not yet been invoked)
        /// Calls SaveAs
        /// </summary>
        public void OnSave()
        {
            // A project with a known file is saved in place; otherwise the user is asked for a
            // path first.
            if (ModelFile != null)
            {
                SaveProject(ModelFile);
            }
            else
            {
                SaveProjectAs();
            }
        }

        /// <summary>
        /// Handler for SaveAs request in GUI (prompts for save path)
        /// </summary>
        public void OnSaveAs()
        {
            SaveProjectAs();
        }

        /// <summary>
        /// Saves model project out to a provided FileInfo
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns>True on success, False on failure</returns>
        public bool SaveProject(FileInfo fileInfo)
        {
            // A null file is rejected before anything on disk is touched.
            if (fileInfo == null)
                throw new ArgumentNullException("confirmedBinarySaveFile");

            try
            {
                // An existing file is deleted first, so both write paths below create the file
                // new.
                if (fileInfo.Exists)
                    fileInfo.Delete();

                // The confirmed binary form is written only when a confirmed model exists and the
                // chosen extension is exactly ".xcc"; this comparison is case-sensitive, so
                // "PLANT.XCC" takes the XML path.
                if (ModelConfirmed != null && fileInfo.Extension == ".xcc")
                {
                    // Ethernet edits do not clear ModelConfirmed, so the current Ethernet
                    // properties are copied into the confirmed project before it is written.
                    ModelConfirmed.EthernetProperties = this.Model.EthernetProperties;

                    WriteConfirmedConfig(ModelConfirmed, fileInfo);
                }
                else
                {
                    // Any other case writes the current project as XML.
                    var xml = new XmlProject(_project, new XMLConfigurationWriter());
                    using (FileStream s = fileInfo.OpenWrite())
                    {
                        // Truncates the stream before writing, so no bytes from an earlier, longer
                        // file can remain after the new content.
                        s.SetLength(0);

                        xml.CopyToStream(s);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Only access and I/O errors are caught; they show the cannot-save alert and
                // return false, leaving ModelFile, ModelIsSaved and the recent-file list as they
                // were. Other exceptions propagate to the caller.
                var dlg = new AlertVM(TextVM.FromTextKey(TextKey.CANT_SAVE_FILE));
                ShowDialog(dlg);
                return false;
            }
            catch (IOException)
            {
                var dlg = new AlertVM(TextVM.FromTextKey(TextKey.CANT_SAVE_FILE));
                ShowDialog(dlg);
                return false;
            }

            // After a successful write the file is recorded in settings, the local list is
            // refilled from the provider, and the file's folder becomes the next default folder.
            if (RecentFileProvider != null)
            {
                this.RecentFileProvider.RecordFile(fileInfo);
                this._recentFiles.Clear();
                this._recentFiles.AddRange(RecentFileProvider.RecentFiles());
                this.RecentFileProvider.LastDirectory = fileInfo.Directory;
            }
            ModelFile = fileInfo;
            ModelIsSaved = true;
            return true;
        }

        /// <summary>
        /// Writes a confirmed binary to disk. Only when a device is connected, the project is not
        /// SC10, network and password settings are not secured, CVE or LVE is enabled and the
        /// device supports CVE/LVE is the user asked; Yes hands the project and file to
        /// DeviceVM.OnFetchingFlexBlock1, and No writes directly. Every other case writes directly.
        /// ModelFile and ModelIsSaved are set afterwards on all paths.
        /// </summary>
        public void WriteConfirmedConfig(BinaryProject bProj, FileInfo fileInfo)
        {
            if (DeviceVM.Device != null && this._isSC10 == false)
            {
                if (!bProj.flexBlock1.IsNetworkPasswordSettingsSecured())
                {
                    if (bProj.EthernetProperties.EthernetSettings.CveEnabled || bProj.EthernetProperties.EthernetSettings.LveEnabled) //Check for enabled CVE/LVE
                    {
                        if (DeviceVM.Device.CveLveSupported)
                        {
                            string szMessage = GetTranslatedString(TextKey.LOCKDOWN_NET_PASS, CurrentLanguage);
                            string caption = GetTranslatedString(TextKey.QUESTION_WRITE_IIE, CurrentLanguage);

                            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(szMessage, caption, System.Windows.Forms.MessageBoxButtons.YesNo);
                            if (result == System.Windows.Forms.DialogResult.Yes)
                            {
                                DeviceVM.OnFetchingFlexBlock1(bProj, fileInfo);
                            }
                            else
                            {
                                bProj.WriteToFile(fileInfo);
                            }

                        }
                        else // DOESNT  support cve/lve
                        {
                            bProj.WriteToFile(fileInfo);
                        }
                    }
                    else //NO Cve/LVE, save as normal
                    {
                        bProj.WriteToFile(fileInfo);
                    }

                }
                else  //Secured, write as normal
                {
                    bProj.WriteToFile(fileInfo);
                }
            }
            else //No Device, save as normal
            {
                bProj.WriteToFile(fileInfo);
            }


            ModelFile = fileInfo;
            ModelIsSaved = true;
        }

        /// <summary>
        /// Prompts user for new file save location, then saves the model project as that path, and sets that path as the new modelFile to use
        /// </summary>
        /// <returns></returns>
        public bool SaveProjectAs()
        {
            // Suggested name: ProjectName-ConfigurationName when nothing was saved yet, for
            // example "Press-Cell1"; otherwise the current file name without its extension.
            string fileName = ModelFile == null ? string.Format("{0}-{1}", _project.ProjectName, _project.ConfigurationName) : Path.GetFileNameWithoutExtension(ModelFile.Name);

            FileInfo fileInfo;

            // A confirmed project uses the confirmed save dialog; any other project uses the
            // normal save dialog with no extra argument.
            if (ModelConfirmed != null)
            {
                fileInfo = DialogProvider.GetSaveFileConfirmed(RecentFileProvider.LastDirectory, fileName);
            }
            else
            {
                fileInfo = DialogProvider.GetSaveFile(RecentFileProvider.LastDirectory, fileName, null);
            }

            // Save
            return (fileInfo != null && SaveProject(fileInfo));
        }

        public string GetFileName()
        {
            // Same naming rule as SaveProjectAs, exposed to other callers.
            string fileName = ModelFile == null ? string.Format("{0}-{1}", _project.ProjectName, _project.ConfigurationName) : Path.GetFileNameWithoutExtension(ModelFile.Name);

            return fileName;
        }

        /// <summary>
        /// Handler for request to "Start a new Project" from GUI. Does not automatically save, will prompt and allow user to cancel.
        /// Prompts user to select motherboard type (SC26-2, SC2-D or SC2-E)
        /// </summary>
        public void OnNewProject(bool showDialog = true)
        {
            #region Prompt user if needed

            // OnNewProject prompts to save when asked to, builds default property sets from the
            // settings and IsSC10, and edits them in one settings dialog whose save callback
            // creates and installs the new project. The save prompt appears only when showDialog
            // is true and the current project has unsaved changes; the constructor passes false
            // and so is never prompted.
            if (((Model != null && !ModelIsSaved) && showDialog == true))
            {
                var promptSaveFirst = DialogProvider.AskSaveDontCancel();
                if (promptSaveFirst == SaveCancelResult.SAVE)
                {
                    OnSave();
                }
                // A save that was cancelled or failed stops the new project as Cancel does.
                if (promptSaveFirst == SaveCancelResult.CANCEL || (promptSaveFirst == SaveCancelResult.SAVE && !ModelIsSaved))
                {
                    // Abandoning the new project realigns IsSC10 with the project that stays open:
                    // master id 2 means not SC10 and 4 means SC10.
                    if (_project.MasterId == 2 && this._isSC10 == true)
                    {
                        this.IsSC10 = false;
                    }
                    if (_project.MasterId == 4 && this._isSC10 == false)
                    {
                        this.IsSC10 = true;
                    }
                    return;
                }
            }


            if (Model != null) //New Project, so lets clear the old function block addresses
            {
                // The old project's function block values are cleared as soon as the prompt has
                // been passed, before the settings dialog appears.
                _project.ClearFunctionBlockValues();

            }

            #endregion

            Property.Owner projectProperties = Project.DefaultProjectProperties.CreateCopy();
            // PROFINET is switched on only when the property exists and the protocol text is
            // exactly "PROFINET".
            if (projectProperties.ProfinetEnabled != null  && _settingsProvider.Protocol == "PROFINET")
                projectProperties.ProfinetEnabled.Value = true;

            // EtherCAT needs a non-SC10 controller with Ethernet and expansion in settings, an
            // EthercatEnabled property, and the protocol text "ETHERCAT".
            if (!IsSC10  && _settingsProvider.HasEthernet && _settingsProvider.IsExpandable  && projectProperties.EthercatEnabled != null && _settingsProvider.Protocol == "ETHERCAT")
                projectProperties.EthercatEnabled.Value = true;

            // Pull the information about the module properties to build up the default module that will be used to seed
            // default information when we create a new project.
            Property.Owner controllerProperties;
            if (IsSC10)
            {
                controllerProperties = ModuleSC10.FamilyDescriptor.CreateDefaultProperties();
            }
            else
            {
                // Non-SC10 defaults take their four capability flags from settings; when the
                // analog input feature is on, these properties are replaced entirely by the EVM
                // defaults, so those four settings are not applied.
                controllerProperties = ModuleXS26Base.FamilyDescriptor.CreateDefaultProperties();
                controllerProperties.HasDisplay.Value = _settingsProvider.HasDisplay;
                controllerProperties.HasEthernet.Value = _settingsProvider.HasEthernet;
                controllerProperties.IsExpandable.Value = _settingsProvider.IsExpandable;
                controllerProperties.HasIsd.Value = _settingsProvider.HasIsd;
                if (this.RootVM.AnalogInputFeature)
                {
                    controllerProperties = ModuleXS26Evm.FamilyDescriptor.CreateDefaultProperties();
                }
            }

            Property.Owner ethernetProperties = Project.DefaultEthernetProperties.CreateCopy();
            if (!IsSC10 && _settingsProvider.HasEthernet)
            {
                ethernetProperties.EthernetSettings.CveEnabled = _settingsProvider.CveEnabled;
                ethernetProperties.EthernetSettings.LveEnabled = _settingsProvider.LveEnabled;
            }
            else if (_isSC10)
            {
                // An SC10 project has CVE, LVE and the quick-set IP flag all turned off through
                // one chained assignment.
                ethernetProperties.EthernetSettings.CveEnabled = ethernetProperties.EthernetSettings.LveEnabled = ethernetProperties.EthernetSettings.QuickSetIPFlag = false;

            }

            // This project gives the settings dialog its context; master id 4 is used for SC10 and
            // 2 otherwise.
            Project model = new Project(projectProperties, controllerProperties, ethernetProperties, true, this.IsSC10 ? 4 : 2);

            // Edit the created project properties.
            Property.Owner[] allProperties = { projectProperties, controllerProperties, ethernetProperties };
            // The three property sets are merged into one owner so the dialog edits them together;
            // the callback sets each property's Owner back to the set it came from before building
            // the real project.
            Property.Owner consolidatedProperties = new Property.Owner();

            foreach (var collection in allProperties)
            {
                foreach (var p in collection)
                {
                    consolidatedProperties.AddProperty(p);
                }
            }

            EditPropertiesVM vm = new EditPropertiesVM(model, consolidatedProperties, (editedProperties) =>
            {
                foreach (var collection in allProperties)
                {
                    foreach (var p in collection)
                    {
                        p.Owner = collection;
                    }
                }

                // A second project is built from the edited sets, and this one is what gets
                // installed, not the one created before the dialog.
                var project = new Project(projectProperties, controllerProperties, ethernetProperties, true, this.IsSC10 ? 4 : 2);
                if (!IsSC10 && _settingsProvider.HasEthernet && _settingsProvider.IsExpandable && projectProperties.EthercatEnabled != null && projectProperties.EthercatEnabled.Value)
                {
                    // The EtherCAT module is added only when the edited EthercatEnabled value is
                    // true and the hardware settings allow it.
                    project.AddNewEquipmentModule(ModuleEthercat.FamilyDescriptor, ModuleEthercat.FamilyDescriptor.CreateDefaultProperties());
                }


                // The icon style is brought in line with the stored preference through the icon
                // commands, which also rebuild the page view-models.
                if (_iconEuro != _settingsProvider.EuroIcons)
                {
                    if (_settingsProvider.EuroIcons)
                        IconEuroCommand.Execute(null);
                    else
                        IconUSCommand.Execute(null);
                }

                // The sample path is cleared so the title drops it; ModelFile is cleared so the
                // first Save asks for a path.
                SampleProjectPath = "";
                Model = project;
                IsSC10 = (Model.MasterId == 4) ? true : false;
                ModelFile = null;
                UpdateToolBarDisplay();
            } , ElementType.None); //Pass in None as we are not specific to one module type

            vm.Header = IsSC10 ? new KeyTextVM(TextKey.DIALOG_SC10_SETTINGS) : new KeyTextVM(TextKey.DIALOG_CALVAVO_SETTINGS);
            // With the dialog skipped, its save command runs at once, so the project is created
            // from the unedited defaults.
            if (showDialog)
            {
                DialogStack.Add(vm);
            }
            else
            {
                vm.SaveCommand.Execute(null);
            }

            // Runs straight after the dialog is shown or saved, so when the dialog is shown this
            // happens before the user confirms it.
            DeviceVM.RefreshAllowFactoryDefaultTransfer();
        }

        /// <summary>
        /// Handler providing request from GUI to open MODEL file (Prompts for Save Current Project first)
        /// </summary>
        public void OnOpenFile()
        {
            // Only unsaved changes trigger the prompt; Cancel stops, and Save continues only if
            // the save really happened.
            if (!ModelIsSaved)
            {
                var prompt = DialogProvider.AskSaveDontCancel();
                if (prompt == SaveCancelResult.CANCEL)
                    return;
                else if (prompt == SaveCancelResult.SAVE)
                {
                    OnSave();
                    // A cancelled or failed save keeps the unsaved project open.
                    if (!ModelIsSaved)
                        return;
                }
            }
            // A cancelled file dialog returns null and nothing is opened. The async overload is
            // called without await and shows its own errors through its catch blocks.
            FileInfo fileInfo = DialogProvider.GetOpenFile(RecentFileProvider.LastDirectory);
            if (fileInfo != null)
            {
                OnOpenFile(fileInfo);
            }
        }

        /// <summary>
        /// Handler providing request from GUI to open MODEL file from Recent Files Submenu (Prompts for Save Current Project first)
        /// </summary>
        /// <param name="fileInfo"></param>
        public void OnOpenRecentFile(FileInfo fileInfo)
        {
            // Same prompt rules as OnOpenFile, but the file comes from the recent-files menu
            // instead of a dialog.
            if (!ModelIsSaved)
            {
                var prompt = DialogProvider.AskSaveDontCancel();
                if (prompt == SaveCancelResult.CANCEL)
                    return;
                else if (prompt == SaveCancelResult.SAVE)
                {
                    OnSave();
                    // A cancelled or failed save keeps the unsaved project open.
                    if (!ModelIsSaved)
                        return;
                }
            }
            OnOpenFile(fileInfo);
        }

        /// <summary>
        /// Handler for File->Open (toolbar menu item) loading model from path, prompts for save if needed. Loads the provided configuration file from disk. Displays an error pop-up dialog on failure.
        /// </summary>
        /// <param name="fileInfo">The file to open</param>
        public async Task OnOpenFile(FileInfo fileInfo, bool promptForSaveExisting = false)
        {
            // Callers that already asked about saving pass false, the default, and skip this
            // prompt.
            if (promptForSaveExisting && !ModelIsSaved)
            {
                var prompt = DialogProvider.AskSaveDontCancel();
                if (prompt == SaveCancelResult.CANCEL)
                {
                    return;
                }
                else if (prompt == SaveCancelResult.SAVE)
                {
                    OnSave();
                    if (!ModelIsSaved)
                        return;
                }
            }

            LoadingProjectVM loadingDialog = null;
            try
            {
                // Refresh updates the cached FileInfo, so Exists reflects the disk now, for
                // example for a recent-file entry deleted since it was recorded.
                fileInfo.Refresh(); // to get correct size in case of a file deletion

                if (!fileInfo.Exists)
                {
                    var dlg = new AlertVM(new KeyTextVM(TextKey.FILE_NOT_FOUND));
                    DialogStack.Add(dlg);
                    return;
                }

                loadingDialog = new LoadingProjectVM();
                ShowDialog(loadingDialog);
                // The file is read on a thread-pool thread while the loading dialog is shown;
                // awaiting brings any exception thrown there back to the catch blocks below.
                await Task.Run(() => 
                {
                    ReadConfigFile(fileInfo);
                });
            }
            catch (XmlProject.UnsupportedFeatureException)
            {
                var dlg = new AlertVM(new KeyTextVM(TextKey.ERR_FEATURE_VERSION));
                DialogStack.Add(dlg);
            }
            catch (XmlProject.XmlProjectDocumentVersionOutOfRangeException)
            {
                var dlg = new AlertVM(new KeyTextVM(TextKey.FILE_INVALID));
                DialogStack.Add(dlg);
            }
            catch (XmlProject.XmlProjectParsingException pex)
            {
                // Parser failures whose inner message contains one of three fixed text fragments
                // get a dedicated warning; any other parser failure gets the generic exception
                // dialog. The match is on the message text only.
                if (pex.InnerException.Message.Contains("Data at the root level is invalid. Line 1, position 1")
                    || pex.InnerException.Message.Contains("Line 1, position 1")
                    || pex.InnerException.Message.Contains("Location=/BSCX, ErrorCode"))
                {
                    new AlertVM(new KeyTextVM(TextKey.MSG_INVALID_SCEXPLORER)) 
                    { 
                        HeaderText = new KeyTextVM(TextKey.MSG_INVALID_SCEXPLORER), 
                        ShowWarningIcon = true }.Show();
                }
                else
                {

                    var errDlg = new ExceptionDialogVM(pex, new KeyTextVM(TextKey.PROJECT_LOAD_FAILED_UNKNOWN), true, false, true);
                    DialogStack.Add(errDlg);
                }
            }
            catch (Exception ex)
            {
                // Any other failure, including a CRC mismatch path that throws, ends in the
                // generic load-failed dialog with the exception attached.
                var errDlg = new ExceptionDialogVM(ex, new KeyTextVM(TextKey.PROJECT_LOAD_FAILED_UNKNOWN), true, false, true);
                DialogStack.Add(errDlg);
            }
            finally
            {
                // Closed whether the file was read or not, so no failure leaves it under the alert.
                loadingDialog?.Close();
            }
        }

        /// <summary>
        /// This runs on a worker thread from OnOpenFile. Every change to the model, ModelFile or
        /// the recent-files collection is passed to the UI thread instead of being done here.
        /// </summary>
        private void ReadConfigFile(FileInfo fileInfo)
        {
            // BinaryProject.TryReadFromFile decides the file type: a readable binary takes the
            // first branch, and anything else is parsed as XML.
            BinaryProject binProj = null;

            //
            // Figure out file type and read in appropriately
            //
            if(BinaryProject.TryReadFromFile(fileInfo, out binProj))
            {
                // Waited for, so a feature mismatch it throws comes back through the await into
                // OnOpenFile's catch, and nothing below is queued.
                Invoke(() => ModelSetFromBinary(binProj, binProj.EthernetProperties, true));
            }
            else
            {
                // XML is parsed on the worker thread; here only the case of a MasterId 3 project
                // without the analog input feature is rejected, while the binary path checks both
                // directions in ModelSetFromBinary.
                var xmlVersion = new XmlProject(fileInfo);
                var newProject = xmlVersion.ToProject(new XMLConfigurationReader());

                if (newProject.MasterId == 3 && this.AnalogInputFeature == false)
                {
                    throw new XmlProject.UnsupportedFeatureException();
                }

                // The model swap, the IsSC10 update and the toolbar refresh are queued as one
                // step.
                BeginInvoke(() =>
                {
                    this.Model = newProject;
                    this.IsSC10 = (this.Model.MasterId == 4) ? true : false;
                    UpdateToolBarDisplay();
                });
            }

            // Queued after the model steps, so ModelFile is set to the opened file after
            // ModelSetFromBinary or the Model setter has cleared it; the recent-file list is
            // updated in the same step.
            BeginInvoke(() =>
            {
                ModelFile = fileInfo;

                RecentFileProvider.LastDirectory = fileInfo.Directory;
                RecentFileProvider.RecordFile(fileInfo);
                this._recentFiles.Clear();
                this._recentFiles.AddRange(RecentFileProvider.RecentFiles());
            });
        }

        /// <summary>
        /// Both names return the same settings provider object.
        /// </summary>
        public ISettingsProvider RecentFileProvider { get { return _settingsProvider; } }
        public BulkObservableCollection<FileInfo> RecentFiles { get { return _recentFiles; } }

        public IDialogProvider DialogProvider { get { return _dialogProvider; } }

        /// <summary>
        /// This is a reference to the TabItem that represents the current tab that was selected.
        /// The property is set by the ValueChanged events attached to the TabItem glaphicbutton controls
        /// </summary>
        private TabItem _currentTabSelection;
        /// <summary>
        /// Every set raises both tab tests, even when the same tab is set again.
        /// </summary>
        public TabItem CurrentTabSelection
        {
            get { return _currentTabSelection; }
            set
            {
                _currentTabSelection = value;
                RaisePropertyChanged(() => FunctionalViewActive);
                // When the wiring diagram tab becomes active with a current page but no selected
                // index (-1), the index is set to 0.
                if (WiringDiagramViewActive)
                {
                    if (null!= WiringDiagram.CurrentPage)
                    {
                        if (WiringDiagram.CurrentIndex == -1)
                        {
                            WiringDiagram.CurrentIndex = 0;
                        }
                    }
                }
                RaisePropertyChanged(() => WiringDiagramViewActive);
            }
        }

        public void CurrentTabSetToLive()
        {
            // Leaves the tab alone when its index is 0, 1, 2, 6 or 7; any other index, for example
            // 4, is changed to 6.
            if(CurrentTabIndex != 0 && CurrentTabIndex != 1 && CurrentTabIndex != 2 
                && CurrentTabIndex != 6 && CurrentTabIndex != 7)
            {
                CurrentTabIndex = 6;
            }
        }

        private int _currentTabIndex = -1;
        public int CurrentTabIndex
        {
            get { return _currentTabIndex; }
            set
            {
                // Switching to tab 7 outside live mode refreshes both ISD views, but only while
                // auto configuration is off; the refresh runs before the index changes.
                if (value == 7 && _isdSummary != null && DeviceVM.IsLiveMode == false)
                {
                    if (!Model.AutoConfig)
                    {
                        _isdSummary.RefreshEntries();
                        _isdVm.RefreshEntries();
                    }
                }

                Set(() => CurrentTabIndex, ref _currentTabIndex, value);
            }
        }


        /// <summary>
        /// Tells us if current view is FunctionalView or not. Settable to true in order to set view to FunctionalView
        /// </summary>
        public bool FunctionalViewActive
        {
            get
            {
                // The selected tab's DataContext is compared with the current Functional instance
                // by reference; setting true selects tab 1, and setting false does nothing.
                if (_currentTabSelection == null)
                    return false;
                else if (_currentTabSelection.DataContext == this.Functional)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value)
                    CurrentTabIndex = 1;
            }
        }

        /// <summary>
        /// Tells us if current view is Wiring Diagram View or not. Settable to true in order to set view to WiringDiagramView
        /// </summary>
        public bool WiringDiagramViewActive
        {
            get
            {
                // Same reference test against WiringDiagram; setting true selects tab 2, and
                // setting false does nothing.
                if (_currentTabSelection == null)
                    return false;
                else if (_currentTabSelection.DataContext == this.WiringDiagram)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value)
                    CurrentTabIndex = 2;
            }
        }

        /// <summary>
        /// Languages that are supported. Gets them from Translations class.
        /// </summary>
        public IEnumerable<CultureInfo> Languages
        {
            get
            {
                // The list comes from Translations; CurrentLanguage picks from it.
                return Translations.SupportedLanuages;
            }
        }

        private CultureInfo _currentLanguage = null;
        /// <summary>
        /// Current display language for program. If none is set, the stored setting or else the first supported language is used.
        /// </summary>
        public CultureInfo CurrentLanguage
        {
            get
            {
                // Resolved once: the language whose IETF tag matches the stored setting, or else
                // the first supported language.
                if (_currentLanguage == null)
                {
                    if (_settingsProvider != null)
                        _currentLanguage = Languages.FirstOrDefault(l => l.IetfLanguageTag == _settingsProvider.Language);

                    if (_currentLanguage == null)
                        _currentLanguage = Languages.First();
                }
                return _currentLanguage;
            }
            set
            {
                // The chosen language's tag is stored in settings; setting null stores nothing,
                // and the next read resolves the language from settings again.
                Set(() => CurrentLanguage, ref _currentLanguage, value);
                if (value != null)
                {
                    _settingsProvider.Language = value.IetfLanguageTag;
                }
            }
        }

        /// <summary>
        /// Hold the state from the latest Ctrl and Shift key events; WindowActivatedCommand resets
        /// only the Ctrl state.
        /// </summary>
        private bool CtrlKeyDown { get; set; }
        private bool ShiftKeyDown { get; set; }

        /// <summary>
        /// Returns whether or not the Ctrl key was pressed recently.
        /// </summary>
        /// <returns></returns>
        public bool CtrlKeyIsDown()
        {
            return CtrlKeyDown;
        }

        private Window GetWindow()
        {
            // Returns the application window whose DataContext is this instance, or null when none
            // is found.
            foreach (Window window in Application.Current.Windows)
            {
                if (window.DataContext == this)
                    return window;
            }
            return null;
        }

        private bool _modelIsSaved = false;
        public bool ModelIsSaved { get { return _modelIsSaved; } set { Set(() => ModelIsSaved, ref _modelIsSaved, value); } }

        /// <summary>
        /// Full screen is defined as a borderless window: WindowStyle None means full screen.
        /// </summary>
        protected bool IsFullScreen
        {
            get
            {
                var window = GetWindow();
                return (window != null && window.WindowStyle == WindowStyle.None);
            }
            set
            {
                var window = GetWindow();
                if (window == null)
                    return;

                _log.InfoFormat("IsFullScreen={0}", value);
                // Entering full screen restores the window to Normal before removing the border
                // and maximizing again, so the maximized state is applied with the new borderless
                // style. Leaving restores the border and resizing but keeps the window state.
                if (value)
                {
                    window.ResizeMode = ResizeMode.NoResize;
                    window.WindowState = System.Windows.WindowState.Normal;
                    window.WindowStyle = WindowStyle.None;
                    window.WindowState = System.Windows.WindowState.Maximized;

                }
                else
                {
                    window.WindowStyle = WindowStyle.SingleBorderWindow;
                    window.ResizeMode = ResizeMode.CanResize;

                }
            }
        }

        /// <summary>
        /// Receives both key-down and key-up events from KeyEventCommand. The modifier states are
        /// tracked on every event; paging keys act on release, while Escape, F11 and the Ctrl
        /// shortcuts act on press.
        /// </summary>
        public void KeyEvent(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    CtrlKeyDown = e.IsDown;
                    break;
                case Key.LeftShift:
                case Key.RightShift:
                    ShiftKeyDown = e.IsDown;
                    break;
                case Key.Delete:
                    //Delete equipment module if dialogstack is empty, and we aren't deleting anything in the GUI
                    if (DialogStack.Count == 0 && !CtrlKeyIsDown())
                    {
                        // Delete acts only when no dialog is open and Ctrl is not held; the
                        // selected item's delete command runs only if it can execute.
                        IInfoView selectedItemView = SelectedItems.InfoView;
                        if (selectedItemView != null)
                        {
                            if (selectedItemView.DeleteCommand.CanExecute(null))
                            {
                                selectedItemView.DeleteCommand.Execute(null);
                            }
                        }

                    }
                    break;
                case Key.PageDown:
                    // Paging goes to whichever view is active, Functional or WiringDiagram; both
                    // checks run in turn.
                    if (FunctionalViewActive && e.IsUp)
                    {
                        Functional.PageForwardCommand.Execute(null);
                    }
                    if (WiringDiagramViewActive && e.IsUp)
                    {
                        WiringDiagram.PageForwardCommand.Execute(null);
                    }
                    break;
                case Key.PageUp:
                    if (FunctionalViewActive && e.IsUp)
                    {
                        Functional.PageBackCommand.Execute(null);
                    }
                    if (WiringDiagramViewActive && e.IsUp)
                    {
                        WiringDiagram.PageBackCommand.Execute(null);
                    }
                    break;
                case Key.Home:
                    if (FunctionalViewActive && e.IsUp)
                    {
                        Functional.PageFirstCommand.Execute(null);
                    }
                    if (WiringDiagramViewActive && e.IsUp)
                    {
                        WiringDiagram.PageFirstCommand.Execute(null);
                    }
                    break;
                case Key.End:
                    if (FunctionalViewActive && e.IsUp)
                    {
                        Functional.PageLastCommand.Execute(null);
                    }
                    if (WiringDiagramViewActive && e.IsUp)
                    {
                        WiringDiagram.PageLastCommand.Execute(null);
                    }
                    break;
                case Key.Escape:
                    if (e.IsDown)
                    {
                        // Escape cancels the topmost dialog, the last one in DialogStack; with no
                        // dialog open, it leaves full screen.
                        if (DialogStack.Count > 0)
                            DialogStack.Last().CancelCloseCommand.Execute(null);
                        else if (IsFullScreen)
                            IsFullScreen = false;
                    }
                    break;
                case Key.F11:
                    // F11 toggles full screen on each press.
                    if (e.IsDown)
                        IsFullScreen = !IsFullScreen;
                    break;
            }

            // The Ctrl state comes from earlier key events, so this block sees Ctrl as held for
            // any key pressed while it is down; the key's release does not run it again.
            if (CtrlKeyDown && e.IsDown)
            {
                // Ctrl+S saves, Ctrl+Shift+S saves under a new name, Ctrl+O opens, Ctrl+Z undoes
                // and Ctrl+Y redoes.
                switch (e.Key)
                {
                    case Key.S: // SAVE
                        if (ShiftKeyDown)
                        {
                            SaveFileAsCommand.Execute(null);
                        }
                        else
                        {
                            SaveFileCommand.Execute(null);
                        }
                        break;
                    case Key.O: // OPEN
                        OpenFileCommand.Execute(null);
                        break;
                    case Key.Z: // UNDO
                        this.UndoRedo.UndoCommand.Execute(null);
                        break;
                    case Key.Y: // REDO
                        this.UndoRedo.RedoCommand.Execute(null);
                        break;
                }
            }
        }

        public NetworkSettingsVM networkVM;
        public void OnNetwork()
        {
            // The dialog view-model is kept in the public networkVM field as well as being shown.
            networkVM = new NetworkSettingsVM(this.Model);
            ShowDialog(networkVM);
        }
        public bool CanNetwork()
        {
            // Needs a project that is not a wiring diagram and whose first module, the controller,
            // has Ethernet.
            return Model != null 
                && !(Model is WiringDiagramProject) 
                && Model.Modules[0].Properties.HasEthernet.Value;
        }

        #region Commands

        private StandardCommand _iconEuroCommand;
        public StandardCommand IconEuroCommand
        {
            get
            {
                if (_iconEuroCommand == null)
                {
                    // Sets the shared static flag and the stored setting, raises both icon
                    // properties, and rebuilds all page view-models so they pick up the new icon
                    // style.
                    _iconEuroCommand = new StandardCommand(() => 
                    {
                        _iconEuro = true;
                        _settingsProvider.EuroIcons = true;
                        RaisePropertyChanged(() => this.IconIsUS);
                        RaisePropertyChanged(() => this.IconIsEuro);
                        ReInitChildViewModels();
                    });
                }
                return _iconEuroCommand;
            }
        }

        private StandardCommand _iconUSCommand;
        public StandardCommand IconUSCommand
        {
            get
            {
                if (_iconUSCommand == null)
                {
                    // Mirror of IconEuroCommand for the US icon style.
                    _iconUSCommand = new StandardCommand(() => 
                    {
                        _iconEuro = false;
                        _settingsProvider.EuroIcons = false;
                        RaisePropertyChanged(() => this.IconIsUS);
                        RaisePropertyChanged(() => this.IconIsEuro);
                        ReInitChildViewModels();

                    });
                }
                return _iconUSCommand;
            }
        }

        private StandardCommand _windowCloseFailCommand;
        public StandardCommand WindowCloseFailCommand
        {
            get
            {
                if (_windowCloseFailCommand == null)
                {
                    // Runs when closing was refused because of unsaved changes. Cancel keeps the
                    // program open, and so does a save that did not succeed. Otherwise the
                    // approval flag lets WindowCloseCommand execute, and ShutDownApplication is
                    // raised through Invoke.
                    _windowCloseFailCommand = new StandardCommand(() => 
                    {
                        SaveCancelResult result = DialogProvider.AskSaveDontCancel();
                        if (result == SaveCancelResult.CANCEL)
                        {
                            return;
                        }
                        else 
                        {
                            if (result == SaveCancelResult.SAVE)
                            {
                                OnSave();
                                // A cancelled or failed save keeps the program open.
                                if (!ModelIsSaved)
                                    return;
                            }
                            _windowCloseFailCommand_UserApproved = true;
                            Invoke(() =>
                            {
                                var eventHandler = ShutDownApplication;
                                if (eventHandler != null)
                                    eventHandler(this, new EventArgs());
                            });
                        }
                    });
                }
                return _windowCloseFailCommand;
            }
        }

        public StandardCommand SupportCommand
        {
            // A new command is created on every get.
            get { return new StandardCommand(() => ShowDialog(new SupportDialogVM())); }
        }

        public StandardCommand ReleaseNotesCommand
        {
            get
            {
                // A new command is created on every get; each run opens a fresh release notes
                // dialog.
                return new StandardCommand(() => 
                    {
                        ReleaseNotesVM vm = new ReleaseNotesVM();
                        ShowDialog(vm);
                    }
                );
            }
        }

        /// <summary>
        /// Set only by WindowCloseFailCommand after the user agrees; once set, WindowCloseCommand
        /// stays executable even with unsaved changes.
        /// </summary>
        private bool _windowCloseFailCommand_UserApproved = false;
        private StandardCommand _windowCloseCommand;
        public StandardCommand WindowCloseCommand
        {
            get
            {
                if (_windowCloseCommand == null)
                {
                    // Executable when the project is saved or the user has agreed to close; its
                    // action only closes the device connection.
                    _windowCloseCommand = new StandardCommand(() => OnClose(),
                        () => _windowCloseFailCommand_UserApproved || ModelIsSaved);
                }

                return _windowCloseCommand;
            }
        }
		public void OnClose()
        {
            // The device connection is closed only if one exists.
            if (this.DeviceVM.Device != null)
            {
                DeviceVM.Device.Close();
            }
        }

        public StandardCommand<object> _windowActivatedCommand;
        public StandardCommand<object> WindowActivatedCommand
        {
            get
            {
                if (_windowActivatedCommand == null)
                {
                    // Resets the Ctrl state whenever the window is activated, so a Ctrl release
                    // seen by another window does not leave it set.
                    _windowActivatedCommand = new StandardCommand<object>((e) => 
                    {
                        //Reset key press status, in case another window has swallowed a key up type (two consequtive presses uses old CTRL status)
                        CtrlKeyDown = false;
                    });
                }
                return _windowActivatedCommand;
            }
        }

        private EditModeCommand _projectSettingsCommand;
        public EditModeCommand ProjectSettingsCommand
        {
            get
            {
                // Sends EditObjectMessage with the current Model; this instance's own handler
                // passes it to OnEditObject. Disabled for wiring diagram projects.
                if (_projectSettingsCommand == null)
                    _projectSettingsCommand = new EditModeCommand(this.MessengerInstance, () =>
                    {
                        MessengerInstance.Send(new EditObjectMessage(Model));
                    },
                    () => !(Model is WiringDiagramProject)
                    );
                return _projectSettingsCommand;
            }
        }

        private EditModeCommand _networkCommand;
        public EditModeCommand NetworkCommand
        {
            get
            {
                if (_networkCommand == null)
                    _networkCommand = new EditModeCommand(this.MessengerInstance, OnNetwork, CanNetwork);
                return _networkCommand;
            }
        }

        /// <summary>
        /// Command tied to the KeyDown and KeyUp events on the main view. Passes up KeyEvents. Used for ctrl keypress, etc
        /// </summary>
        private StandardCommand<KeyEventArgs> _keyEventCommand;
        public ICommand KeyEventCommand
        {
            get
            {
                if (_keyEventCommand == null)
                {
                    // Every key event from the view goes through KeyEvent.
                    _keyEventCommand = new StandardCommand<KeyEventArgs>((e) => KeyEvent(e));
                }
                return _keyEventCommand;
            }
        }

        /// <summary>
        /// Command tied to change Language buttons
        /// </summary>
        private StandardCommand<CultureInfo> _languageSelectionCommand;
        public StandardCommand<CultureInfo> LanguageSelectionCommand
        {
            get
            {
                if (_languageSelectionCommand == null)
                {
                    // Selecting a language goes through the CurrentLanguage setter, which also
                    // stores it in settings.
                    _languageSelectionCommand = new StandardCommand<CultureInfo>((c) => CurrentLanguage = c);
                }
                return _languageSelectionCommand;
            }
        }

        public StandardCommand LanguageEditorCommand
        {
            get
            {
                // A new command is created on every get; it is enabled only while session text
                // editing is on and the current language tag is not "en".
                return new StandardCommand(() => 
                {
                    LanguageEditorVM vm = new LanguageEditorVM(this, this.CurrentLanguage);
                    _dialogProvider.ShowLanguageEditor(vm);
                }, ()=> { return SessionSettings.EnableTextEditing && this.CurrentLanguage.IetfLanguageTag != "en"; } 
                );
            }
        }

        public bool LiveModeExtrasEnabled { get { return CALVAVO.Common.SessionSettings.LiveModeExtrasEnabled; } }

        public bool LanguageEditorEnabled { get { return CALVAVO.Common.SessionSettings.EnableTextEditing; } }

        private ICommand _openFileCommand;
        public ICommand OpenFileCommand
        {
            get
            {
                if (_openFileCommand == null)
                {
                    // Opening a file is disabled in simulation mode.
                    _openFileCommand = new StandardCommand(() => OnOpenFile(), () => !IsSimulationMode);
                }
                return _openFileCommand;
            }
        }

        private StandardCommand _newProjectCommand;
        public StandardCommand NewProjectCommand
        {
            get
            {
                if (_newProjectCommand == null)
                {
                    // A new project cannot be started in simulation mode.
                    _newProjectCommand = new StandardCommand(() => OnNewProject(), () => !IsSimulationMode);
                }
                return _newProjectCommand;
            }
        }

        private ICommand _saveFileCommand;
        public ICommand SaveFileCommand
        {
            get
            {
                // Saving is disabled for wiring diagram projects; EditModeCommand also receives
                // the messenger.
                if (_saveFileCommand == null)
                    _saveFileCommand = new EditModeCommand(MessengerInstance, OnSave, () => !(Model is WiringDiagramProject));

                return _saveFileCommand;
            }
        }

        private ICommand _saveFileAsCommand;
        public ICommand SaveFileAsCommand
        {
            get
            {
                if (_saveFileAsCommand == null)
                    _saveFileAsCommand = new EditModeCommand(MessengerInstance, OnSaveAs, () => !(Model is WiringDiagramProject));

                return _saveFileAsCommand;
            }
        }

        private EditModeCommand<FileInfo> _recentFileCommand;
        public ICommand RecentFileCommand
        {
            get
            {
                if (_recentFileCommand == null)
                {
                    // Opening a recent file is disabled in simulation mode, whatever file is
                    // passed.
                    _recentFileCommand = new EditModeCommand<FileInfo>(MessengerInstance, OnOpenRecentFile, (f) => !IsSimulationMode);
                }
                return _recentFileCommand;
            }
        }

        private StandardCommand _aboutCommand;
        public StandardCommand AboutCommand
        {
            get
            {
                if (_aboutCommand == null)
                {
                    _aboutCommand = new StandardCommand(() =>
                    {
                        // The About dialog receives the settings provider.
                        AboutVM vm = new AboutVM(RecentFileProvider);
                        ShowDialog(vm);
                    }
                    );
                }
                return _aboutCommand;
            }
        }

        private StandardCommand _PreferenceCommand;
        public StandardCommand PreferenceCommand
        {
            get
            {
                if (_PreferenceCommand != null)
                {
                    return _PreferenceCommand;
                }
                // Each run opens a new preferences dialog and hooks PrefVm_RequestClose, which
                // applies the stored preferences to the model and then unhooks itself.
                return new StandardCommand(() =>
                {
                    PreferenceVM vm = new PreferenceVM(RecentFileProvider, this.Model);
                    vm.RequestClose += PrefVm_RequestClose;
                    ShowDialog(vm);
                }
                );
            }
        }

        public StandardCommand PrintCommand
        {
            get
            {
                // A new command on every get; the print selection dialog is sent through
                // ShowDialogMessage, and printing is disabled in live mode.
                return new StandardCommand(() =>
                {
                    PrintSelection2VM vm = new PrintSelection2VM(this.Model);
                    MessengerInstance.Send(new ShowDialogMessage(vm));
                },
                () => !DeviceVM.IsLiveMode
                );

            }
        }

        public StandardCommand Print2Command
        {
            get
            {
                // Same action and condition as PrintCommand.
                return new StandardCommand(() =>
                {
                    PrintSelection2VM vm = new PrintSelection2VM(this.Model);
                    MessengerInstance.Send(new ShowDialogMessage(vm));
                },
                () => !DeviceVM.IsLiveMode
                );
            }
        }

        private bool _infoAreaHandlersInitialized;
        public ViewModelBase InfoArea
        {
            get
            {
                // The first read subscribes to this instance's PropertyChanged, so changes of
                // BuildIssues or Simulator raise InfoArea again.
                if (!_infoAreaHandlersInitialized)
                {
                    _infoAreaHandlersInitialized = true;

                    PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == "BuildIssues" ||
                            e.PropertyName == "Simulator")
                        {
                            RaisePropertyChanged(() => InfoArea);
                        }
                    };
                }

                // The simulator takes the area while it runs; otherwise the build issues page,
                // which may be null.
                if (Simulator != null)
                    return Simulator;

                return BuildIssues;
            }
        }


        private StandardCommand _toggleSimulationModeCommand;
        public StandardCommand ToggleSimulationModeCommand
        {
            get
            {
                if (_toggleSimulationModeCommand == null)
                {
                    // Toggles simulation mode. Starting it creates a SimulatorVM for the current
                    // project; stopping it cleans up the simulator and clears it. Stopping is
                    // always allowed, while starting needs no build issues, or no build issues
                    // page, and no live mode.
                    _toggleSimulationModeCommand = new StandardCommand(
                        () =>
                        {
                            if (Simulator == null)
                            {
                                //
                                // Capture the current configuration state
                                //
                                BinaryProject.CreateFromProject(this.Model);

                                // ModelIsSaved is reassigned to its own value while
                                // UndoRedoInProgress is true, so the saved state is the same after
                                // the simulation starts.
                                UndoRedo.UndoRedoInProgress = true;
                                //
                                // The model save state is unchanged
                                //
                                bool tmpState = _modelIsSaved;
                                ModelIsSaved = tmpState;

                                UndoRedo.UndoRedoInProgress = false;



                                //
                                // Switch to play mode
                                //
                                Simulator = new SimulatorVM(_project);
                            }
                            else
                            {
                                Simulator.Cleanup();
                                Simulator = null;
                            }

                            // Both properties depend on simulation mode, so they are raised after
                            // every toggle.
                            RaisePropertyChanged(() => IsSimulationMode);
                            RaisePropertyChanged(() => CanOpenConfigurationFile);
                        },
                        () => Simulator != null || ((BuildIssues == null || BuildIssues.Issues.Count == 0) && !DeviceVM.IsLiveMode));

                    // Every property change of this instance re-evaluates whether the toggle can
                    // execute.
                    PropertyChanged += (s, e) => _toggleSimulationModeCommand.RaiseCanExecuteChanged();
                }

                return _toggleSimulationModeCommand;
            }
        }

        private SimulatorVM _simulator;
        public SimulatorVM Simulator
        {
            get { return _simulator; }
            set { Set(() => Simulator, ref _simulator, value); }
        }

        public bool IsSimulationMode
        { 
            get 
            {
                // Simulation state is read from the device manager, not from Simulator.
                return DeviceVM.IsSimulationMode;
            }
            set
            {
                DeviceVM.IsSimulationMode = false;
                Simulator = null;
                RaisePropertyChanged(() => IsSimulationMode);
            }
        }

        public bool CanOpenConfigurationFile
        {
            get { return !IsSimulationMode; }
        }

        private int _buildIssueViewRowSpan;
        public int BuildIssueViewRowSpan
        {
            get { return _buildIssueViewRowSpan; }
            set { Set(() => BuildIssueViewRowSpan, ref _buildIssueViewRowSpan, value); }
        }


        private bool _isFaultLogsVisible = false;
        public bool IsFaultLogsVisible
        {
            get { return _isFaultLogsVisible; }
            set 
            {
                Set(() => IsFaultLogsVisible, ref _isFaultLogsVisible, value);
                // The build issue area spans 1 row while fault logs are shown and 3 rows
                // otherwise.
                this.BuildIssueViewRowSpan = _isFaultLogsVisible ? 1 : 3;
            }
        }

        private FaultLogsVM _faultLogs = new FaultLogsVM();
        private void LockoutLogChanged(StateChangedLockoutLogRecordsEventArgs args)
        {
            // Fault logs are shown only in live mode and only when there are logs; ToggleLiveMode
            // applies the same rule.
            IsFaultLogsVisible = (DeviceVM.IsLiveMode && _faultLogs.HasLogs);
        }

        public void ToggleLiveMode()
        {
            IsFaultLogsVisible = (DeviceVM.IsLiveMode && _faultLogs.HasLogs);
        }

        public FaultLogsVM FaultLogs
        {
            get { return _faultLogs; }
        }


        public bool IsDiagnosticsModeOn
        {
            // Reads and writes the session-wide setting that LiveModeExtrasEnabled also reads.
            get { return CALVAVO.Common.SessionSettings.LiveModeExtrasEnabled; }
            set 
            {
                CALVAVO.Common.SessionSettings.LiveModeExtrasEnabled = value;
                RaisePropertyChanged(() => IsDiagnosticsModeOn);
            }
        }

        public Color ToolbarBackgroundColor
        {
            get 
            {
                // The toolbar turns orange (255, 153, 102) while the analog input feature is on
                // and light gray (211, 211, 211) otherwise.
                if (this.RootVM.AnalogInputFeature)
                {
                    return Color.FromRgb(255, 153, 102); //Orangish
                }

                return Color.FromRgb(211, 211, 211); //Gray
            }
        }

        public bool AnalogInputFeature
        { 
            get
            {
                return CALVAVO.Common.ApplicationSettings.Instance.AnalogInputFeature;
            }
            set
            {
                // Writes the application-wide setting and raises the toolbar color along with the
                // feature itself.
                CALVAVO.Common.ApplicationSettings.Instance.AnalogInputFeature = value;
                RaisePropertyChanged(() => AnalogInputFeature);
                RaisePropertyChanged(() => ToolbarBackgroundColor);
            }
        
        }

        private bool _isSC10 = false;

        public bool IsSC10
        {
            get { return _isSC10; }
            set 
            {
                // Raises a change only when the value differs; the value is set from master id 4
                // wherever a project is installed.
                if (_isSC10 != value)
                {
                    _isSC10 = value;
                    RaisePropertyChanged(() => IsSC10);
                }
            }
        }

        public void UpdateToolBarDisplay()
        {
            // Called after a project is installed so the toolbar color is read again.
            RaisePropertyChanged(() => ToolbarBackgroundColor);
        }

        /// <summary>
        /// Returns all the loadable local sample project directories as view models. 
        /// </summary>
        public IEnumerable<ViewModelBase> SampleProjects
        {
            get
            {
                // Both sample lists come from the same root folder; this one and the SC10 variant
                // below expose different child lists.
                return SampleProject.RootFolder.Children;
            }
        }

        public IEnumerable<ViewModelBase> SampleProjectsSc10
        {
            get
            {
                return SampleProject.RootFolder.ChildrenSc10;
            }
        }

        /// <summary>
        /// Sets the Sample Project path. This can be null or empty.
        /// </summary>
        public string SampleProjectPath
        {
            // Set to empty by the constructor and by OnNewProject; WindowTitleSet shows it only
            // when no file is loaded.
            get;
            set;
        }

        private StandardCommand _showDiscoveryCommand;
        public StandardCommand ShowDiscoveryCommand
        {
            get
            {
                if (_showDiscoveryCommand == null)
                    _showDiscoveryCommand = new StandardCommand(() => 
                    {
                        InvokeAvailableControllersView();
                    });
                return _showDiscoveryCommand;
            }
        }

        public void InvokeAvailableControllersView()
        {
            // The first call creates the discovery view-model and starts discovery with true;
            // later calls close the existing one, start it again with false and show it again. The
            // same instance is kept, so WindowTitleSet can read the connected controller from it.
            bool shouldStartDiscovery = false;
            if (_availableControllersVM == null)
            {
                _availableControllersVM = new AvailableControllersVM();
                shouldStartDiscovery = true;
            }
            else
            {
                _availableControllersVM.Close();
            }

            _availableControllersVM.StartDiscovery(shouldStartDiscovery);
            ShowDialog(_availableControllersVM);
        }

        private bool _allowToolBarEthernetOnlyOptions = false;
        public bool AllowToolBarEthernetOnlyOptions
        {
            get { return _allowToolBarEthernetOnlyOptions; }
            set
            {
                Set(() => AllowToolBarEthernetOnlyOptions, ref _allowToolBarEthernetOnlyOptions, value);
            }
        }

        private StandardCommand _updateFirmwareCommand;
        public StandardCommand UpdateFirmwareCommand
        {
            get
            {
                if (_updateFirmwareCommand == null)
                    _updateFirmwareCommand = new StandardCommand(() =>
                    {
                        if (DeviceVM.Device != null)
                        {
                            // The firmware dialog is created only when a device is connected,
                            // using that device's model info; otherwise a not-connected message
                            // box is shown.
                            _firmwareUpdateVM = new FirmwareUpdateVM(_device, DeviceVM.Device.ModelInfo);
                            ShowDialog(_firmwareUpdateVM);
                        }
                        else
                        {
                            string szMessage = GetTranslatedString(TextKey.MSG_UFW_NOT_CONNECTED, CurrentLanguage);
                            string caption = GetTranslatedString(TextKey.HEADER_NOT_CONNECTED, CurrentLanguage);
                            System.Windows.Forms.MessageBox.Show(szMessage, caption);
                        }

                    }
                );

                return _updateFirmwareCommand;
            }
        }

        private AvailableControllersVM _availableControllersVM;

        private FirmwareUpdateVM _firmwareUpdateVM;

        public void DisconnectCurrentEthernetConnection()
        {
            // Disconnects through the discovery view-model, the same one WindowTitleSet reads
            // controller info from.
            _availableControllersVM.DisconnectController();
        }

        public void OpenPasswordRecovery()
        {
            // Password recovery opens only when a device is connected through something other than
            // Ethernet; otherwise a disconnected message is shown.
            if (DeviceVM.Device != null && !DeviceVM.IsEthernetConnection())
            {
                PasswordRecoveryVM vm = new PasswordRecoveryVM();
                ShowDialog(vm);
            }
            else
            {
                string szMessage = GetTranslatedString(TextKey.MSG_DISCONNECTED, CurrentLanguage);
                string caption = GetTranslatedString(TextKey.DEVICE_DISCONNECTED, CurrentLanguage);
                System.Windows.Forms.MessageBox.Show(szMessage, caption);
            }
        }
        
        private bool _allowSystemReset = false;
        public bool AllowSystemReset
        {
            get { return _allowSystemReset; }
            set
            {
                Set(() => AllowSystemReset, ref _allowSystemReset, value);
            }
        }
		
        private StandardCommand _systemResetCommand;
        public StandardCommand SystemResetCommand
        {
            get
            {
                if (_systemResetCommand == null)
                    _systemResetCommand = new StandardCommand(() =>
                    {
                        // The reset dialog opens only when a device is connected; otherwise the
                        // command does nothing and shows no message.
                        if (_device.Device != null)
                        {
                            _SystemResetVM = new SystemResetVM(_device);
                            ShowDialog(_SystemResetVM);
                        }

                    }
                );

                return _systemResetCommand;
            }
        }

        private SystemResetVM _SystemResetVM;


        
        #endregion

        

    }

    /// <summary>
    /// An empty view-model; RootVM creates one instance at construction and exposes it as
    /// TestFlowDoc.
    /// </summary>
    public class TestFlowDocVM : ViewModelBase
    {
        public TestFlowDocVM() { }
    }
}
