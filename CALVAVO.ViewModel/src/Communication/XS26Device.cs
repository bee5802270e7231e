/*
 * Wraps one connected controller behind a client and turns each device operation into controller
 * services that run over that client. Create opens the client, reads the protocol id and the model
 * information, and checks the master and format ids before it builds an instance; it returns null
 * instead whenever a step fails. Single reads and writes go through ExecService, which blocks
 * until the service finishes. Multi-step writes build two dictionaries keyed by service instance:
 * one maps each service to a function returning the next service, with null ending the chain, and
 * the other says how to start that service. Both are handed to CommProgress.ExecServices2 together
 * with the first service. Most writes wrap their steps between entering and exiting configuration
 * mode. Feature checks come from the stored protocol id, and some also need the Ethernet flag of
 * the model information.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using CALVAVO.Model.Services;
using CALVAVO.Model;
using CALVAVO.GaldeNo;
using CALVAVO.Device;
using CALVAVO.Networking;
using CALVAVO.Networking2;
using CALVAVO.Common;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.Language;
using System.Threading;
using System.Threading.Tasks;
using CALVAVO.Common.WeakEvents;
using CALVAVO.ViewModel.Messages;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.Model.Property;
using System.Linq.Expressions;

namespace CALVAVO.ViewModel.Communication
{
	/// <summary>
	/// Instances come only from Create, because the constructor is private. The client is attached
	/// afterwards through GaldeNoClient, and every later service call uses whatever client is held
	/// at that moment.
	/// </summary>
	public class XS26Device : ViewModelBase
	{
		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(XS26Device));
		private static string _usbIssueMsg = "";
		/// <summary>
		/// Shared by all service calls; Close sets it to null.
		/// </summary>
		private Client _GaldeNoClient;
		public Client GaldeNoClient
		{
			get {	return _GaldeNoClient;}
			set {_GaldeNoClient = value;}
		}

		/// <summary>
		/// Connection description passed to Create; exposed unchanged as ClientInfo.
		/// </summary>
		private ClientInstance _instance;
		private IMessenger _messengerInstance;
		/// <summary>
		/// Set by LiveModeStart and reset to null by LiveModeEnd; a new instance replaces the old
		/// one on each start.
		/// </summary>
		private LiveMonitorService _liveModeService;
		/// <summary>
		/// Model information read during Create; ModelInfo, CveLveSupported and SendFactoryConfig
		/// rely on it, and ReadDeviceInformation does not refresh it.
		/// </summary>
		private ReadModelInformationService _modelInformation;
		/// <summary>
		/// Protocol id read from the device in Create. The feature gates compare against it: 8 and
		/// above for the second network-settings service, 12 and above for CVE/LVE.
		/// </summary>
		private uint _protocolId;
		/// <summary>
		/// Last network settings known for the device, filled by NetworkSettingsReadProperties and
		/// by the exit step of SendNetwork; null until the first successful read.
		/// </summary>
		private Owner _NetworkProperties = null;
		private string _ProfinetDeviceName;
		private bool _ProfinetEnabled;

		/// <summary>
		/// Returns null instead of throwing. That covers an exception thrown while opening or
		/// querying, a failed service and an out-of-range id. Progress moves in steps from 30 to
		/// 90. Callers must check for null before using the result.
		/// </summary>
		public static XS26Device Create(ClientInstance instance, IMessenger messengerInstance, IProgress<ProgressReportArg> progress = null)
		{
			// The factory picks the concrete client type from the instance; only the USB type is
			// routed differently below.
			Client galdeNoClient = ClientInstanceFactory.CreateClientInstance(instance);

			ProgressReportArg.SendProgress(progress, 30, GetTranslatedString(TextKey.ProgressReport1009_OpenClient));

			XS26Device retval = null;
			try
			{
				// A USB client is opened and queried inside Invoke. Any other client runs the same
				// sequence directly on the calling thread.
				if (galdeNoClient is USBClient)
				{
					Invoke(() => {retval = OpenClientQueryConnectedDevice(galdeNoClient, instance, messengerInstance, progress);});
				}
				else
				{
					retval = OpenClientQueryConnectedDevice(galdeNoClient, instance, messengerInstance, progress);
				}
			}
			catch (Exception)
			{
				// ok
			}
			
			return retval;
		}

		/// <summary>
		/// Opens the client and then reads in a fixed order: protocol id, then model information,
		/// then the id range checks. The protocol id must come first because
		/// ReadModelInformationService is built with it. Each failure shows a dialog through Invoke
		/// and returns null without building an instance. The client is left open on those paths.
		/// </summary>
		private static XS26Device OpenClientQueryConnectedDevice(Client galdeNoClient, ClientInstance instance, IMessenger messengerInstance, IProgress<ProgressReportArg> progress = null)
		{
			// Open reports progress itself; success is judged by IsOpen afterwards, not by an
			// exception.
			galdeNoClient.Open(progress);
			if (!galdeNoClient.IsOpen)
			{
				return null;
			}

			ProgressReportArg.SendProgress(progress, 40, GetTranslatedString(TextKey.ProgressReport1009_OpenClient));

			// read protocol id
			var protocolIDService = new ReadProtocolIDService();
			ProgressReportArg.SendProgress(progress, 50, GetTranslatedString(TextKey.ProgressReport1012_ReadProtocolId));
			// Runs the service synchronously on the client passed in, because the instance
			// overload needs a device that does not exist yet; the selector yields the ProtocolID
			// field.
			ServiceResult<uint> readProtocolServiceResult = ExecuteServiceResult<uint, ReadProtocolIDService>(protocolIDService, s => s.ProtocolID, galdeNoClient);
			// On failure a CommFailureVM built from the whole result is shown, so the user sees
			// the completion info, not just a flag.
			if (!readProtocolServiceResult.Success)
			{
				Invoke(() =>
				{
					var v = new CommFailureVM(readProtocolServiceResult);
					v.Show();
				});
				return null;
			}
			uint connectedDeviceProtocolId = readProtocolServiceResult.ReturnValue;

			// read model information
			ProgressReportArg.SendProgress(progress, 60, GetTranslatedString(TextKey.ProgressReport1013_ReadModelInformation));
			ReadModelInformationService modelInformationService = new ReadModelInformationService(connectedDeviceProtocolId);
			// The selector returns the service itself, so ReturnValue is the filled
			// ReadModelInformationService and the same object is later stored as ModelInfo.
			ServiceResult<ReadModelInformationService> modelServiceResult = ExecuteServiceResult<ReadModelInformationService, ReadModelInformationService>(modelInformationService, s => s, galdeNoClient);

			if (!modelServiceResult.Success)
			{
				Invoke(() =>
				{
					var v = new CommFailureVM(modelServiceResult);
					v.Show();
				});
				return null;
			}

			ProgressReportArg.SendProgress(progress, 70, GetTranslatedString(TextKey.ProgressReport1015_DeviceCompatiblityCheck));

			// Both limits are inclusive. A master id equal to the minimum or the maximum passes;
			// one below or above shows an alert with the minimum, the maximum and the actual id,
			// in that order.
			ushort masterId = modelServiceResult.ReturnValue.BaseModuleInformation.MasterID;
			if ((masterId < XMLConfiguration.CONFIGURATION_MASTER_ID_MINIMUM) ||
				(masterId > XMLConfiguration.CONFIGURATION_MASTER_ID_MAXIMUM))
			{
				Invoke(() =>
				{
					var v = new AlertVM(new Text.FormatTextVM(new Text.KeyTextVM(TextKey.KeyValue179_Controller_Master_Integer_between_between_and), new Text.StringTextVM(XMLConfiguration.CONFIGURATION_MASTER_ID_MINIMUM.ToString()), new Text.StringTextVM(XMLConfiguration.CONFIGURATION_MASTER_ID_MAXIMUM.ToString()), new Text.StringTextVM(masterId.ToString())));
					v.Show();
				});
				return null;
			}

			// Same inclusive range rule as the master id, using the format limits.
			ushort formatId = modelServiceResult.ReturnValue.BaseModuleInformation.FormatID;
			if ((formatId < XMLConfiguration.CONFIGURATION_FORMAT_ID_MINIMUM) ||
				(formatId > XMLConfiguration.CONFIGURATION_FORMAT_ID_MAXIMUM))
			{
				Invoke(() =>
				{
					var v = new AlertVM(new Text.FormatTextVM(new Text.KeyTextVM(TextKey.KeyValue180_Controller_Format_Integer_between_between_and), new Text.StringTextVM(XMLConfiguration.CONFIGURATION_FORMAT_ID_MINIMUM.ToString()), new Text.StringTextVM(XMLConfiguration.CONFIGURATION_FORMAT_ID_MAXIMUM.ToString()), new Text.StringTextVM(formatId.ToString())));
					v.Show();
				});
				return null;
			}

			// Only a device that passed every check gets an instance; the model-information
			// service object becomes its ModelInfo.
			XS26Device retval = new XS26Device(instance, messengerInstance, modelInformationService, connectedDeviceProtocolId);
			// Must be set before any instance method below runs, since they all use
			// _GaldeNoClient.
			retval.GaldeNoClient = galdeNoClient;

			ProgressReportArg.SendProgress(progress, 80, GetTranslatedString(TextKey.ProgressReport1014_PopulateDeviceView));
			// Fills NetworkProperties; its ServiceResult is ignored here, so a failed read leaves
			// NetworkProperties at null.
			retval.NetworkSettingsReadProperties();
			// An IP address whose integer value is 0 triggers one delayed re-read. A background
			// task waits 2000 ms and then calls NetworkSettingsReadProperties again through
			// Invoke. Create returns without waiting for it.
			if (retval.NetworkProperties != null && retval.NetworkProperties.EthernetSettings.IPAddress.AddressInt == 0)
			{
				Task.Factory.StartNew(()=> {
					Thread.Sleep(2000);
					Invoke(()=> {
						retval.NetworkSettingsReadProperties();
					});
				});
			}

			// Same condition as CveLveSupported, tested on the local service before the instance
			// field matters. Both reads store their results into
			// NetworkProperties.EthernetSettings as a side effect.
			if ((connectedDeviceProtocolId >= 12) && modelInformationService.BaseModuleInformation.ModuleDescriptor.HasEthernet)
			{
				string controllerName = retval.ReadControllerName().ReturnValue;
				MACAddress mac = retval.ReadMacAddress().ReturnValue;
			}

			ProgressReportArg.SendProgress(progress, 90, GetTranslatedString(TextKey.ProgressReport1011_WaitForFirstResponse));
			return retval;
		}

		/// <summary>
		/// ReceiveNetworkDone starts false. The remaining state, such as the client and network
		/// settings, is filled by Create and later calls.
		/// </summary>
		private XS26Device(ClientInstance instance, IMessenger messengerInstance, ReadModelInformationService modelInformation, uint protocolId)
		{
			_instance = instance;
			_messengerInstance = messengerInstance;
			_modelInformation = modelInformation;
			_protocolId = protocolId;
			ReceiveNetworkDone = false;
		}

		/// <summary>
		/// Closes the client at most once; after the field is nulled a second call does nothing.
		/// Any later service call then runs with a null client.
		/// </summary>
		public void Close()
		{
			if (_GaldeNoClient != null)
			{
				_GaldeNoClient.Close();
				_GaldeNoClient = null;
			}
		}

		public ReadModelInformationService ModelInfo
		{
			get {return _modelInformation;}
		}

        /// <summary>
        /// Passes true as the fourth argument to Set, which the two Profinet properties below do
        /// not.
        /// </summary>
        public Owner NetworkProperties
        {
            get { return _NetworkProperties; }
            set
            {
				Set(() => NetworkProperties, ref _NetworkProperties, value, true);
            }
        }

		/// <summary>
		/// Written only by the protocol-8-and-above read path in NetworkSettingsReadProperties.
		/// </summary>
		public string ProfinetDeviceName
		{
			get { return _ProfinetDeviceName; }
			set
			{
				Set(() => ProfinetDeviceName, ref _ProfinetDeviceName, value);
			}
		}

		public bool ProfinetEnabled
		{
			get { return _ProfinetEnabled; }
			set
			{
				Set(() => ProfinetEnabled, ref _ProfinetEnabled, value);
			}
		}

		public ClientInstance ClientInfo
		{
			get {return _instance;}
		}

		public uint ProtocolID
		{
			get { return _protocolId; }
		}

		/// <summary>
		/// Set by CheckPassword; true only after a user-1 match when the demand equals
		/// CHANGE_CONFIG exactly.
		/// </summary>
		public bool IsUser1 { get; set; }

		public LiveMonitorService LiveMonitorService
		{
			get { return _liveModeService; }
		}

		/// <summary>
		/// Starts monitoring asynchronously and returns at once. Each call builds a fresh
		/// LiveMonitorService with the stored protocol id and replaces any earlier one in the
		/// field. The earlier one is not stopped here, so LiveModeEnd should be called first.
		/// </summary>
		public void LiveModeStart(FunctionalMonitor functionalMonitor, Action<ServiceCompletionInfo> onServiceFailure)
		{
			_liveModeService = new LiveMonitorService(_protocolId);
			_liveModeService.FunctionalMonitor = functionalMonitor;

			// The callback receives the completion info only when HasSuccessCodeError is false;
			// other finishes are ignored.
			_liveModeService.ServiceFinished += (s, e) =>
			{
				if (e.Service.CompletionInfo.HasSuccessCodeError == false)
				{
					onServiceFailure(e.Service.CompletionInfo);
				}
			};

			_liveModeService.StartService(_GaldeNoClient);
		}

		/// <summary>
		/// Stopping reports a Success completion with ssSUCCESS. The field is cleared even when
		/// nothing was running, so repeated calls are harmless.
		/// </summary>
		public void LiveModeEnd()
		{
			var liveModeService = _liveModeService; // in case we are doing something in another thread this guarantee that we wont get exceptions from operations outside of this method
			if (liveModeService != null)
			{
				liveModeService.StopService(ServiceCompletionType.Success, ResultCode.ssSUCCESS, null);
			}
			_liveModeService = null;
		}

		/// <summary>
		/// Runs the firmware update as one synchronous service, without the configuration-mode
		/// steps UpdateDeviceFirmware wraps around it. Returns null, not a failed result, when the
		/// boot file is rejected.
		/// </summary>
		public ServiceResult<FirmwareUpdateService> UpdateDeviceFirmware0(FirmwareBootFile firmwareBootFile, IProgress<ProgressReportArg> progress)
		{
			FirmwareUpdateService firmwareUpdateService = new FirmwareUpdateService();
			firmwareUpdateService.SetProgressObject(progress);

			// The boot file is checked before anything is sent; a false result stops here with no
			// device traffic.
			if(!firmwareUpdateService.SetFirmwareBootFile(firmwareBootFile))
			{
				return null;
			}

			return ExecuteServiceResult<FirmwareUpdateService, FirmwareUpdateService>(firmwareUpdateService, r => r);
		}

		/// <summary>
		/// Chain: user confirmation dialog, enter configuration mode with the given PIN, firmware
		/// update, exit configuration mode. A declined dialog ends the chain before the device is
		/// touched. A rejected boot file returns null before any dialog is shown.
		/// </summary>
		public CommProgress<object> UpdateDeviceFirmware(FirmwareBootFile firmwareBootFile, IProgress<ProgressReportArg> progress, string user1PswdPin)
		{	
			Dictionary<BaseService, Func<BaseService>> services = new Dictionary<BaseService, Func<BaseService>>();
			Dictionary<BaseService, Action> actions = new Dictionary<BaseService, Action>();

			UserConfirmConfigModeService confirmEnterConfigService = new UserConfirmConfigModeService(MessengerInstance);
			EnterConfigurationModeService enterConfigService = new EnterConfigurationModeService();
			ExitConfigModeService2 exitConfigService = new ExitConfigModeService2();

            // Only the enter step carries the password; the update and exit steps in this chain
            // have none set.
            enterConfigService.RequiredPassword.Value = user1PswdPin;

			FirmwareUpdateService firmwareUpdateService = new FirmwareUpdateService();
			firmwareUpdateService.SetProgressObject(progress);

			if (!firmwareUpdateService.SetFirmwareBootFile(firmwareBootFile))
			{
				return null;
			}

			// The next step is chosen when confirmation finishes. ContinueToConfigMode false
			// yields null, which ends the chain.
			services.Add(confirmEnterConfigService, () =>
			{
				return confirmEnterConfigService.ContinueToConfigMode ? (BaseService)enterConfigService : null;
			});
			services.Add(enterConfigService, () => { return firmwareUpdateService; });
			services.Add(firmwareUpdateService, () => { return exitConfigService; });
			// null marks the last step.
			services.Add(exitConfigService, () => { return null; });

			// The confirmation step starts without a client because it only shows a dialog.
			actions.Add(confirmEnterConfigService, () => { confirmEnterConfigService.StartService(); });
			actions.Add(enterConfigService, () => { enterConfigService.StartService(_GaldeNoClient); });
			actions.Add(firmwareUpdateService, () => { firmwareUpdateService.StartService(_GaldeNoClient); });
		    actions.Add(exitConfigService, () => { exitConfigService.StartService(_GaldeNoClient); });

			// The final function builds the chain's result; this chain returns null as its value.
			return CommProgress<object>.ExecServices2(confirmEnterConfigService, services, actions, () => { return null; });
		}

		/// <summary>
		/// Reads nothing from the boot file except its Rules, which the service checks against the
		/// device; runs synchronously and returns the service itself.
		/// </summary>
		public ServiceResult<FirmwareUpdateCompatibilityService> ValidateDeviceFirmwareCompatibility(FirmwareBootFile firmwareBootFile, IProgress<ProgressReportArg> progress)
		{
			FirmwareUpdateCompatibilityService firmwareUpdateCompatibilityService = new FirmwareUpdateCompatibilityService();
			firmwareUpdateCompatibilityService.SetProgressObject(progress);
			firmwareUpdateCompatibilityService.SetRules(firmwareBootFile.Rules);

			return ExecuteServiceResult<FirmwareUpdateCompatibilityService, FirmwareUpdateCompatibilityService>(firmwareUpdateCompatibilityService, r => r);
		}

		/// <summary>
		/// The required password depends on the protocol id of RootVM.DeviceVM.Device, not on this
		/// instance's _protocolId. From 12 upward the second fixed value replaces the first.
		/// </summary>
		public ServiceResult<ReadPasswordSettingsService> PasswordsRead()
		{
			var readPasswordService = new ReadPasswordSettingsService();

			readPasswordService.RequiredPassword.Value = "<factory-password>";
			if (RootVM.DeviceVM.Device.ProtocolID >= 12)
			{
				readPasswordService.RequiredPassword.Value = "<factory-password-cve>";
			}

			// The selector returns the service, so callers read User1 to User3 from ReturnValue.
			return ExecuteServiceResult<ReadPasswordSettingsService, ReadPasswordSettingsService>(readPasswordService, r => r);
		}

		public ServiceResult<ReadFlexBlockService> FlexBlocksRead()
		{
			var readFlexBlockService = new ReadFlexBlockService();

			return ExecuteServiceResult<ReadFlexBlockService, ReadFlexBlockService>(readFlexBlockService, r => r);
		}

		/// <summary>
		/// Sends the mode flag and hash as given, in one synchronous service.
		/// </summary>
		public ServiceResult<NetworkLoginService> NetworkLogin(NetworkLoginMode modeFlag, Byte[] hash)
		{
			var networkLoginService = new NetworkLoginService(modeFlag, hash);

			return ExecuteServiceResult<NetworkLoginService, NetworkLoginService>(networkLoginService, r => r);
		}

		/// <summary>
		/// Chain: confirmation, enter configuration mode, write the caller's password settings,
		/// exit. The configuration password is set on both the enter step and the write step.
		/// </summary>
		public CommProgress<object> PasswordsWrite2(WritePasswordSettingsService writePasswordService, string configModePwd)
		{
			Dictionary<BaseService, Func<BaseService>> services = new Dictionary<BaseService, Func<BaseService>>();
			Dictionary<BaseService, Action> actions = new Dictionary<BaseService, Action>();

			UserConfirmConfigModeService confirmEnterConfigService = new UserConfirmConfigModeService(MessengerInstance);
			EnterConfigurationModeService enterConfigService = new EnterConfigurationModeService();
			ExitConfigModeService2 exitConfigService = new ExitConfigModeService2();

			enterConfigService.RequiredPassword.Value = configModePwd;
			// Overwrites whatever RequiredPassword the caller put on the service.
			writePasswordService.RequiredPassword.Value = configModePwd;

			services.Add(confirmEnterConfigService, () =>
			{
				return confirmEnterConfigService.ContinueToConfigMode ? (BaseService)enterConfigService : null;
			});
			services.Add(enterConfigService, () =>
			{
				return writePasswordService;
			});
			services.Add(writePasswordService, () =>
			{
				return exitConfigService;
			});
			services.Add(exitConfigService, () =>
			{
				return null;
			});

			actions.Add(confirmEnterConfigService, () => { confirmEnterConfigService.StartService(); });
			actions.Add(enterConfigService, () => { enterConfigService.StartService(_GaldeNoClient); });
			actions.Add(writePasswordService, () => { writePasswordService.StartService(_GaldeNoClient); });
			actions.Add(exitConfigService, () => { exitConfigService.StartService(_GaldeNoClient); });

			return CommProgress<object>.ExecServices2(confirmEnterConfigService, services, actions, () => { return null; });
		}

		/// <summary>
		/// Like PasswordsWrite2, with a flex-block write inserted between the password write and
		/// exit.
		/// </summary>
		public CommProgress<object> NetworkPasswordsWrite2(WritePasswordSettingsService writePasswordService, WriteFlexBlockService writeFBlockService, string configModePwd)
		{
			// Refused before any dialog when the protocol id is below 12 or the model has no
			// Ethernet.
			if (!CveLveSupported)
			{
				throw new Exception("Controller not compatible for this feature.");
			}

			Dictionary<BaseService, Func<BaseService>> services = new Dictionary<BaseService, Func<BaseService>>();
			Dictionary<BaseService, Action> actions = new Dictionary<BaseService, Action>();

			UserConfirmConfigModeService confirmEnterConfigService = new UserConfirmConfigModeService(MessengerInstance);
			EnterConfigurationModeService enterConfigService = new EnterConfigurationModeService();
			ExitConfigModeService2 exitConfigService = new ExitConfigModeService2();

			enterConfigService.RequiredPassword.Value = configModePwd;
			writePasswordService.RequiredPassword.Value = configModePwd;

			services.Add(confirmEnterConfigService, () =>
			{	
				return confirmEnterConfigService.ContinueToConfigMode ? (BaseService)enterConfigService : null;
			});
			services.Add(enterConfigService, () =>
			{
				return writePasswordService;
			});
			services.Add(writePasswordService, () =>
			{
				return writeFBlockService;
			});
			services.Add(writeFBlockService, () =>
			{
				return exitConfigService;
			});
			services.Add(exitConfigService, () =>
			{
				return null;
			});

			actions.Add(confirmEnterConfigService, () => { confirmEnterConfigService.StartService(); });
			actions.Add(enterConfigService, () => { enterConfigService.StartService(_GaldeNoClient); });
			actions.Add(writePasswordService, () => { writePasswordService.StartService(_GaldeNoClient); });
			actions.Add(writeFBlockService, () => { writeFBlockService.StartService(_GaldeNoClient); });
			actions.Add(exitConfigService, () => { exitConfigService.StartService(_GaldeNoClient); });

			return CommProgress<object>.ExecServices2(confirmEnterConfigService, services, actions, () => { return null; });
		}

		#region Network

		/// <summary>
		/// Builds the network-settings write from the project's Ethernet properties. Protocol 8 and
		/// above gets WriteNetworkSettingsService2 with extra fields; below that the first service
		/// is used. For example, protocol 7 gets the plain service, and 12 gets the second one with
		/// CVE/LVE copied from the project.
		/// </summary>
		private SingleCommandService NetworkSettingsToService(Project project)
		{
			var s = project.EthernetProperties;

			IWriteNetworkSettingsService writeNetworkSettingsService;
			if (NetworkSettingsRead2Supported)
			{
				// The timeout is always written as 5000 ms, whatever the project holds; only the
				// enabled flag comes from the project.
				writeNetworkSettingsService = new WriteNetworkSettingsService2()
				{
					ActuationCode = s.ActuationCode.Value,
					NetworkTimeoutEnabled = s.NetworkTimeout.Enabled,
					QuickSetIPFlag = s.EthernetSettings.QuickSetIPFlag,
					CveEnabled = false, // set from the project's Ethernet settings below, after the other settings
					LveEnabled = false, // set from the project's Ethernet settings below, after the other settings
					NetworkTimeoutMilliseconds = (ushort)5000
				};
			}
			else
			{
				writeNetworkSettingsService = new WriteNetworkSettingsService();
			}

			// These shared fields are set the same way for both service versions.
			writeNetworkSettingsService.EthernetEnabled = s.EthernetSettings.EthernetEnabled;
			writeNetworkSettingsService.LinkOption = s.EthernetSettings.LinkOption;
			// IPAddress, NetworkMask and GatewayAddress are filled through Copy on objects the
			// service already owns, not by replacing them.
			writeNetworkSettingsService.IPAddress.Copy(s.EthernetSettings.IPAddress);
			writeNetworkSettingsService.NetworkMask.Copy(s.EthernetSettings.SubnetMask);
			writeNetworkSettingsService.GatewayAddress.Copy(s.EthernetSettings.GatewayAddress);
			writeNetworkSettingsService.ModbusSettings.SwapCharacterBytes = s.ModbusSettings.SwapCharacterBytes;
			writeNetworkSettingsService.ModbusSettings.NumericalFormat32Bit = s.ModbusSettings.NumericalFormat32Bit;
			writeNetworkSettingsService.EIPSettings.SwapCharacterBytes = s.EIPPCCCSettings.SwapCharacterBytes;
			writeNetworkSettingsService.EIPSettings.StringLengthType = s.EIPPCCCSettings.StringLengthType;
			writeNetworkSettingsService.EIPSettings.NumericalFormat32Bit = s.EIPPCCCSettings.NumericalFormat32Bit;
			if (writeNetworkSettingsService is WriteNetworkSettingsService2 writeNetworkSettingsService2)
			{
				writeNetworkSettingsService2.CveEnabled = s.EthernetSettings.CveEnabled;
				writeNetworkSettingsService2.LveEnabled = s.EthernetSettings.LveEnabled;
			}

			// Both concrete types are returned through SingleCommandService so the chains can
			// store and start them uniformly.
			return (SingleCommandService)writeNetworkSettingsService;
		}

		/// <summary>
		/// Reads settings synchronously and, on success, writes them into NetworkProperties and
		/// returns them. Each path starts from Project.DefaultEthernetProperties and overlays what
		/// the device reported. On failure the selector never runs, so NetworkProperties and the
		/// Profinet properties keep their old values.
		/// </summary>
		public ServiceResult<Owner> NetworkSettingsReadProperties()
		{
			if (NetworkSettingsRead2Supported)
			{
				var service = new ReadNetworkSettingsService2();
				return ExecuteServiceResult<Owner, ReadNetworkSettingsService2>(service, s =>
				{
					var ownerCopy = Project.DefaultEthernetProperties;
					s.ApplyToEthernetSettings(ownerCopy);
					// Only the second service reports Profinet data; the first path leaves both
					// Profinet properties unchanged.
					ProfinetDeviceName = s.ProfinetDeviceName;
					ProfinetEnabled = s.ProfinetEnabled;
					// NetworkProperties gets the result of CreateCopy, while the caller gets
					// ownerCopy itself.
					NetworkProperties = ownerCopy.CreateCopy();
					return ownerCopy;
				});
			}

			var service2 = new ReadNetworkSettingsService();
			return ExecuteServiceResult<Owner, ReadNetworkSettingsService>(service2, s =>
			{
				var ownerCopy = Project.DefaultEthernetProperties;
				s.ApplyToEthernetSettings(ownerCopy);
				NetworkProperties = ownerCopy.CreateCopy();
				return ownerCopy;
			});
		}

		/// <summary>
		/// On success the name is also written into NetworkProperties.EthernetSettings, so
		/// NetworkProperties must already be set.
		/// </summary>
		public ServiceResult<string> ReadControllerName()
		{
			ReadNetworkControllerNameService service = new ReadNetworkControllerNameService();
			return ExecuteServiceResult<string, ReadNetworkControllerNameService>(service, s =>
			{
				NetworkProperties.EthernetSettings.ControllerName = service.ControllerName; 
				return service.ControllerName;
			});
		}

		/// <summary>
		/// Like ReadControllerName: the MAC address is stored in NetworkProperties.EthernetSettings
		/// as well as returned.
		/// </summary>
		public ServiceResult<MACAddress> ReadMacAddress()
		{
			ReadMACAddressService service = new ReadMACAddressService();
			return ExecuteServiceResult<MACAddress, ReadMACAddressService>(service, s =>
			{
				NetworkProperties.EthernetSettings.MacAddress = service.MACAddress;
				return service.MACAddress;
			});
		}

		/// <summary>
		/// Returns only the SystemStatusData part of the service.
		/// </summary>
		public ServiceResult<DataCmdGSS> ReadSystemStatus()
		{
			var service = new ReadSystemStatusService();
			return ExecuteServiceResult<DataCmdGSS, ReadSystemStatusService>(service, s => service.SystemStatusData);
		}

		/// <summary>
		/// For example, protocol 7 gives false and 8 gives true.
		/// </summary>
		public bool NetworkSettingsRead2Supported
		{
			get { return _protocolId >= 8; }
		}

		/// <summary>
		/// Both conditions are needed. Protocol 12 without Ethernet gives false, and so does
		/// Ethernet at protocol 11. This gate decides whether the chains include the
		/// controller-name and flex-block steps.
		/// </summary>
		public bool CveLveSupported
		{
			get { return _protocolId >= 12 && _modelInformation.BaseModuleInformation.ModuleDescriptor.HasEthernet; }
		}

		/// <summary>
		/// Starts false in the constructor; nothing else in this class reads or writes it.
		/// </summary>
		public bool ReceiveNetworkDone { get; set; }

		/// <summary>
		/// Blocks the calling thread until the service raises ServiceFinished, with no timeout on
		/// the wait. The handler is attached before the start, so a service that finishes
		/// synchronously inside StartService is still seen. The result is built from the service's
		/// CompletionInfo after the wait.
		/// </summary>
		public static ServiceResult ExecService<TService>(TService service, Client galdeNoClient) where TService : ControllerService
		{
			bool success = false;
			// One event per call, set from the finish handler on whatever thread raises it.
			ManualResetEvent mre = new ManualResetEvent(false);
			EventHandler<BaseServiceEventArgs> serviceFinished;
			serviceFinished = (s, e) =>
			{
				if (e.Service.CompletionInfo.IsError)
				{
					success = false;
				}
				else
				{
					success = true;
				}
				mre.Set();
			};
			service.ServiceFinished += serviceFinished;
			service.StartService(galdeNoClient);
			mre.WaitOne();
			
			// Detaching keeps the service from holding a reference to this call's handler once it
			// has returned.
			service.ServiceFinished -= serviceFinished;
			
			return new ServiceResult(service.CompletionInfo);
		}

		/// <summary>
		/// Instance shortcut that always uses the device's current client.
		/// </summary>
		private ServiceResult<TRet> ExecuteServiceResult<TRet, TService>(TService service, Func<TService, TRet> getResult) where TService : ControllerService
		{
			return ExecuteServiceResult<TRet, TService>(service, getResult, _GaldeNoClient);
		}

		/// <summary>
		/// Runs the service synchronously and applies the selector only on success. On failure
		/// ReturnValue is default(TRet), for example null for a service type or 0 for uint,
		/// alongside the failing completion info.
		/// </summary>
		private static ServiceResult<TRet> ExecuteServiceResult<TRet, TService>(TService service, Func<TService, TRet> getResult, Client clientInstance) where TService : ControllerService
		{
			ServiceResult serviceResult = ExecService(service, clientInstance);
			TRet retval = default(TRet);
			if (serviceResult.Success)
			{
				retval = getResult.Invoke(service);
			}
			return new ServiceResult<TRet>(serviceResult, retval);
		}

		/// <summary>
		/// Resolves which user a password belongs to and checks the demanded rights. When no
		/// settings are passed, they are read from the device first, with an extra gate for factory
		/// reset. A wrong password yields INCORRECT_PASSWORD. A known user lacking any demanded
		/// right yields INSUFFICIENT_PRIVILEDGE. The results below carry a synthetic enter-config
		/// Success completion, so ServiceResult success alone does not mean access was granted.
		/// </summary>
		public ServiceResult<PasswordResults> CheckPassword(PasswordDemandType demandTypes, string password, ReadPasswordSettingsService passwordInfo = null)
		{
			bool viewConfigurationAllowed = false;
			bool changeConfigurationAllowed = false;
			bool changeNetworkSettingsAllowed = false;

			// Settings passed in by the caller skip the device read, the factory-reset gate and
			// the SetSupportCVELVE call below.
			if (passwordInfo == null)
			{
				var passwordInfoServiceResult = PasswordsRead();
				// The reset gate applies only when the demand equals RESET_FACTORY_DEFAULT
				// exactly, not when it is one of several flags. Only user 1 may proceed: a match
				// on user 2 or 3 is refused, and no match at all is an incorrect password.
				if (demandTypes == PasswordDemandType.RESET_FACTORY_DEFAULT && passwordInfoServiceResult.Success)
				{
					if (passwordInfoServiceResult.ReturnValue.User1.Password.Value != password && passwordInfoServiceResult.ReturnValue.User2.Password.Value != password && passwordInfoServiceResult.ReturnValue.User3.Password.Value != password)
					{
						return new ServiceResult<PasswordResults>(passwordInfoServiceResult, PasswordResults.INCORRECT_PASSWORD);
					}
					// we should not allow user 2/3 to continue
					if (passwordInfoServiceResult.ReturnValue.User2.Password.Value == password || passwordInfoServiceResult.ReturnValue.User3.Password.Value == password)
					{
						return new ServiceResult<PasswordResults>(passwordInfoServiceResult, PasswordResults.INSUFFICIENT_PRIVILEDGE);
					}
				}
				else if (!passwordInfoServiceResult.Success)
				{
					// A failed read is reported as insufficient privilege, carrying the read's own
					// failure info.
					return new ServiceResult<PasswordResults>(passwordInfoServiceResult, PasswordResults.INSUFFICIENT_PRIVILEDGE);
				}
				passwordInfo = passwordInfoServiceResult.ReturnValue;
				// The flag depends on this instance's protocol id; for example, 12 or more turns
				// CVE/LVE support on.
				passwordInfo.SetSupportCVELVE(_protocolId >= 12);
			}

			// null means the password matched no user.
			int? user = passwordInfo.GetUser(password);
			var completionInfo = new ServiceCompletionInfo(ServiceType.CONFIGURATION_MODE_ENTER, ServiceCompletionType.Success, ResultCode.ssSUCCESS);
			if (user == null) // if wrong password for all users
			{
				return new ServiceResult<PasswordResults>(completionInfo, PasswordResults.INCORRECT_PASSWORD);
			}

			// since we got a hit, the user will have the right to switch in things
			if (user == PasswordsBase.USER_FACTORY)
			{
				viewConfigurationAllowed = true;
				changeConfigurationAllowed = true;
				changeNetworkSettingsAllowed = true;
				// When the RootVM brand check is true, the factory user keeps view rights but
				// loses both change rights.
				if (RootVM.IsGardanixBrand())
				{
					viewConfigurationAllowed = true;
					changeConfigurationAllowed = false;
					changeNetworkSettingsAllowed = false;
				}

			}
			
			// User 1 always gets every right. User 2 and 3 take their three flags from the stored
			// settings.
			if (user == PasswordsBase.USER_1)
			{
				viewConfigurationAllowed = true;
				changeConfigurationAllowed = true;
				changeNetworkSettingsAllowed = true;
				// Set only here; a CHANGE_CONFIG demand combined with any other flag leaves
				// IsUser1 false.
				IsUser1 = demandTypes == PasswordDemandType.CHANGE_CONFIG;
			}
			else if (user == PasswordsBase.USER_2)
			{
				viewConfigurationAllowed = passwordInfo.User2.AllowViewConfiguration;
				changeConfigurationAllowed = passwordInfo.User2.AllowChangeConfiguration;
				changeNetworkSettingsAllowed = passwordInfo.User2.AllowChangeNetworkSettings;
			}
			else if (user == PasswordsBase.USER_3)
			{
				viewConfigurationAllowed = passwordInfo.User3.AllowViewConfiguration;
				changeConfigurationAllowed = passwordInfo.User3.AllowChangeConfiguration;
				changeNetworkSettingsAllowed = passwordInfo.User3.AllowChangeNetworkSettings;
			}

			// DEMAND_USER1 is satisfied only by user 1 or the factory user. It is checked before
			// the individual rights, so user 2 is refused here even with all rights allowed.
			if (demandTypes.HasFlag(PasswordDemandType.DEMAND_USER1))
			{
				if (user != PasswordsBase.USER_1 && user != PasswordsBase.USER_FACTORY)
				{
					return new ServiceResult<PasswordResults>(completionInfo, PasswordResults.INSUFFICIENT_PRIVILEDGE);
				}
			}
			// Every demanded flag is checked and any single missing right fails the whole request.
			// For example, user 2 allowed to view but not change, asked for VIEW_CONFIG and
			// CHANGE_CONFIG, gets INSUFFICIENT_PRIVILEDGE.
			bool insufficientRights = false;
			if (demandTypes.HasFlag(PasswordDemandType.VIEW_CONFIG))
			{
				if (viewConfigurationAllowed == false)
				{
					insufficientRights = true;
				}
			}

			if (demandTypes.HasFlag(PasswordDemandType.CHANGE_CONFIG))
			{
				if (changeConfigurationAllowed == false)
				{
					insufficientRights = true;
				}
			}

			if (demandTypes.HasFlag(PasswordDemandType.CHANGE_NETWORK_SETTINGS))
			{
				if (changeNetworkSettingsAllowed == false)
				{
					insufficientRights = true;
				}
			}

			if (insufficientRights)
			{
				return new ServiceResult<PasswordResults>(completionInfo, PasswordResults.INSUFFICIENT_PRIVILEDGE);
			}
			return new ServiceResult<PasswordResults>(completionInfo, PasswordResults.SUCCESS);
		}

		/// <summary>
		/// Chain: confirmation, enter configuration mode, write network settings, then the
		/// controller name when CVE/LVE is supported, then exit. NetworkProperties takes the
		/// project's Ethernet properties only when the exit step is started, so a declined dialog
		/// leaves it unchanged.
		/// </summary>
		public CommProgress<object> SendNetwork(Project project, string configModePassword)
		{
			if (project == null)
			{
				throw new ArgumentNullException("project");
			}
			Dictionary<BaseService, Func<BaseService>> services = new Dictionary<BaseService, Func<BaseService>>();
			Dictionary<BaseService, Action> actions = new Dictionary<BaseService, Action>();

			UserConfirmConfigModeService confirmEnterConfigService = new UserConfirmConfigModeService(MessengerInstance);
			EnterConfigurationModeService enterConfigService = new EnterConfigurationModeService();
			// The network service type depends on the protocol id; see NetworkSettingsToService.
			SingleCommandService writeNetworkService = NetworkSettingsToService(project);
			ExitConfigModeService2 exitConfigService = new ExitConfigModeService2();

			// The name service is always built, but it joins the chain and the action table only
			// when CveLveSupported is true.
			WriteNetworkControllerNameService writeNameService = new WriteNetworkControllerNameService();
			writeNameService.SetControllerName(project.EthernetProperties.EthernetSettings.ControllerName);
			enterConfigService.RequiredPassword.Value = configModePassword;

			services.Add(confirmEnterConfigService, () =>
			{
				return confirmEnterConfigService.ContinueToConfigMode ? (BaseService)enterConfigService : null;
			});
			services.Add(enterConfigService, () => { return writeNetworkService; });
			if (CveLveSupported)
			{
				services.Add(writeNetworkService, () => { return writeNameService; });
				services.Add(writeNameService, () => { return exitConfigService; });
			}
			else
			{
				services.Add(writeNetworkService, () => { return exitConfigService; });
			}
			services.Add(exitConfigService, () => { return null; });

			actions.Add(confirmEnterConfigService, () => { confirmEnterConfigService.StartService(); });
			actions.Add(enterConfigService, () => { enterConfigService.StartService(_GaldeNoClient); });
			actions.Add(writeNetworkService, () => { writeNetworkService.StartService(_GaldeNoClient); });
			if (CveLveSupported)
			{
				actions.Add(writeNameService, () => { writeNameService.StartService(_GaldeNoClient); });
			}
			// The copy happens just before exit starts, so NetworkProperties reflects the settings
			// just written.
			actions.Add(exitConfigService, () => {
				NetworkProperties = project.EthernetProperties.CreateCopy();
				exitConfigService.StartService(_GaldeNoClient); });

			return CommProgress<object>.ExecServices2(confirmEnterConfigService, services, actions, () => { return null; });
		}

		#endregion

		#region Config download

		/// <summary>
		/// Writes a factory-default state without the confirmation dialog: the chain starts at
		/// entering configuration mode. The order is passwords, then, on Ethernet models, either
		/// flex-block reset, controller name and network settings, or network settings alone.
		/// Configuration and notes follow, then a read-back and exit. The result is built from the
		/// read-back with no flex block.
		/// </summary>
		public CommProgress<BinaryProject> SendFactoryConfig(BinaryProject binProj, string configModePwd)
		{
			if (binProj == null)
			{
				throw new ArgumentNullException("binProj");
			}
			Dictionary<BaseService, Func<BaseService>> services = new Dictionary<BaseService, Func<BaseService>>();
			Dictionary<BaseService, Action> actions = new Dictionary<BaseService, Action>();

			EnterConfigurationModeService enterConfigService = new EnterConfigurationModeService();
			ConfigWriteToControllerService writeConfigService = new ConfigWriteToControllerService();
			ConfigReadFromControllerService readConfirmedConfigService = new ConfigReadFromControllerService();
			WritePasswordSettingsService writePasswordService = new WritePasswordSettingsService();
			WriteNetworkSettingsService2 writeNetworkService = new WriteNetworkSettingsService2();
			ExitConfigModeService2 exitConfigService = new ExitConfigModeService2();
		    WriteNetworkControllerNameService controllerNameService = new WriteNetworkControllerNameService();
		    // The controller name is written as the empty string.
		    controllerNameService.SetControllerName("");

            // resetFIEnableInfo
            FlexBlock1 flexBlock1 = new FlexBlock1();
		    // The default flex block 1 is prepared in memory. Its CRC is computed over the default
		    // buffer, stored, written into the buffer and copied into the info.
		    flexBlock1.InitBlock1Buffer();
            FlexBlockInfo fBlockInfo = new FlexBlockInfo();
            fBlockInfo.BlockId = 1;
            fBlockInfo.Size = (uint)FlexBlock1.FLEX_BLOCK_1_SIZE;
            fBlockInfo.PageSize = FlexBlock1.FLEX_BLOCK_1_PAGE_SIZE;
            fBlockInfo.PageCnt = FlexBlock1.FLEX_BLOCK_1_PAGE_CNT;
            fBlockInfo.BlockItemId = 0;
            flexBlock1.MakeDefaultFlexBlock1Buffer();
            // The CRC must be computed after MakeDefaultFlexBlock1Buffer so that it covers the
            // default contents.
            flexBlock1.CRC = flexBlock1.Calc_crc;
            flexBlock1.WriteCrcOnly();
            fBlockInfo.Crc = flexBlock1.CRC;
            // The info handed to the reset service carries BlockId 0xFF, replacing the 1 set
            // above, together with the size, page values and CRC of block 1.
            fBlockInfo.BlockId = 0xFF;
		    ResetFlexBlockService resetFlexService = new ResetFlexBlockService();
		    resetFlexService.SetFlexBlockInfo(fBlockInfo);

			enterConfigService.RequiredPassword.Value = configModePwd;

			// The password write always comes right after entering configuration mode.
			services.Add(enterConfigService, () =>
			{
				return  writePasswordService;
			});

			// Ethernet-less models skip every network step and go straight from passwords to the
			// configuration write.
			if (ModelInfo.HasEthernet)
			{
				if (CveLveSupported)
				{
					services.Add(writePasswordService, () => { return resetFlexService; });
                    services.Add(resetFlexService, () => { return controllerNameService; });
					services.Add(controllerNameService, () => { return writeNetworkService; });
				}
				else
				{
					services.Add(writePasswordService, () => { return writeNetworkService; });
				}
				services.Add(writeNetworkService, () => { return writeConfigService; });
			}
			else
			{
				services.Add(writePasswordService, () => { return writeConfigService; });
			}

			// The read-back after the write supplies the chain's result.
			services.Add(writeConfigService, () => { return readConfirmedConfigService; });
			services.Add(readConfirmedConfigService, () => { return exitConfigService; });
			services.Add(exitConfigService, () =>
			{
				return null;
			});

			// Actions are added under the same Ethernet and CVE/LVE conditions as the steps above,
			// so each step in the chain has a start action.
			actions.Add(enterConfigService, () => { enterConfigService.StartService(_GaldeNoClient); });
			actions.Add(writePasswordService, () => { writePasswordService.StartService(_GaldeNoClient); });
			if (ModelInfo.HasEthernet)
			{
				actions.Add(writeNetworkService, () => { writeNetworkService.StartService(_GaldeNoClient); });
				if (CveLveSupported)
				{
                    actions.Add(resetFlexService, () => { resetFlexService.StartService(_GaldeNoClient); });
				    actions.Add(controllerNameService, () => { controllerNameService.StartService(_GaldeNoClient); });

				}
			}
			actions.Add(writeConfigService, () => { writeConfigService.StartService(_GaldeNoClient); });
			actions.Add(readConfirmedConfigService, () => { readConfirmedConfigService.StartService(_GaldeNoClient); });
			actions.Add(exitConfigService, () => { exitConfigService.StartService(_GaldeNoClient); });


			// The payloads are set after the chain is described but before ExecServices2 runs, so
			// they are in place when the write step starts.
			writeConfigService.SetConfiguation(binProj.ConfigurationCRC, binProj.ConfigurationToByteArray(), (uint)binProj.ConfigurationLength);
			writeConfigService.SetNotes(binProj.NotesCRC, binProj.NotesToByteArray(), (uint)binProj.NotesLength);

			writePasswordService.RequiredPassword.Value = configModePwd;
            // Fixed factory passwords for all three users. Users 2 and 3 get every right.
            writePasswordService.User1.Password.Value = "1901";
			writePasswordService.User2.Password.Value = "1902";
			writePasswordService.User2.AllowChangeConfiguration = true;
			writePasswordService.User2.AllowChangeNetworkSettings = true;
			writePasswordService.User2.AllowViewConfiguration = true;
			writePasswordService.User3.Password.Value = "1903";
			writePasswordService.User3.AllowChangeConfiguration = true;
			writePasswordService.User3.AllowChangeNetworkSettings = true;
			writePasswordService.User3.AllowViewConfiguration = true;

			// Network settings come from Project.DefaultEthernetProperties. Ethernet is enabled,
			// the timeout is disabled at 5000 ms, and CVE and LVE are both off.
			if (ModelInfo.HasEthernet)
			{
				// we need to do network settings
				Owner defaults = Project.DefaultEthernetProperties;

				writeNetworkService.ActuationCode = 0; 
				writeNetworkService.NetworkTimeoutEnabled = false;
				writeNetworkService.NetworkTimeoutMilliseconds = (ushort)5000; // default here has to be 5 seconds on the device, when we then readback this will be actually set
				writeNetworkService.EthernetEnabled = true;
				writeNetworkService.LinkOption = defaults.EthernetSettings.LinkOption;
				writeNetworkService.IPAddress.Copy(defaults.EthernetSettings.IPAddress);
				writeNetworkService.NetworkMask.Copy(defaults.EthernetSettings.SubnetMask);
				writeNetworkService.GatewayAddress.Copy(defaults.EthernetSettings.GatewayAddress);
                writeNetworkService.QuickSetIPFlag = defaults.EthernetSettings.QuickSetIPFlag;
				writeNetworkService.CveEnabled = writeNetworkService.LveEnabled = false;
				writeNetworkService.ModbusSettings.SwapCharacterBytes = defaults.ModbusSettings.SwapCharacterBytes;
				writeNetworkService.ModbusSettings.NumericalFormat32Bit = defaults.ModbusSettings.NumericalFormat32Bit;
				writeNetworkService.EIPSettings.SwapCharacterBytes = defaults.EIPPCCCSettings.SwapCharacterBytes;
				writeNetworkService.EIPSettings.StringLengthType = defaults.EIPPCCCSettings.StringLengthType;
				writeNetworkService.EIPSettings.NumericalFormat32Bit = defaults.EIPPCCCSettings.NumericalFormat32Bit;
			}

			// The result is built from the read-back, with null for the flex block.
			return CommProgress<BinaryProject>.ExecServices2(enterConfigService, services, actions, () =>
			{
                return BinaryProject.CreateFromService(readConfirmedConfigService, null);
           });
		}

		/// <summary>
		/// Writes configuration and notes first, then runs the rule checker and reads the
		/// configuration back. Network, controller name, flex block and password steps, if any,
		/// follow the read-back and come before exit. Password steps need both
		/// RootVM.DeviceVM.NeedSetPassword and sendPassword; network steps need sendNetwork. The
		/// result comes from the read-back with no flex block.
		/// </summary>
		public CommProgress<BinaryProject> SendBinaryConfig1(BinaryProject binProj, string configModePwd, bool sendNetwork, bool sendPassword)
		{
			if (binProj == null)
			{
				throw new ArgumentNullException("binProj");
			}
			Dictionary<BaseService, Func<BaseService>> services = new Dictionary<BaseService, Func<BaseService>>();
			Dictionary<BaseService, Action> actions = new Dictionary<BaseService, Action>();

			UserConfirmConfigModeService confirmEnterConfigService = new UserConfirmConfigModeService(MessengerInstance);
			EnterConfigurationModeService enterConfigService = new EnterConfigurationModeService();
			ConfigWriteToControllerService writeConfigService = new ConfigWriteToControllerService();
			RunRuleCheckerService runRuleCheckerService = new RunRuleCheckerService();
			ConfigReadFromControllerService readConfirmedConfigService = new ConfigReadFromControllerService();
			ExitConfigModeService2 exitConfigService = new ExitConfigModeService2();
			WritePasswordSettingsService writePasswordService = new WritePasswordSettingsService();
			WriteNetworkSettingsService2 writeNetworkService = new WriteNetworkSettingsService2();
		    WriteFlexBlockService writefBlock1Service = new WriteFlexBlockService();

		    FlexBlockInfo fBlockInfo = new FlexBlockInfo();
		    // The info starts from the project's flex block 1. An invalid block has its CRC
		    // recomputed and written into its own buffer, so binProj.flexBlock1 is changed by this
		    // call.
		    fBlockInfo.SetInfoFromFlexBlock1(binProj.flexBlock1);

		    if (!binProj.flexBlock1.Validate())
		    {
		        binProj.flexBlock1.Update_CRC();
		        binProj.flexBlock1.WriteCrcOnly();
                fBlockInfo.Crc = binProj.flexBlock1.CRC;
		    }
		    // The flex-block payload is always prepared, but it is only sent when password steps
		    // run on a CVE/LVE-capable device.
		    writefBlock1Service.SetFlexBlock(fBlockInfo, binProj.flexBlock1.BlockData, (uint)FlexBlock1.FLEX_BLOCK_1_SIZE);
			writePasswordService.RequiredPassword.Value = configModePwd;
			writePasswordService.User1.Password.Value = binProj.User1.Password.Value;
			writePasswordService.User2.Password.Value = binProj.User2.Password.Value;
			writePasswordService.User2.AllowChangeConfiguration = binProj.User2.AllowChangeConfiguration;
			writePasswordService.User2.AllowChangeNetworkSettings = binProj.User2.AllowChangeNetworkSettings;
			writePasswordService.User2.AllowViewConfiguration = binProj.User2.AllowViewConfiguration;
			writePasswordService.User3.Password.Value = binProj.User3.Password.Value;
			writePasswordService.User3.AllowChangeConfiguration = binProj.User3.AllowChangeConfiguration;
			writePasswordService.User3.AllowChangeNetworkSettings = binProj.User3.AllowChangeNetworkSettings;
			writePasswordService.User3.AllowViewConfiguration = binProj.User3.AllowViewConfiguration;

			// Network values are copied from the project except the timeout, which is fixed at
			// 5000 ms, and CVE/LVE, which are written as false.
			writeNetworkService.ActuationCode = binProj.EthernetProperties.ActuationCode.Value;
			writeNetworkService.NetworkTimeoutEnabled = binProj.EthernetProperties.NetworkTimeout.Enabled;
			writeNetworkService.NetworkTimeoutMilliseconds = (ushort)5000; // for usb replaced, device do not care what you write here just eprom will be damaged if data is not same!
			writeNetworkService.EthernetEnabled = binProj.EthernetProperties.EthernetSettings.EthernetEnabled;
			writeNetworkService.LinkOption = binProj.EthernetProperties.EthernetSettings.LinkOption;
			writeNetworkService.IPAddress.Copy(binProj.EthernetProperties.EthernetSettings.IPAddress);
			writeNetworkService.NetworkMask.Copy(binProj.EthernetProperties.EthernetSettings.SubnetMask);
			writeNetworkService.GatewayAddress.Copy(binProj.EthernetProperties.EthernetSettings.GatewayAddress);
			writeNetworkService.ModbusSettings.SwapCharacterBytes = binProj.EthernetProperties.ModbusSettings.SwapCharacterBytes;
			writeNetworkService.ModbusSettings.NumericalFormat32Bit = binProj.EthernetProperties.ModbusSettings.NumericalFormat32Bit;
			writeNetworkService.EIPSettings.SwapCharacterBytes = binProj.EthernetProperties.EIPPCCCSettings.SwapCharacterBytes;
			writeNetworkService.EIPSettings.StringLengthType = binProj.EthernetProperties.EIPPCCCSettings.StringLengthType;
			writeNetworkService.EIPSettings.NumericalFormat32Bit = binProj.EthernetProperties.EIPPCCCSettings.NumericalFormat32Bit;
			writeNetworkService.QuickSetIPFlag = binProj.EthernetProperties.EthernetSettings.QuickSetIPFlag;
			writeNetworkService.CveEnabled = false; // service override this so fake it here
			writeNetworkService.LveEnabled = false; // service override this so fake it here
			
			WriteNetworkControllerNameService controllerNameService = new WriteNetworkControllerNameService();
			controllerNameService.SetControllerName(binProj.EthernetProperties.EthernetSettings.ControllerName);

			enterConfigService.RequiredPassword.Value = configModePwd;

			services.Add(confirmEnterConfigService, () =>
			{
				return confirmEnterConfigService.ContinueToConfigMode ? (BaseService)enterConfigService : null;
			});
			services.Add(enterConfigService, () =>
			{
				return writeConfigService;
			});
			services.Add(writeConfigService, () =>
			{
				return runRuleCheckerService;
			});
			services.Add(runRuleCheckerService, () =>
			{
				return readConfirmedConfigService;
			});
			// Four branches pick the tail after the read-back. With network and passwords, the
			// order is network, then name and flex block when CVE/LVE is supported, then
			// passwords. With passwords only, it is flex block when supported, then passwords.
			// With network only, it is network, then name when supported. Otherwise the chain goes
			// straight to exit. For example, sendNetwork true, sendPassword false, protocol 12
			// with Ethernet runs network, then name, then exit.
			if ((sendNetwork && RootVM.DeviceVM.NeedSetPassword) && sendPassword)
			{
				services.Add(readConfirmedConfigService, () =>
				{
					return writeNetworkService;
				});
				if (CveLveSupported)
				{
					services.Add(writeNetworkService, () => { return controllerNameService; });
					services.Add(controllerNameService, () => { return writefBlock1Service; });
					services.Add(writefBlock1Service, () => { return writePasswordService; });
				}
				else
				{
					services.Add(writeNetworkService, () => { return writePasswordService; });
				}
				services.Add(writePasswordService, () => { return exitConfigService; });
			}
			else if (RootVM.DeviceVM.NeedSetPassword && sendPassword)
			{
				if (CveLveSupported)
				{
                    services.Add(readConfirmedConfigService, () => { return writefBlock1Service; });
				    services.Add(writefBlock1Service, () => { return writePasswordService; });
				}
				else
				{
				    services.Add(readConfirmedConfigService, () => { return writePasswordService; });
				}
				services.Add(writePasswordService, () => { return exitConfigService; });
			}
			else if (sendNetwork)
			{
				services.Add(readConfirmedConfigService, () =>
				{
					return writeNetworkService;
				});
				if (CveLveSupported)
				{
					services.Add(writeNetworkService, () => { return controllerNameService; });
					services.Add(controllerNameService, () => { return exitConfigService; });
				}
				else
				{
					services.Add(writeNetworkService, () => { return exitConfigService; });
				}
			}
			else
			{
				// Neither network nor password steps: the read-back goes directly to exit.
				services.Add(readConfirmedConfigService, () => { return exitConfigService; });
			}

			services.Add(exitConfigService, () => { return null; });

			actions.Add(confirmEnterConfigService, () => { confirmEnterConfigService.StartService(); });
			actions.Add(enterConfigService, () => { enterConfigService.StartService(_GaldeNoClient); });
			actions.Add(writeConfigService, () => { writeConfigService.StartService(_GaldeNoClient); });
			actions.Add(runRuleCheckerService, () => { runRuleCheckerService.StartService(_GaldeNoClient); });
			actions.Add(readConfirmedConfigService, () => { readConfirmedConfigService.StartService(_GaldeNoClient); });
			// These start actions follow the same flags as the branches above, read again from
			// RootVM at this point.
			if (sendNetwork)
			{
				actions.Add(writeNetworkService, () => { writeNetworkService.StartService(_GaldeNoClient); });
				if (CveLveSupported)
				{
					actions.Add(controllerNameService, () => { controllerNameService.StartService(_GaldeNoClient); });
				}
			}
			if (RootVM.DeviceVM.NeedSetPassword && sendPassword)
			{
				actions.Add(writePasswordService, () => { writePasswordService.StartService(_GaldeNoClient); });
				if (CveLveSupported)
				{
					actions.Add(writefBlock1Service, () => { writefBlock1Service.StartService(_GaldeNoClient); });
				}
			}
			actions.Add(exitConfigService, () => { exitConfigService.StartService(_GaldeNoClient); });

			// Payloads are set before ExecServices2 so the write step sends them.
			writeConfigService.SetConfiguation(binProj.ConfigurationCRC, binProj.ConfigurationToByteArray(), (uint)binProj.ConfigurationLength);
			writeConfigService.SetNotes(binProj.NotesCRC, binProj.NotesToByteArray(), (uint)binProj.NotesLength);

			return CommProgress<BinaryProject>.ExecServices2(confirmEnterConfigService, services, actions, () =>
			{
				return BinaryProject.CreateFromService(readConfirmedConfigService, null);
		   });
		}

        /// <summary>
        /// Same preparation as SendBinaryConfig1, but any network and password steps run before the
        /// configuration write. CVE and LVE come from the project rather than being forced off. The
        /// result is built from the read-back and binProj.flexBlock1.
        /// </summary>
        public CommProgress<BinaryProject> SendBinaryConfig(BinaryProject binProj, string configModePwd, bool sendNetwork, bool sendPassword)
		{
			if (binProj == null)
			{
				throw new ArgumentNullException("binProj");
			}
			Dictionary<BaseService, Func<BaseService>> services = new Dictionary<BaseService, Func<BaseService>>();
			Dictionary<BaseService, Action> actions = new Dictionary<BaseService, Action>();

			UserConfirmConfigModeService confirmEnterConfigService = new UserConfirmConfigModeService(MessengerInstance);
			EnterConfigurationModeService enterConfigService = new EnterConfigurationModeService();
			ConfigWriteToControllerService writeConfigService = new ConfigWriteToControllerService();
			RunRuleCheckerService runRuleCheckerService = new RunRuleCheckerService();
			ConfigReadFromControllerService readConfirmedConfigService = new ConfigReadFromControllerService();
			ExitConfigModeService2 exitConfigService = new ExitConfigModeService2();
			WritePasswordSettingsService writePasswordService = new WritePasswordSettingsService();
			WriteNetworkSettingsService2 writeNetworkService = new WriteNetworkSettingsService2();

		    WriteFlexBlockService writefBlock1Service = new WriteFlexBlockService();

		    FlexBlockInfo fBlockInfo = new FlexBlockInfo();
		    // As in SendBinaryConfig1, an invalid flex block gets its CRC recomputed and written
		    // back into binProj.flexBlock1 before sending.
		    fBlockInfo.SetInfoFromFlexBlock1(binProj.flexBlock1);

            if (!binProj.flexBlock1.Validate())
            {
                binProj.flexBlock1.Update_CRC();
                binProj.flexBlock1.WriteCrcOnly();
                fBlockInfo.Crc = binProj.flexBlock1.CRC;
            }
            writefBlock1Service.SetFlexBlock(fBlockInfo, binProj.flexBlock1.BlockData, (uint)FlexBlock1.FLEX_BLOCK_1_SIZE);

			writePasswordService.RequiredPassword.Value = configModePwd;
			writePasswordService.User1.Password.Value = binProj.User1.Password.Value;
			writePasswordService.User2.Password.Value = binProj.User2.Password.Value;
			writePasswordService.User2.AllowChangeConfiguration = binProj.User2.AllowChangeConfiguration;
			writePasswordService.User2.AllowChangeNetworkSettings = binProj.User2.AllowChangeNetworkSettings;
			writePasswordService.User2.AllowViewConfiguration = binProj.User2.AllowViewConfiguration;
			writePasswordService.User3.Password.Value = binProj.User3.Password.Value;
			writePasswordService.User3.AllowChangeConfiguration = binProj.User3.AllowChangeConfiguration;
			writePasswordService.User3.AllowChangeNetworkSettings = binProj.User3.AllowChangeNetworkSettings;
			writePasswordService.User3.AllowViewConfiguration = binProj.User3.AllowViewConfiguration;

			writeNetworkService.ActuationCode = binProj.EthernetProperties.ActuationCode.Value;
			writeNetworkService.NetworkTimeoutEnabled = binProj.EthernetProperties.NetworkTimeout.Enabled;
			writeNetworkService.NetworkTimeoutMilliseconds = (ushort)5000; // for usb replaced, device do not care what you write here just eprom will be damaged if data is not same!
			writeNetworkService.EthernetEnabled = binProj.EthernetProperties.EthernetSettings.EthernetEnabled;
			writeNetworkService.LinkOption = binProj.EthernetProperties.EthernetSettings.LinkOption;
			writeNetworkService.IPAddress.Copy(binProj.EthernetProperties.EthernetSettings.IPAddress);
			writeNetworkService.NetworkMask.Copy(binProj.EthernetProperties.EthernetSettings.SubnetMask);
			writeNetworkService.GatewayAddress.Copy(binProj.EthernetProperties.EthernetSettings.GatewayAddress);
			writeNetworkService.ModbusSettings.SwapCharacterBytes = binProj.EthernetProperties.ModbusSettings.SwapCharacterBytes;
			writeNetworkService.ModbusSettings.NumericalFormat32Bit = binProj.EthernetProperties.ModbusSettings.NumericalFormat32Bit;
			writeNetworkService.EIPSettings.SwapCharacterBytes = binProj.EthernetProperties.EIPPCCCSettings.SwapCharacterBytes;
			writeNetworkService.EIPSettings.StringLengthType = binProj.EthernetProperties.EIPPCCCSettings.StringLengthType;
			writeNetworkService.EIPSettings.NumericalFormat32Bit = binProj.EthernetProperties.EIPPCCCSettings.NumericalFormat32Bit;
			writeNetworkService.QuickSetIPFlag = binProj.EthernetProperties.EthernetSettings.QuickSetIPFlag;
			writeNetworkService.CveEnabled = binProj.EthernetProperties.EthernetSettings.CveEnabled;
			writeNetworkService.LveEnabled = binProj.EthernetProperties.EthernetSettings.LveEnabled;

			WriteNetworkControllerNameService controllerNameService = new WriteNetworkControllerNameService();
			controllerNameService.SetControllerName(binProj.EthernetProperties.EthernetSettings.ControllerName);

			enterConfigService.RequiredPassword.Value = configModePwd;


			services.Add(confirmEnterConfigService, () =>
			{
				return confirmEnterConfigService.ContinueToConfigMode ? (BaseService)enterConfigService : null;
			});
			// With both network and passwords and CVE/LVE support, the order after entering is
			// flex block, passwords, controller name, network settings. Without support it is
			// passwords, then network. Either way the configuration write follows.
			if ((sendNetwork && RootVM.DeviceVM.NeedSetPassword) && sendPassword)
			{
				if (CveLveSupported)
				{
					services.Add(enterConfigService, () => { return writefBlock1Service; });
					services.Add(writefBlock1Service, () => { return writePasswordService; });
					services.Add(writePasswordService, () => { return controllerNameService; });
					services.Add(controllerNameService, () => { return writeNetworkService; });
				}
				else
				{
					services.Add(enterConfigService, () => { return writePasswordService; });
					services.Add(writePasswordService, () => { return writeNetworkService; });
				}
				services.Add(writeNetworkService, () =>
				{
					return writeConfigService;
				});
			}
			else if (RootVM.DeviceVM.NeedSetPassword && sendPassword && sendNetwork == false)
			{
                if (CveLveSupported)
                {
                    services.Add(enterConfigService, () => { return writefBlock1Service; });
                    services.Add(writefBlock1Service, () => { return writePasswordService; });
                }
			    else
			    {
			        services.Add(enterConfigService, () => { return writePasswordService; });
			    }
				services.Add(writePasswordService, () => { return writeConfigService; });
			}
			else if (sendNetwork)
			{
				services.Add(enterConfigService, () =>
				{
					return writeNetworkService;
				});
				if (CveLveSupported)
				{
					services.Add(writeNetworkService, () => { return controllerNameService; });
					services.Add(controllerNameService, () => { return writeConfigService; });
				}
				else
				{
					services.Add(writeNetworkService, () => { return writeConfigService; });
				}
			}
			else
			{
				// No network or password steps: entering configuration mode leads straight to the
				// configuration write.
				services.Add(enterConfigService, () => { return writeConfigService; });
			}
			// Every branch converges here: configuration write, rule checker, read-back, exit.
			services.Add(writeConfigService, () =>
			{
				return runRuleCheckerService;
			});
			services.Add(runRuleCheckerService, () =>
			{
				return readConfirmedConfigService;
			});
			services.Add(readConfirmedConfigService, () =>
			{
				return exitConfigService;
			});
			services.Add(exitConfigService, () => { return null; });

			actions.Add(confirmEnterConfigService, () => { confirmEnterConfigService.StartService(); });
			actions.Add(enterConfigService, () => { enterConfigService.StartService(_GaldeNoClient); });
			// Actions follow the same flags as the chain; NeedSetPassword is read from RootVM
			// again here.
			if (sendNetwork)
			{
					actions.Add(writeNetworkService, () => { writeNetworkService.StartService(_GaldeNoClient); });
					if (CveLveSupported)
				{
					actions.Add(controllerNameService, () => { controllerNameService.StartService(_GaldeNoClient); });
				}
			}
			if (RootVM.DeviceVM.NeedSetPassword && sendPassword)
			{
				actions.Add(writePasswordService, () => { writePasswordService.StartService(_GaldeNoClient); });
				if (CveLveSupported)
				{
					actions.Add(writefBlock1Service, () => { writefBlock1Service.StartService(_GaldeNoClient); });
				}
			}
			actions.Add(writeConfigService, () => { writeConfigService.StartService(_GaldeNoClient); });
			actions.Add(runRuleCheckerService, () => { runRuleCheckerService.StartService(_GaldeNoClient); });
			actions.Add(readConfirmedConfigService, () => { readConfirmedConfigService.StartService(_GaldeNoClient); });
			actions.Add(exitConfigService, () => { exitConfigService.StartService(_GaldeNoClient); });


			writeConfigService.SetConfiguation(binProj.ConfigurationCRC, binProj.ConfigurationToByteArray(), (uint)binProj.ConfigurationLength);
			writeConfigService.SetNotes(binProj.NotesCRC, binProj.NotesToByteArray(), (uint)binProj.NotesLength);

			// The read-back supplies configuration and notes, and the flex block passed is the
			// project's own, possibly with a recomputed CRC.
			return CommProgress<BinaryProject>.ExecServices2(confirmEnterConfigService, services, actions, () =>
			{
				return BinaryProject.CreateFromService(readConfirmedConfigService, binProj.flexBlock1);
		   });
		}

		//SendConfigtoCT
		public CommProgress<BinaryProject> SendConfig(Project project, bool includeNetworkSettings, Func<BinaryProject, ConfirmVM> fnGetConfirmDialog, string configModePwd)
		{
			// A null project or any build error is refused before any device traffic.
			if (project == null)
			{
				throw new ArgumentNullException("project");
			}
			if (project.BuildErrors.Count > 0)
			{
				throw new ArgumentException("Download not allowed due to build errors");
			}
			// The project is written to XML and read back, and the rest of the method uses the
			// returned project.
			project = new XmlProject(project, new XMLConfigurationWriter()).ToProject(new XMLConfigurationReader());

			// The creation date is set to now on a copy of the project properties, which is then
			// applied, so the binary image carries the download time.
			Owner originalProps = project.ProjectProperties.CreateCopy();
			originalProps.CreationDate.Value = DateTime.Now;
			project.UpdateProjectProperties(originalProps);
			// The binary image used for the write and for the controller name is built after the
			// date update.
			BinaryProject binProj = BinaryProject.CreateFromProject(project);

			Dictionary<BaseService, Func<BaseService>> services = new Dictionary<BaseService, Func<BaseService>>();
			Dictionary<BaseService, Action> actions = new Dictionary<BaseService, Action>();

			UserConfirmConfigModeService confirmEnterConfigService = new UserConfirmConfigModeService(MessengerInstance);
			EnterConfigurationModeService enterConfigService = new EnterConfigurationModeService();
			ConfigWriteToControllerService writeConfigService = new ConfigWriteToControllerService();
			// The network service type depends on the protocol id; see NetworkSettingsToService.
			SingleCommandService writeNetworkService = NetworkSettingsToService(project);
			RunRuleCheckerService runRuleCheckerService = new RunRuleCheckerService();
			ConfigReadFromControllerService readConfigService = new ConfigReadFromControllerService();
			// Uses the messenger field passed to the constructor and the caller's dialog factory.
			UserConfirmService confirmService = new UserConfirmService(_messengerInstance, fnGetConfirmDialog);
			ConfirmConfigurationService confirmConfigService = new ConfirmConfigurationService();
			ConfigReadFromControllerService readConfirmedConfigService = new ConfigReadFromControllerService();
			ExitConfigModeService2 exitConfigService = new ExitConfigModeService2();
			WriteNetworkControllerNameService controllerNameService = new WriteNetworkControllerNameService();
			controllerNameService.SetControllerName(binProj.EthernetProperties.EthernetSettings.ControllerName);

			services.Add(confirmEnterConfigService, () =>
			{
				return confirmEnterConfigService.ContinueToConfigMode ? (BaseService)enterConfigService : null;
			});
			services.Add(enterConfigService, () => { return writeConfigService; });

			// Network settings, with the controller name when CVE/LVE is supported, sit between
			// the configuration write and the rule checker only when includeNetworkSettings is
			// true.
			if (includeNetworkSettings)
			{
				services.Add(writeConfigService, () => { return writeNetworkService; });
				if (CveLveSupported)
				{
					services.Add(writeNetworkService, () => { return controllerNameService; });
				    services.Add(controllerNameService, () => { return runRuleCheckerService; });
				}
				else
				{
				    services.Add(writeNetworkService, () => { return runRuleCheckerService; });
				}
			}
			else
			{
				services.Add(writeConfigService, () => { return runRuleCheckerService; });
			}

			services.Add(runRuleCheckerService, () => { return readConfigService; });
			services.Add(readConfigService, () => { return confirmService; });
			// A cancelled confirmation skips confirming the configuration and the second read, and
			// goes straight to exit. Otherwise the configuration is confirmed and read again.
			services.Add(confirmService, () =>
			{
				return confirmService.ConfirmCancelled ? (BaseService)exitConfigService : (BaseService)confirmConfigService;
			}
			);
			services.Add(confirmConfigService, () => { return readConfirmedConfigService; });
			services.Add(readConfirmedConfigService, () => { return exitConfigService; });
			services.Add(exitConfigService, () => { return null; });

			actions.Add(confirmEnterConfigService, () => { confirmEnterConfigService.StartService(); });
			actions.Add(enterConfigService, () => { enterConfigService.StartService(_GaldeNoClient); });
			actions.Add(writeConfigService, () => { writeConfigService.StartService(_GaldeNoClient); });
			// Added unconditionally, so the network write has a start action even when it is not
			// in the chain.
			actions.Add(writeNetworkService, () => { writeNetworkService.StartService(_GaldeNoClient); });
			if (CveLveSupported)
			{
				actions.Add(controllerNameService, () => { controllerNameService.StartService(_GaldeNoClient); });
			}
			actions.Add(runRuleCheckerService, () => { runRuleCheckerService.StartService(_GaldeNoClient); });
			actions.Add(readConfigService, () => { readConfigService.StartService(_GaldeNoClient); });
			actions.Add(confirmService, () =>
			{
				// The dialog is built from the first read-back, so the user sees what the device
				// actually holds.
				confirmService.StartService(BinaryProject.CreateFromService(readConfigService, null));
			}
			);
			actions.Add(confirmConfigService, () =>
			{
				// The confirm names the configuration the user confirmed: the one read back above.
				confirmConfigService.CRCConfiguration = readConfigService.ConfigurationCRC;
				confirmConfigService.CRCNotes = readConfigService.NotesCRC;
				confirmConfigService.StartService(_GaldeNoClient);
			});
			actions.Add(readConfirmedConfigService, () => { readConfirmedConfigService.StartService(_GaldeNoClient); });
			actions.Add(exitConfigService, () => { exitConfigService.StartService(_GaldeNoClient); });


			// Only the enter step gets the password in this chain.
			enterConfigService.RequiredPassword.Value = configModePwd;

			writeConfigService.SetConfiguation(binProj.ConfigurationCRC, binProj.ConfigurationToByteArray(), (uint)binProj.ConfigurationLength);
			writeConfigService.SetNotes(binProj.NotesCRC, binProj.NotesToByteArray(), (uint)binProj.NotesLength);

			// The result comes from the read after confirmation, paired with the project's flex
			// block.
			return CommProgress<BinaryProject>.ExecServices2(confirmEnterConfigService, services, actions, () =>
			 {
				 return BinaryProject.CreateFromService(readConfirmedConfigService, binProj.flexBlock1);
			 });
		}
		#endregion

		public ServiceResult<IEnumerable<FaultLogRecord>> FaultLogRead()
		{
			ReadFaultLogService service = new ReadFaultLogService();
			// ToArray takes a snapshot of the records at completion, so later changes to the
			// service's list do not show through the returned sequence.
			return ExecuteServiceResult<IEnumerable<FaultLogRecord>, ReadFaultLogService>(service, s => s.LogRecords.ToArray().AsEnumerable());
		}

		public ServiceResult<IEnumerable<ConfigurationLogRecord>> ConfigLogRead()
		{
			ReadConfigurationLogService service = new ReadConfigurationLogService();
			return ExecuteServiceResult<IEnumerable<ConfigurationLogRecord>, ReadConfigurationLogService>(service, s => s.LogRecords.ToArray().AsEnumerable());
		}

		/// <summary>
		/// Runs the same service and selector as ConfigLogRead.
		/// </summary>
		public ServiceResult<IEnumerable<ConfigurationLogRecord>> ConfigurationLogRead()
		{
			ReadConfigurationLogService service = new ReadConfigurationLogService();
			return ExecuteServiceResult<IEnumerable<ConfigurationLogRecord>, ReadConfigurationLogService>(service, s => s.LogRecords.ToArray().AsEnumerable());
		}

		/// <summary>
		/// Returns only the completion info, since there is nothing to read back.
		/// </summary>
		public ServiceResult FaultLogClear()
		{
			return ExecService(new ClearFaultLogService(), _GaldeNoClient);
		}

		/// <summary>
		/// The reset type is set before the synchronous start; the result carries only the
		/// completion info.
		/// </summary>
		public ServiceResult ResetSystem(MicrosResetType type)
		{
			SystemResetService service = new SystemResetService();
			service.SetResetType(type);
			return ExecService(service, _GaldeNoClient);
		}

		public ServiceResult<ControlModeType> ReadControllerStatus()
		{
			ReadControllerStatusService service = new ReadControllerStatusService();
			return ExecuteServiceResult<ControlModeType, ReadControllerStatusService>(service, s => s.ControlMode);
		}

		/// <summary>
		/// A single-step chain through ExecServices rather than ExecServices2. The tuple's function
		/// returns the service and its action starts it. The result is built from the read buffers,
		/// sizes and CRCs of configuration and notes.
		/// </summary>
		public CommProgress<BinaryProject> ReadConfig()
		{
			ConfigReadFromControllerService readConfigService = new ConfigReadFromControllerService();
			var services = new Tuple<Func<BaseService>, Action>(() => { return readConfigService; }, () => { readConfigService.StartService(_GaldeNoClient); });
			return CommProgress<BinaryProject>.ExecServices(
				new Tuple<Func<BaseService>, Action>[] { services },
				() => new BinaryProject(readConfigService.ConfigurationBuffer, readConfigService.ConfigurationBufferSize, readConfigService.ConfigurationCRC, readConfigService.NotesBuffer, readConfigService.NotesBufferSize, readConfigService.NotesCRC)
			);
		}

		public ServiceResult<FlashControllerLedService> FlashControllerLed()
		{
			FlashControllerLedService service = new FlashControllerLedService();
			return ExecuteServiceResult<FlashControllerLedService, FlashControllerLedService>(service, s => s);
		}

		/// <summary>
		/// Uses the stored protocol id; the result is returned but does not replace ModelInfo.
		/// </summary>
		public ServiceResult<ReadModelInformationService> ReadDeviceInformation()
		{
			ReadModelInformationService service = new ReadModelInformationService(_protocolId);
			return ExecuteServiceResult<ReadModelInformationService, ReadModelInformationService>(service, s => s);
		}

		/// <summary>
		/// ReadConfigInfo uses the same service but returns the whole service instead of only the
		/// CRC.
		/// </summary>
		public ServiceResult<uint> ReadCRC()
		{
			ReadConfigCRCService service = new ReadConfigCRCService();
			return ExecuteServiceResult<uint, ReadConfigCRCService>(service, s => s.CRC);
		}

		public ServiceResult<uint> ReadSerialNumber()
		{
			ReadSerialNumberService service = new ReadSerialNumberService();
			return ExecuteServiceResult<uint, ReadSerialNumberService>(service, s => s.SerialNumber);
		}

		public ServiceResult<ReadConfigCRCService> ReadConfigInfo()
		{
			ReadConfigCRCService service = new ReadConfigCRCService();
			return ExecuteServiceResult<ReadConfigCRCService, ReadConfigCRCService>(service, s => s);
		}

		#region ISD
		/// <summary>
		/// Passes the client explicitly, which behaves like the instance overload. The channel is
		/// set before the start.
		/// </summary>
		public ServiceResult<ReadIsdService> ReadIsdChainInfo(uint channel)
		{
			ReadIsdService service = new ReadIsdService() { Channel = channel };
			return ExecuteServiceResult<ReadIsdService, ReadIsdService>(service, s => s, _GaldeNoClient);
		}

		public ServiceResult<ReadIsdService2> ReadIsdChainInfo2(uint channel)
		{
			ReadIsdService2 service = new ReadIsdService2() { Channel = channel };
			return ExecuteServiceResult<ReadIsdService2, ReadIsdService2>(service, s => s, _GaldeNoClient);
		}

		/// <summary>
		/// Finishes synchronously inside StartService with UnableToExecute and
		/// ssPARAMETER_NOT_ALLOWED.
		/// </summary>
		private class FailService : BaseService
		{
			public FailService() : base(ServiceType.SERVICE_UNKNOWN) { }
			public void StartService()
			{
				SetCompletionInfo(ServiceCompletionType.UnableToExecute, ResultCode.ssPARAMETER_NOT_ALLOWED);
				FireEvent_ServiceFinished();
			}
		}

		/// <summary>
		/// Reports running at once and finishes with Success about 7 seconds later, when the
		/// delayed queue releases its single entry.
		/// </summary>
		private class SlowService : BaseService, IServiceProgress
		{
			public event EventHandler<BaseServiceProgressEventArgs> ServiceProgress;
			public event EventHandler<BaseServiceTaskInfoEventArgs> ServiceTaskInfo;
			private DelayedEventQueue _queue;

			public SlowService() : base(ServiceType.SERVICE_UNKNOWN) { }
			public void StartService()
			{
				// A new queue is made on each start, holding one entry with a 7-second delay.
				_queue = new DelayedEventQueue("", TimeSpan.FromSeconds(7));
				_queue.DeQueued += _queue_DeQueued;
				_queue.Enqueue(this, new EventArgs());
				IsServiceRunning = true;
			}

			private void _queue_DeQueued(object sender, EventArgs e)
			{
				IsServiceRunning = false;
				SetCompletionInfo(ServiceCompletionType.Success, ResultCode.ssSUCCESS);
				FireEvent_ServiceFinished();
			}
		}

		/// <summary>
		/// Dialog step at the head of most chains. StartService shows ContinueConfigVM through the
		/// messenger and returns. The service finishes only when the dialog requests close, and its
		/// ContinueToConfigMode decides whether the chain goes on.
		/// </summary>
		public class UserConfirmConfigModeService : BaseService
		{
			IMessenger _messenger;
			/// <summary>
			/// Starts true and is overwritten when the dialog closes.
			/// </summary>
			bool _continueToConfigMode = true;

			public UserConfirmConfigModeService(IMessenger messenger)
				: base(ServiceType.USER_CONFIRM_ENTER_CONFIG)
			{
				_messenger = messenger;
			}

			public void StartService()
			{
				IsServiceRunning = true;
				ContinueConfigVM dialogVM = new ContinueConfigVM();
				dialogVM.RequestClose += new EventHandler(dialogVM_RequestClose);
				// The dialog message is sent inside Invoke; the close handler was attached before
				// sending, so a quick close is still observed.
				Invoke(() => { _messenger.Send(new ShowDialogMessage(dialogVM)); });
			}

			private void dialogVM_RequestClose(object sender, EventArgs e)
			{
				ContinueConfigVM dialog = (ContinueConfigVM)sender;
				ContinueToConfigMode = dialog.DidContinue;
				IsServiceRunning = false;
				// A declined dialog finishes as UserQuit, still with ssSUCCESS, and the chain's
				// next function returns null for it.
				SetCompletionInfo(ContinueToConfigMode ? ServiceCompletionType.Success : ServiceCompletionType.UserQuit, ResultCode.ssSUCCESS);
				FireEvent_ServiceFinished();
			}

			public bool ContinueToConfigMode
			{
				get { return _continueToConfigMode; }
				protected set
				{
					// PropertyChanged is raised only on an actual change.
					if (_continueToConfigMode != value)
					{
						_continueToConfigMode = value;
						FireEvent_PropertyChanged("ContinueToConfigMode");
					}
				}
			}
		}

		/// <summary>
		/// Confirmation step in SendConfig. It always finishes with Success and reports the user's
		/// choice through ConfirmCancelled instead, which the chain reads to choose between
		/// confirming and exiting.
		/// </summary>
		private class UserConfirmService : BaseService
		{
			IMessenger _messenger;
			/// <summary>
			/// Starts false and becomes true when the dialog closes without confirmation.
			/// </summary>
			bool _confirmCancelled;
			readonly Func<BinaryProject, ConfirmVM> _getConfirmDialog;

			public UserConfirmService(IMessenger messenger, Func<BinaryProject, ConfirmVM> getConfirmDialog)
				: base(ServiceType.USER_CONFIRM)
			{
				_messenger = messenger;
				_getConfirmDialog = getConfirmDialog;
			}

			public void StartService(BinaryProject projectFromController)
			{
				IsServiceRunning = true;
				// The caller's factory builds the dialog from the configuration read back from the
				// device.
				ConfirmVM dialogVM = _getConfirmDialog(projectFromController);
				dialogVM.RequestClose += new EventHandler(dialogVM_RequestClose);
				Invoke(() => { _messenger.Send(new ShowDialogMessage(dialogVM)); });
			}

			private void dialogVM_RequestClose(object sender, EventArgs e)
			{
				ConfirmVM dialog = (ConfirmVM)sender;
				ConfirmCancelled = !dialog.DidConfirm;
				IsServiceRunning = false;
				// Success is reported whether or not the user confirmed.
				SetCompletionInfo(ServiceCompletionType.Success, ResultCode.ssSUCCESS);
				FireEvent_ServiceFinished();
			}

			/// <summary>
			/// PropertyChanged is raised only when the value changes.
			/// </summary>
			public bool ConfirmCancelled
			{
				get { return _confirmCancelled; }
				protected set
				{
					if (_confirmCancelled != value)
					{
						_confirmCancelled = value;
						FireEvent_PropertyChanged("ConfirmCancelled");
					}
				}
			}
		}
		#endregion
	}
}
