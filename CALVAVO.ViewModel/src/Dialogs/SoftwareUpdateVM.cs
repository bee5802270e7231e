/*
 * Checks for a newer release of this application and decides whether to show itself as an update
 * dialog. CheckForSoftwareUpdatesAsync starts a download on SoftwareUpdateClient unless the
 * feature is disabled. The completion handler compares the entry assembly's version with the
 * product info, sets UpdateRequired and HasError, and then either shows this object as a dialog or
 * raises a ProductUpdateInfo change. ShowUpdateDialog and OnDoNotShowAgain share two settings, the
 * startup flag and the last viewed update index. Together these suppress the dialog until a newer
 * update index appears.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Input;
using log4net;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.SoftwareUpdate;
using CALVAVO.ViewModel.Text;
using CALVAVO.Language;

namespace CALVAVO.ViewModel.Dialogs
{
    public class SoftwareUpdateVM : DialogBase
    {
        readonly ISettingsProvider _settingsProvider;
        private const int SAFETY_CONTROLLER_PRODUCT_ID = 1;
        private const string VENDOR_WEB_SITE = "https://www.vendor.example/us/en/products/machine-safety/software/controller-interface.html";

        private StandardCommand _cancelCommand;
        private StandardCommand _updateCommand;
        private StandardCommand<bool> _doNotShowAgainCommand;

        public SoftwareProductInfo ProductUpdateInfo
        {
            get;
            set;
        }
        public bool UpdateRequired
        {
            get;
            set;
        }
        public bool HasError
        {
            get;
            set;
        }
        public List<SoftwareProductInfo> ProductInfoList
        {
            get;
            set;
        }
        /// <summary>
        /// One client per instance; the handler subscribed in the constructor is how its results
        /// reach this class.
        /// </summary>
        private SoftwareUpdateClient _updateClient = new SoftwareUpdateClient();

        public SoftwareUpdateVM(ISettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;
            _updateClient.DownloadCompletedEvent += _updateClient_DownloadCompletedEvent;
        }

        public void CheckForSoftwareUpdatesAsync()
        {
            if (!_settingsProvider.DisableSoftwareUpdateFeature)
            {
                _updateClient.DownloadFile();
            }
        }

        private void _updateClient_DownloadCompletedEvent(object sender, EventArgs e)
        {
            // The entry assembly's version string is what IsInstalledVersionLatest is asked about.
            string currentSoftwareVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();

            ProductUpdateInfo = _updateClient.GetProductInfo(SAFETY_CONTROLLER_PRODUCT_ID);
            if (ProductUpdateInfo != null)
            {
                UpdateRequired = !ProductUpdateInfo.IsInstalledVersionLatest(currentSoftwareVersion);
                ProductInfoList = _updateClient.ProductInfoList;
                HasError = false;
            }
            else
            {
                // With no product info, UpdateRequired keeps its previous value, and
                // ShowUpdateDialog returns false because ProductUpdateInfo is null.
                HasError = true;
            }
            if (ShowUpdateDialog())
            {
                ShowDialog(this);
                // The auto properties above raise no notifications, so the two menu properties are
                // refreshed here after ShowDialog returns.
                UpdateAfterSoftwareUpdateFeatureChange();
            }
            else
            {
                RaisePropertyChanged("ProductUpdateInfo");
            }
        }

        public bool ShowUpdateDialog()
        {
            if (UpdateRequired && ProductUpdateInfo != null)
            {
                // The index is stored as a string, and a missing value counts as 0.
                int updateIndex = _settingsProvider.LastSoftwareUpdateIndexViewed == null ? 0 : Convert.ToInt32(_settingsProvider.LastSoftwareUpdateIndexViewed);
                if (!_settingsProvider.ShowSoftwareUpdateOnStartup)
                {
                    // Example: the user dismissed index 5 with the startup flag off. If the latest
                    // index is still 5, nothing is shown; if it is 6, the flag is turned back on
                    // and the dialog shows.
                    if (updateIndex == ProductUpdateInfo.LatestUpdateInfo.Index)
                    {
                        return false;
                    }
                    else
                    {
                        // This query has a side effect: it writes the startup setting back to
                        // true.
                        _settingsProvider.ShowSoftwareUpdateOnStartup = true;
                    }
                }
                return true;
            }
            return false;
        }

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
        #endregion

        #region UpdateCommand
        public StandardCommand UpdateCommand
        {
            get
            {
                if (_updateCommand == null)
                {
                    _updateCommand = new StandardCommand(OnUpdate);
                }
                return _updateCommand;
            }
        }

        public void OnUpdate()
        {
            Process.Start(new ProcessStartInfo(VENDOR_WEB_SITE));
            Close();
        }
        #endregion

        #region DoNotShowAgainCommand
        public StandardCommand<bool> DoNotShowAgainCommand
        {
            get
            {
                if (_doNotShowAgainCommand == null)
                {
                    _doNotShowAgainCommand = new StandardCommand<bool>(OnDoNotShowAgain);
                }
                return _doNotShowAgainCommand;
            }
        }

        public void OnDoNotShowAgain(bool isChecked)
        {
            // Checking the box turns the startup flag off. The latest index is recorded either
            // way, but ShowUpdateDialog only compares it while the flag is off.
            _settingsProvider.ShowSoftwareUpdateOnStartup = isChecked ? false : true;
            if (ProductUpdateInfo != null)
                _settingsProvider.LastSoftwareUpdateIndexViewed = Convert.ToString(ProductUpdateInfo.LatestUpdateInfo.Index);
            Close();
        }


        public override ICommand CancelCloseCommand
        {
            get
            {
                return CancelCommand;
            }
        }

        /// <summary>
        /// Shown when an update is needed or the last check failed, unless the feature is disabled.
        /// </summary>
        public bool ShowSoftwareUpdateMenu
        {
            get
            {
                if (!_settingsProvider.DisableSoftwareUpdateFeature)
                {
                    if (UpdateRequired || HasError)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool ShowSoftwareUptoDateMenu
        {
            get
            {
                if (!_settingsProvider.DisableSoftwareUpdateFeature)
                {
                    // True whenever the feature is on and UpdateRequired is false, which is also
                    // its value before any check completes.
                    if (!UpdateRequired)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void UpdateAfterSoftwareUpdateFeatureChange()
        {
            RaisePropertyChanged("ShowSoftwareUptoDateMenu");
            RaisePropertyChanged("ShowSoftwareUpdateMenu");
        }
        #endregion
    }
}
