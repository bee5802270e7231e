/*
 * Backs the preferences dialog by keeping an editable copy of the stored settings, letting the
 * user change or reset them, and writing them back on OK. The constructor calls init, which copies
 * the ISettingsProvider values into private fields. ResetCommand loads the static DefaultSettings,
 * and CurrentCommand loads values from the open project's first module and from RootVM. OkCommand
 * and OkStartCommand save the fields through OnClose, while cancel re-runs init to discard edits.
 * Setters enforce the dependencies between ISD, Ethernet, expansion and protocol, and raise Name
 * whenever the summary text can change.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.IndustrialEthernet;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs
{
    public class PreferenceVM : DialogBase
    {
	    /// <summary>
	    /// Both the source that init reads and the target that OnClose writes; the dialog's edits
	    /// reach it only through OnClose.
	    /// </summary>
	    private readonly ISettingsProvider _settingsProvider;
	    /// <summary>
	    /// The working copy the dialog edits. init writes these fields directly, while the public
	    /// setters add the cascades and notifications.
	    /// </summary>
	    private bool _HasDisplay, _IsExpandable, _HasEthernet, _HasIsd, _IsEnabled;
        private Project _project;
        private ModuleXS26Base _model;
		private ModuleSC10 _modelSc10;
		private bool _ShowAboutOnStartup, _ShowResponseTimeDifferenceAlert, _ShowSoftwareUpdateOnStartup, _EuroIcons, _DisableSoftwareUpdateFeature, _CveEnabled, _LveEnabled, _ShowPreferenceOnStartup;
		private CultureInfo _CurrentLang;
		private ProtocolType _CurrentProtocol;
		private StandardCommand _currentCommand, _resetCommand, _okCommand, _okStartCommand, _CancelCommand;
		
	    public PreferenceVM(ISettingsProvider settingsProvider, Project project, bool isStartup = false)
	    {
		    _project = project;
			// The two models are exclusive: in SC10 mode _model is null, and otherwise _modelSc10
			// is null. The `as` cast also yields null if the first module is of a different type,
			// and LoadCurrent dereferences _model outside SC10 mode.
			_model = RootVM.IsSC10 ? null : _project.Modules[0] as ModuleXS26Base;
			_modelSc10 = RootVM.IsSC10 ? _project.Modules[0] as ModuleSC10 : null;
		    _settingsProvider = settingsProvider;
		    init();
		    IsStartup = isStartup;
	    }

	    /// <summary>
	    /// Copies the stored values straight into the fields, bypassing the setters, so the stored
	    /// combination is taken as is without cascades. Only Name is announced.
	    /// </summary>
	    private void init()
	    {
		    _HasDisplay      = _settingsProvider.HasDisplay;
		    _HasEthernet     = _settingsProvider.HasEthernet;
		    _IsExpandable    = _settingsProvider.IsExpandable;
		    _HasIsd          = _settingsProvider.HasIsd;
		    // Fitting ISD locks the other hardware options, so the editors start disabled when it
		    // is set.
		    _IsEnabled       = !_HasIsd;
		    _CveEnabled      = _settingsProvider.CveEnabled;
		    _LveEnabled      = _settingsProvider.LveEnabled;
		    _ShowPreferenceOnStartup           = _settingsProvider.ShowPreferenceOnStartup;
			_ShowAboutOnStartup                = _settingsProvider.ShowAboutOnStartup;
			_ShowResponseTimeDifferenceAlert   = _settingsProvider.ShowResponseTimeDifferenceAlert;
			_ShowSoftwareUpdateOnStartup       = _settingsProvider.ShowSoftwareUpdateOnStartup;
			_DisableSoftwareUpdateFeature      = _settingsProvider.DisableSoftwareUpdateFeature;
			_EuroIcons = _settingsProvider.EuroIcons;
			// This is null when the stored name matches no supported language. OnClose then saves
			// "en", and OnStartOk compares against that.
			_CurrentLang = Languages.FirstOrDefault(l => l.Name == _settingsProvider.Language);
			// Without Ethernet the stored protocol is ignored. An unreadable stored name falls
			// back to Modbus through GetProtocolType(string).
			_CurrentProtocol = _HasEthernet ? GetProtocolType(_settingsProvider.Protocol) : ProtocolType.NONE;
		    // SC10 has no EtherCAT, so a stored EtherCAT value left from an CALVAVO session is
		    // replaced by Modbus.
		    if (RootVM.IsSC10 && _CurrentProtocol == ProtocolType.ETHERCAT)
		    {
			    _CurrentProtocol = ProtocolType.MODBUS;
		    }
			RaisePropertyChanged("Name");
		}

	    /// <summary>
	    /// Assigns through the setters, so the cascades run. HasIsd = true comes after the other
	    /// flags and forces them all true. CurrentProtocol is set last because the HasEthernet
	    /// setter resets the protocol. In SC10 mode the hardware values change here but OnClose
	    /// does not store them.
	    /// </summary>
	    private void SetDefaults()
	    {
		    HasDisplay = DefaultSettings.HasDisplay;
		    HasEthernet = DefaultSettings.HasEthernet;
		    IsExpandable = DefaultSettings.IsExpandable;
		    HasIsd = DefaultSettings.HasIsd;
		    IsEnabled = !_HasIsd;
		    CveEnabled = DefaultSettings.CveEnabled;
		    LveEnabled = DefaultSettings.LveEnabled;
		    ShowPreferenceOnStartup           = DefaultSettings.ShowPreferenceOnStartup;
		    ShowAboutOnStartup                = DefaultSettings.ShowAboutOnStartup;
		    ShowResponseTimeDifferenceAlert   = DefaultSettings.ShowResponseTimeDifferenceAlert;
		    ShowSoftwareUpdateOnStartup       = DefaultSettings.ShowSoftwareUpdateOnStartup;
		    DisableSoftwareUpdateFeature      = DefaultSettings.DisableSoftwareUpdateFeature;
		    IsEuroIcons = DefaultSettings.IsEuroIcons;
		    CurrentLang = DefaultSettings.Language;
		    CurrentProtocol = DefaultSettings.Protocol;
		    RaisePropertyChanged("Name");
		}

	    /// <summary>
	    /// Mirrors the live project rather than the stored preferences. CurrentProtocol is assigned
	    /// after HasEthernet for the same reason as in SetDefaults.
	    /// </summary>
	    private void LoadCurrent()
	    {
		    if (!RootVM.IsSC10)
		    {
			    HasDisplay = _model.Properties.HasDisplay.Value;
			    HasEthernet = _model.Properties.HasEthernet.Value;
			    IsExpandable = _model.Properties.IsExpandable.Value;
			    // HasIsd on the module can be null, and a null value counts as no ISD.
			    HasIsd = _model.Properties.HasIsd != null && _model.Properties.HasIsd.Value;
			    CveEnabled = _project.EthernetProperties.EthernetSettings.CveEnabled;
			    LveEnabled = _project.EthernetProperties.EthernetSettings.LveEnabled;
			    IsEnabled = !_HasIsd;
		    }
			ShowAboutOnStartup = _settingsProvider.ShowAboutOnStartup;
		    IsEuroIcons = RootVM.IconIsEuro;
		    CurrentLang = RootVM.CurrentLanguage;
		    CurrentProtocol = RootVM.IsSC10
			    ? GetProtocolType(RootVM.IE.SelectedProtocolModel)
			    : (_model.Properties.HasEthernet.Value
				    ? GetProtocolType(RootVM.IE.SelectedProtocolModel)
				    : ProtocolType.NONE);

			RaisePropertyChanged("Name");
		}

		/// <summary>
		/// Maps the active Ethernet view model to its protocol by type. Any other type, including
		/// null, yields Modbus.
		/// </summary>
		private static ProtocolType GetProtocolType(ViewModelBase vm)
	    {
		    if (vm is EthercatVM)
		    {
			    return ProtocolType.ETHERCAT;
		    }
		    if (vm is ProfinetVM)
		    {
			    return ProtocolType.PROFINET;
		    }
		    if (vm is EIPAssembliesVM)
		    {
			    return ProtocolType.IP_ASSEMBLIES;
		    }
			return ProtocolType.MODBUS;
	    }

		private static ProtocolType GetProtocolType(string protocol)
		{
			// Reads back the upper-case enum name that OnClose stores. Null, empty or unknown text
			// gives Modbus.
			return Enum.TryParse(protocol, out ProtocolType pt) ? pt : ProtocolType.MODBUS;
		}
		
	    /// <summary>
	    /// Rebuilt on every read from the current fields, which is why the setters raise Name.
	    /// Example: an expandable unit with display, Ethernet and Profinet gives the module text
	    /// followed by "(FID 2 &lt;translated Ethernet&gt;)".
	    /// </summary>
	    public string Name
	    {
		    get
		    {
			    var er = new KeyTextVM(TextKey.ETHERNET).Translate(RootVM.CurrentLanguage);
			    if (RootVM.IsSC10)
				    return $"SC10";
			    return $"{TextVM.FromModuleType(ModuleXS26Base.GetBaseModuleType(_IsExpandable, _HasDisplay, _HasEthernet, _HasIsd), false)} ({GetFid()} {er})";
		    }
	    }

        /// <summary>
        /// Checks run in priority order, and the first match wins. For example, ISD with Profinet
        /// gives FID 5, and adding CVE turns it into FID 7. Because of this order, EtherCAT
        /// outranks ISD.
        /// </summary>
        private string GetFid()
        {
	        if (_CveEnabled || _LveEnabled)
	        {
		        return "FID 7";
	        }

	        if (_CurrentProtocol == ProtocolType.ETHERCAT)
	        {
		        return "FID 6";
	        }
	        if (_HasIsd)
	        {
		        return "FID 5";
	        }
	        if (_CurrentProtocol == ProtocolType.PROFINET)
	        {
		        return "FID 2";
	        }

	        return "FID 1";
        }

        /// <summary>
        /// Each command is created on first access and then cached, so the view always binds to the
        /// same instance.
        /// </summary>
        public StandardCommand CurrentCommand
	    {
		    get
		    {
			    if (_currentCommand == null)
			    {
				    _currentCommand = new StandardCommand(LoadCurrent)
				    {
					    Label = TextVM.FromTextKey(TextKey.CURRENT_SETTINGS)
				    };
			    }
			    return _currentCommand;			    
		    }
		    
	    }
		public StandardCommand ResetCommand
		{
		    get
		    {
			    if (_resetCommand == null)
			    {
				    _resetCommand = new StandardCommand(SetDefaults)
				    {
					    Label = TextVM.FromTextKey(TextKey.RESET)
				    };
			    }
			    return _resetCommand;
		    }
		}
		public StandardCommand OkCommand
	    {
		    get
		    {
			    if (_okCommand == null)
			    {
				    _okCommand = new StandardCommand(OnClose)
				    {
					    Label = TextVM.FromTextKey(TextKey.OK)
				    };
			    }
			    return _okCommand;			    
		    }
		    
	    }
		public StandardCommand OkStartCommand
	    {
		    get
		    {
			    if (_okStartCommand == null)
			    {		
				    _okStartCommand = new StandardCommand(OnStartOk)
				    {
					    Label = TextVM.FromTextKey(TextKey.START)
				    };
			    }
			    return _okStartCommand;			    
		    }
		}
		public override ICommand CancelCloseCommand
	    {
		    get
		    {
			    if (_CancelCommand == null)
			    {
				    _CancelCommand = new StandardCommand(OnCancel)
				    {
					    Label = TextVM.FromTextKey(TextKey.CMD_CANCEL)
				    };
			    }
			    return _CancelCommand;
		    }
	    }

	    /// <summary>
	    /// Re-reading the provider throws away unsaved edits, so the next opening of the dialog
	    /// shows the stored values.
	    /// </summary>
	    private void OnCancel()
	    {
		    init();
		    Close();
	    }

	    private void OnStartOk()
	    {
			// Both differences are captured before OnClose overwrites the provider; computed
			// afterwards, they would always compare equal. The "en" fallback matches the one
			// OnClose uses.
			var c = _settingsProvider.Language == (_CurrentLang == null ? "en" : _CurrentLang.Name) ? 0 : 1;
		    var e = _settingsProvider.EuroIcons == _EuroIcons ? 0 : 1;
		    OnClose();
			if (c > 0)
		    {
			    RootVM.CurrentLanguage = _CurrentLang;
		    }

		    if (e > 0)
		    {
			    // The icon style is applied through RootVM's own commands, chosen by the new
			    // value.
			    if (_EuroIcons)
			    {
				    RootVM.IconEuroCommand.Execute(null);
			    }
			    else
			    {
				    RootVM.IconUSCommand.Execute(null);
			    }
		    }
	    }

        private void OnClose()
	    {
			// The hardware flags are CALVAVO-only and are left untouched when SC10 is active.
			if (!RootVM.IsSC10)
			{
				_settingsProvider.HasDisplay = _HasDisplay;
				_settingsProvider.HasEthernet = _HasEthernet;
				_settingsProvider.IsExpandable = _IsExpandable;
				_settingsProvider.HasIsd = _HasIsd;
				_settingsProvider.CveEnabled = _CveEnabled;
				_settingsProvider.LveEnabled = _LveEnabled;
			}
			// Stored as the upper-case enum name, the form that GetProtocolType(string) parses in
			// init.
			_settingsProvider.Protocol = _CurrentProtocol.ToString().ToUpper();
			_settingsProvider.Language = _CurrentLang == null ? "en" : _CurrentLang.Name;
			_settingsProvider.EuroIcons = _EuroIcons;
		    _settingsProvider.DisableSoftwareUpdateFeature = _DisableSoftwareUpdateFeature;
		    _settingsProvider.ShowPreferenceOnStartup = _ShowPreferenceOnStartup;
			_settingsProvider.ShowAboutOnStartup = _ShowAboutOnStartup;
			_settingsProvider.ShowResponseTimeDifferenceAlert = _ShowResponseTimeDifferenceAlert;
			_settingsProvider.ShowSoftwareUpdateOnStartup = _ShowSoftwareUpdateOnStartup;
			// Saving happens here, after all provider values are assigned, so a single call covers
			// every change.
			RootVM.RecentFileProvider.Persist();
			// Tells RootVM that the update setting may have changed so its bindings can refresh.
			RootVM.MyRaisePropertyChanged(nameof(DisableSoftwareUpdateFeature));
			Close();
		}

		public bool IsEnabled
		{
			get { return _IsEnabled; }
			set { Set(() => IsEnabled, ref _IsEnabled, value); }
		}
		public bool HasDisplay
	    {
		    get
		    {
			    return _HasDisplay;
		    }
		    set
		    {
			    // Returning on an unchanged value stops the cross-setter cascades from looping.
			    if (_HasDisplay == value) return;
			    _HasDisplay = value;
			    RaisePropertyChanged("Name");
			    RaisePropertyChanged("HasDisplay");
		    }
	    }

	    public bool HasEthernet
	    {
		    get
		    {
			    return _HasEthernet;
		    }
		    set
		    {
			    if (_HasEthernet == value) return;
			    _HasEthernet = value;
			    // Turning Ethernet on selects Modbus, and turning it off selects the enum's zero
			    // value.
			    CurrentProtocol = (ProtocolType)(_HasEthernet ? ProtocolType.MODBUS : 0);
			    if (!_HasEthernet)
			    {
				    // CVE and LVE are cleared without Ethernet; otherwise GetFid would still
				    // report FID 7.
				    CveEnabled = LveEnabled = false;
			    }
			    RaisePropertyChanged("Name");
				RaisePropertyChanged("HasEthernet");
		    }
	    }
		public bool IsExpandable
	    {
		    get
		    {
			    return _IsExpandable;
		    }
		    set
		    {
			    if (_IsExpandable == value) return;
			    _IsExpandable = value;
				// Dropping expansion while EtherCAT is selected falls back to Modbus, or to the
				// zero value when there is no Ethernet. This mirrors the CurrentProtocol setter,
				// which forces expansion on for EtherCAT.
				if (!_IsExpandable && _CurrentProtocol == ProtocolType.ETHERCAT)
			    {
				    CurrentProtocol = (ProtocolType)(_HasEthernet ? ProtocolType.MODBUS : 0);
			    }
			    RaisePropertyChanged("Name");
				RaisePropertyChanged("IsExpandable");
			}
	    }

	    public bool HasIsd
	    {
		    get
		    {
			    return _HasIsd;
		    }
		    set
		    {
			    if (_HasIsd == value) return;
			    _HasIsd = value;
			    if (_HasIsd)
			    {
					// Chained setters: if HasEthernet changes from false here, its setter also
					// resets the protocol to Modbus. Turning ISD off only re-enables the editors
					// and leaves these flags set.
					HasDisplay = HasEthernet = IsExpandable = true;
				    IsEnabled = false;
			    }
			    else
			    {
				    IsEnabled = true;
			    }
			    RaisePropertyChanged("Name");
			    RaisePropertyChanged("HasIsd");

		    }
	    }

	    public bool CveEnabled
	    {
		    get
		    {
			    return _CveEnabled;
		    }
		    set
		    {
			    if (_CveEnabled == value) return;
			    _CveEnabled = value;
				RaisePropertyChanged("CveEnabled");
				RaisePropertyChanged("Name");
			}
	    }

	    public bool LveEnabled
	    {
		    get
		    {
			    return _LveEnabled;
		    }
		    set
		    {
			    if (_LveEnabled == value) return;
			    _LveEnabled = value;
				RaisePropertyChanged("LveEnabled");
				RaisePropertyChanged("Name");
			}
	    }

	    public ProtocolType CurrentProtocol
	    {
		    get
		    {
			    return _CurrentProtocol;
		    }
		    set
		    {
			    if (_CurrentProtocol == value) return;
				_CurrentProtocol = value;
			    RaisePropertyChanged("CurrentProtocol");
			    // EtherCAT requires expansion. IsExpandable = true cannot re-enter here, because
			    // that setter changes the protocol only when expansion goes off.
			    if (_CurrentProtocol == ProtocolType.ETHERCAT)
			    {
				    IsExpandable = true;
			    }
			    RaisePropertyChanged("Name");
		    }
	    }

	    public IEnumerable<CultureInfo> Languages
	    {
		    get
		    {
			    return Translations.SupportedLanuages;
		    }
	    }
		public CultureInfo CurrentLang
	    {
		    get
		    {
			    return _CurrentLang;
		    }
		    set
		    {
			    Set(() => CurrentLang, ref _CurrentLang, value);
		    }
	    }

	    public bool IsEuroIcons
	    {
		    get
		    {
			    return _EuroIcons;
		    }
		    set
		    {
			    Set(() => IsEuroIcons, ref _EuroIcons, value);
		    }
	    }
		public bool DisableSoftwareUpdateFeature
	    {
		    get
		    {
			    return _DisableSoftwareUpdateFeature;
		    }
		    set
		    {
			    Set(() => DisableSoftwareUpdateFeature, ref _DisableSoftwareUpdateFeature, value);
		    }
	    }

	    public bool ShowAboutOnStartup
	    {
		    get
		    {
			    return _ShowAboutOnStartup;
		    }
		    set
		    {
			    Set(() => ShowAboutOnStartup, ref _ShowAboutOnStartup, value);
		    }
	    }

	    public bool ShowResponseTimeDifferenceAlert
	    {
		    get
		    {
			    return _ShowResponseTimeDifferenceAlert;
		    }
		    set
		    {
			    Set(() => ShowResponseTimeDifferenceAlert, ref _ShowResponseTimeDifferenceAlert, value);
		    }
	    }

	    public bool ShowSoftwareUpdateOnStartup
	    {
		    get
		    {
			    return _ShowSoftwareUpdateOnStartup;
		    }
		    set
		    {
			    Set(() => ShowSoftwareUpdateOnStartup, ref _ShowSoftwareUpdateOnStartup, value);
		    }
	    }

	    public bool ShowPreferenceOnStartup
	    {
		    get
		    {
			    return _ShowPreferenceOnStartup;
		    }
		    set
		    {
			    Set(() => ShowPreferenceOnStartup, ref _ShowPreferenceOnStartup, value);
		    }
	    }

	    public bool IsStartup { get; set; }

	    /// <summary>
	    /// Every hardware option is on with Modbus and English, so after a reset ISD locks the
	    /// editors and GetFid reports FID 7 because CVE is on.
	    /// </summary>
	    private static PreferenceSettings DefaultSettings = new PreferenceSettings
	    {
		    HasDisplay       = true,
		    HasEthernet      = true,
		    IsExpandable     = true,
		    HasIsd           = true,
		    CveEnabled       = true,
		    LveEnabled       = true,
		    Protocol         = ProtocolType.MODBUS,
		    Language         = new CultureInfo("en"),
		    IsEuroIcons      = false,
		    DisableSoftwareUpdateFeature      = false,
		    ShowAboutOnStartup                = true,
		    ShowResponseTimeDifferenceAlert   = true,
		    ShowSoftwareUpdateOnStartup       = true,
		    ShowPreferenceOnStartup           = true
	    };
    }

	/// <summary>
	/// Plain property bag. PreferenceVM reads it only through DefaultSettings in SetDefaults.
	/// </summary>
	public class PreferenceSettings
    {
	    public CultureInfo Language { get; set; }
	    public bool ShowAboutOnStartup { get; set; }
	    public bool ShowResponseTimeDifferenceAlert { get; set; }
	    public bool IsEuroIcons { get; set; }
	    public string LastEthernetProtocol { get; set; }
	    public bool ShowSoftwareUpdateOnStartup { get; set; }
	    public bool DisableSoftwareUpdateFeature { get; set; }
	    public bool ShowPreferenceOnStartup { get; set; }

	    #region CALVAVO only
		public bool BaseModule { get; set; }
	    /// <summary>
	    /// HasDisplay through LveEnabled match the hardware flags that OnClose stores only outside
	    /// SC10 mode.
	    /// </summary>
	    public bool HasDisplay { get; set; }
	    public bool HasEthernet { get; set; }
	    public bool IsExpandable { get; set; }
	    public bool HasIsd { get; set; }
	    public bool CveEnabled { get; set; }
	    public bool LveEnabled { get; set; }
	    public ProtocolType Protocol { get; set; }
	    #endregion
    }
}
