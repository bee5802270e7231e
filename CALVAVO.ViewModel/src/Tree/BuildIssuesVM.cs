/*
 * Keeps the build-issues panel's two message lists in step with the project and any connected
 * controller. The constructor weakly subscribes to the project's build-error collection, to
 * project property changes and to the device view model. Every one of those handlers funnels into
 * infoMessages_Generate, which recomputes a set of flags and pairs each flag with a fixed TextVM
 * message through MakeContain. The error list itself is exposed straight from the project, and
 * IssueCommand takes a chosen error to its element and, where possible, to its page in the
 * functional view.
 */
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.CheckList;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Functional;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace CALVAVO.ViewModel.Tree
{
    public class BuildIssuesVM : ViewModelBase
    {
        private readonly Project _project;

        /// <summary>
        /// InfoMessages only ever receives the ready-to-compile message; all other notices go to
        /// BlueInfoMessages.
        /// </summary>
        private readonly IBulkObservableCollection<TextVM> _infoMessages = new BulkObservableCollection<TextVM>();
        private readonly IBulkObservableCollection<TextVM> _blueInfoMessages = new BulkObservableCollection<TextVM>();
        /// <summary>
        /// Each message is created once and reused, so every MakeContain call refers to the same
        /// instance for a given notice.
        /// </summary>
        private readonly TextVM _messageBuildIssuesReady = TextVM.FromTextKey(TextKey.TEXT_VIEW_BUILD_ISSUES_COMPILE_READY);
        private readonly TextVM _messageFeatureID7Needed = TextVM.FromTextKey(TextKey.TEXT_BUILD_ISSUES_FEATURE_ID7_NEEDED);
        private readonly TextVM _messageFeatureID6Needed = TextVM.FromTextKey(TextKey.TEXT_BUILD_ISSUES_FEATURE_ID6_NEEDED);
        private readonly TextVM _messageFeatureID5Needed = TextVM.FromTextKey(TextKey.TEXT_BUILD_ISSUES_FEATURE_ID5_NEEDED);
        private readonly TextVM _messageFeatureID2Needed = TextVM.FromTextKey(TextKey.TEXT_BUILD_ISSUES_FEATURE_ID2_NEEDED);
        private readonly TextVM _messageFeatureID4Needed = TextVM.FromTextKey(TextKey.TEXT_BUILD_ISSUES_FEATURE_ID4_NEEDED);
        private readonly TextVM _messageEthernetNeeded = TextVM.FromTextKey(TextKey.TEXT_BUILD_ISSUES_ETHERNET_NEEDED);
        private readonly TextVM _messageActuationRequired = TextVM.FromTextKey(TextKey.TEXT_VIEW_BUILD_ISSUES_ACTUATIONCODE_REQUIRED);
        private readonly TextVM _messageControllerActuationMissing = TextVM.FromTextKey(TextKey.TEXT_VIEW_BUILD_ISSUES_CONTROLLER_ACTUATIONCODE_MISSING);
        private readonly TextVM _messageControllerActuationMismatch = TextVM.FromTextKey(TextKey.TEXT_VIEW_BUILD_ISSUES_CONTROLLER_ACTUATIONCODE_MISMATCH);
        private readonly TextVM _messageQuickSetIPModelIgnored = TextVM.FromTextKey(TextKey.TEXT_VIEW_DESIGN_ETHERNET_QUICK_SET_IP_IGNORE_MODEL);
        private readonly TextVM _messagePressControlSQSNotAvailable = TextVM.FromTextKey(TextKey.TEXT_VIEW_BUILD_ISSUES_PRESS_CONTROL_SQS_NOT_AVAILABLE);
        /// <summary>
        /// Subscription to the current device's property changes, replaced on each device view
        /// model change, so at most one device is watched.
        /// </summary>
        private Scope _connectedDeviceScope;

        public BuildIssuesVM(Project project)
        {
            _project = project;
            project.BuildErrors.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.issues_CollectionChangedBulk(s, e));
            project.PropertyChangedWeakSubscribe(this, (t, s, e) => t.project_PropertyChanged(s, e));
            RootVM.DeviceVM.PropertyChangedWeakSubscribe(this, (t, s, e) => t.DeviceVM_PropertyChanged(s, e));
            // Builds the messages once at construction; the handler ignores its null arguments.
            issues_CollectionChangedBulk(null, null);
        }
        /// <summary>
        /// Runs on any DeviceVM property change, not only a device swap: it regenerates the
        /// messages, disposes the old device subscription, then subscribes to the current device,
        /// or to none when it is null.
        /// </summary>
        private void DeviceVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            infoMessages_Generate();

            _connectedDeviceScope?.Dispose();
            _connectedDeviceScope = null;

            var dev = RootVM.DeviceVM.Device;
            if (dev != null)
                _connectedDeviceScope = dev.PropertyChangedWeakSubscribe(this, (t, s, ee) => t.connectedDevice_PropertyChanged(s, ee));
        }
        private void connectedDevice_PropertyChanged(object sender, PropertyChangedEventArgs e) => infoMessages_Generate();

        /// <summary>
        /// Only these four property names cause a regeneration; any other project property change
        /// is ignored.
        /// </summary>
        private void project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Project.FeatureID))
                infoMessages_Generate();
            if(e.PropertyName == nameof(Project.EthernetSettings))
                infoMessages_Generate();
            if (e.PropertyName == nameof(Project.IsExpandable))
                infoMessages_Generate();
            if (e.PropertyName == nameof(Project.IsEthernetEnabled))
                infoMessages_Generate();
        }

        private void issues_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
        {
            infoMessages_Generate();
        }

        /// <summary>
        /// All flags are computed first on the calling thread; only the collection edits run inside
        /// Invoke.
        /// </summary>
        private void infoMessages_Generate()
        {
            // detect: actuation code needed
            bool actNeeded = false;
            bool actControllerMissing = false;
            bool actControllerMismatch = false;
            bool quickSetIPInfo = false;

            // The quick-set IP notice needs all three: a display, non-null EthernetSettings and
            // the flag set. Any missing link leaves it off.
            if (_project.HasDisplay)
                if (_project.EthernetProperties.EthernetSettings != null)
                    if (_project.EthernetProperties.EthernetSettings.QuickSetIPFlag)
                        quickSetIPInfo = true;

            // Actuation checks run only when some virtual non-safety input requires a code;
            // otherwise all three actuation flags stay false.
            if (_project.VirtualNonSafetyInputs.Any(vi => vi.RequiresActuationCode))
            {
                ushort projACCode = _project.EthernetProperties.ActuationCode.Value;
                // A project code of 0 counts as unset.
                if (_project.EthernetProperties.ActuationCode.Value == 0)
                    actNeeded = true;

                // if connected: generate actuation code missing on controller or code mismatch warning
                XS26Device device = RootVM.DeviceVM.Device;
                // With no connected device, or one without NetworkProperties, neither controller
                // warning is raised.
                if (device != null && device.NetworkProperties != null)
                {
                    // Comparison happens when the project has no display, or when the project's
                    // and controller's quick-set IP flags differ. Missing project EthernetSettings
                    // count as quick-set IP turned off, as above.
                    if (!_project.HasDisplay || (_project.EthernetProperties.EthernetSettings?.QuickSetIPFlag ?? false) != device.NetworkProperties.EthernetSettings.QuickSetIPFlag)
                    {
                        // Example: project code 1234 with device code 0 sets the missing flag;
                        // device 5678 sets mismatch; device 1234 sets neither. A project code of 0
                        // against device 5678 raises both the required notice and the mismatch.
                        ushort deviceACCode = device.NetworkProperties.ActuationCode.Value;
                        if (deviceACCode == 0)
                            actControllerMissing = true;
                        else if (projACCode != deviceACCode)
                            actControllerMismatch = true;
                    }
                }
            }

            Invoke(() =>
            {
                _blueInfoMessages.MakeContain(_messageActuationRequired, actNeeded);
                _blueInfoMessages.MakeContain(_messageControllerActuationMissing, actControllerMissing);
                _blueInfoMessages.MakeContain(_messageControllerActuationMismatch, actControllerMismatch);
                _blueInfoMessages.MakeContain(_messageQuickSetIPModelIgnored, quickSetIPInfo);
                // Depends only on the error count: 0 errors shows it, whatever the warnings.
                _infoMessages.MakeContain(_messageBuildIssuesReady, _project.BuildErrors.Count == 0);
                // Shown when RootVM.IsSC10 is false and the project is not expandable.
                _blueInfoMessages.MakeContain(_messagePressControlSQSNotAvailable, !RootVM.IsSC10 && !_project.IsExpandable);
            });
        }
        
        private void UpdateFidMsg(bool msg2, bool msg4, bool msg5, bool msg6, bool msg7)
        {
             _blueInfoMessages.MakeContain(_messageFeatureID7Needed, msg7);
            _blueInfoMessages.MakeContain(_messageFeatureID6Needed, msg6);
            _blueInfoMessages.MakeContain(_messageFeatureID5Needed, msg5);
            _blueInfoMessages.MakeContain(_messageFeatureID4Needed, msg4);
            _blueInfoMessages.MakeContain(_messageFeatureID2Needed, msg2);
        }

        /// <summary>
        /// Returns the project's own error collection, not a copy, so the view sees its changes
        /// directly.
        /// </summary>
        public IBulkObservableCollection<CALVAVO.Model.CheckList.Error> Issues
        {
            get { return _project.BuildErrors; }
        }

        public IBulkObservableCollection<TextVM> InfoMessages
        {
            get { return _infoMessages; }
        }
        public IBulkObservableCollection<TextVM> BlueInfoMessages
        {
            get { return _blueInfoMessages; }
        }
        #region IssueCommand
        private StandardCommand<CALVAVO.Model.CheckList.Error> _issueCommand;

        /// <summary>
        /// Created on first access and cached, so every binding shares one command.
        /// </summary>
        public StandardCommand<CALVAVO.Model.CheckList.Error> IssueCommand
        {
            get
            {
                if (_issueCommand == null)
                    _issueCommand = new StandardCommand<CALVAVO.Model.CheckList.Error>(OnIssueCommand);
                return _issueCommand;
            }
        }
        #endregion
        /// <summary>
        /// Does nothing for a null issue or one without an element. Otherwise it broadcasts a
        /// selection message for the element. If the element also has a master location whose page
        /// has a matching page view model, it switches to the functional view and selects that
        /// page; with no match the view stays as it was.
        /// </summary>
        public void OnIssueCommand(CALVAVO.Model.CheckList.Error issue)
        {
            Base element = null;
            if (issue != null)
                element = issue.Element;
            if (element != null)
            {
                SelectItemMessage m = new SelectItemMessage(element);
                MessengerInstance.Send(m);

                Model.Property.Locations.Master master = element.Properties.MasterLocation;

                if (master != null)
                {
                    var root = RootVM;
                    var pageVM = root.Functional.Pages.FirstOrDefault(p => p.Page == master.Value.Page);
                    if (pageVM != null)
                    {
                        root.FunctionalViewActive = true;
                        root.Functional.SelectedPage = pageVM;
                    }
                }
            }
        }
    }
}
