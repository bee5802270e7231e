/*
 * Reads a controller's identity and configuration details by sending a chain of commands one at a
 * time, with each reply starting the next send. StartService sends the base-module command. Every
 * reply then arrives in OnCommandCompleted, which uses _State to tell which stage finished and
 * picks the next Start method. The order is: base module; each expansion module, if any were
 * detected; network settings and MAC address, only when the base module has Ethernet; then
 * configuration CRC, name, date and time, author and project name; and last the configuration-info
 * command, when the protocol supports it. A failed send, an error reply or a timeout at any stage
 * stops the service and fires ServiceFinished, and the public properties read straight from the
 * command objects that hold the replies.
 */
using System.Collections.Generic;
using CALVAVO.GaldeNo;
using CALVAVO.Device;
using CALVAVO.Networking;
using CALVAVO.Networking2;

namespace CALVAVO.Model.Services
{
    public class ReadModelInformationService : ControllerService
    {
        /// <summary>
        /// Marks which command is outstanding; each Start method sets it before sending so that
        /// OnCommandCompleted can route the reply to the right case.
        /// </summary>
        public enum StateType
        {
            READING_BASE_MODULE_INFORMATION,
            READING_EXPANSION_MODULE_INFORMATION,
            READING_NETWORK_SETTINGS,
            READING_MAC_ADDRESS,
            READING_CONFIGURATION_CRC,
            READING_CONFIGURATION_NAME,
            READING_CONFIGURATION_DATE_TIME,
            READING_CONFIGURATION_AUTHOR,
            READING_PROJECT_NAME,
            READING_CONFIGURATION_INFO
        }

        #region Member Data

        /// <summary>
        /// The constructor chooses these per protocol: _MDLCommand and _RDNCommand by protocol ID,
        /// and _RCICommand is left null on protocols below CommandRCI.MIN_PROTOCOL_ID_SUPPORTED.
        /// </summary>
        private readonly ICommandMDL _MDLCommand;
        private readonly ICommandRDN _RDNCommand;
        private readonly CommandRCI  _RCICommand;

        /// <summary>
        /// These command objects are created once and resent on every run; the properties below
        /// read their reply fields, so a property reflects the controller only after its stage has
        /// completed.
        /// </summary>
        private readonly CommandXDL          _XDLCommand = new CommandXDL();
        private readonly CommandRDI          _RDICommand = new CommandRDI();
        private readonly CommandRDC          _RDCCommand = new CommandRDC();
        private readonly CommandRCN          _RCNCommand = new CommandRCN();
        private readonly CommandRCD          _RCDCommand = new CommandRCD();
        private readonly CommandRCA          _RCACommand = new CommandRCA();
        private readonly CommandRCP          _RCPCommand = new CommandRCP();
        private StateType                    _State;
        /// <summary>
        /// Holds one entry per expansion-module reply; it is cleared at the start of every run and
        /// handed out as the same list by ExpansionModules.
        /// </summary>
        private readonly List<ModuleInformation> _ExpansionModules = new List<ModuleInformation>();

        private readonly uint _ControllerProtocolId;

        #endregion Member Data

        #region functions

        /// <summary>
        /// Entry stage: it empties the expansion list so a repeated run does not append to the
        /// previous run's modules, then sends the base-module command. The cast relies on the
        /// chosen ICommandMDL type deriving from CommandBase. It returns the send result so that
        /// StartService can report a failed first send directly.
        /// </summary>
        ResultCode StartReadingBaseModuleInformation()
        {
            _State = StateType.READING_BASE_MODULE_INFORMATION;

            _ExpansionModules.Clear();

            ResultCode sendResultCode = SendServiceCommand((CommandBase)_MDLCommand);

            // A failed send never produces a reply, so the service is stopped and finished here
            // instead of in OnCommandCompleted.
            if (ResultCode.SUCCESSFUL != sendResultCode)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                            sendResultCode,
                            PendingCommand);

                FireEvent_ServiceFinished();

                return sendResultCode;
            }

            return ResultCode.SUCCESSFUL;
        }

        /// <summary>
        /// Starts the expansion loop at module index 1; OnCommandCompleted calls
        /// ContinueReadingExpansionModuleInformation for each further module.
        /// </summary>
        void StartReadingExpansionModuleInformation()
        {
            _State = StateType.READING_EXPANSION_MODULE_INFORMATION;

            _XDLCommand.ExpansionModuleIndex = 1;

            ResultCode sendResultCode = SendServiceCommand(_XDLCommand);

            if (ResultCode.SUCCESSFUL != sendResultCode)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                            sendResultCode,
                            PendingCommand);

                FireEvent_ServiceFinished();
            }
        }

        /// <summary>
        /// Leaves _State unchanged so the next reply lands in the expansion case again, and moves
        /// the same command object on to the next module index.
        /// </summary>
        void ContinueReadingExpansionModuleInformation()
        {
            _XDLCommand.ExpansionModuleIndex++;

            ResultCode sendResultCode = SendServiceCommand(_XDLCommand);

            if (ResultCode.SUCCESSFUL != sendResultCode)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                            sendResultCode,
                            PendingCommand);

                FireEvent_ServiceFinished();
            }
        }

        /// <summary>
        /// Sent only when the base module reports Ethernet; its reply leads to the MAC-address
        /// read.
        /// </summary>
        void StartReadingNetworkSettings()
        {
            _State = StateType.READING_NETWORK_SETTINGS;

            ResultCode sendResultCode = SendServiceCommand((CommandBase)_RDNCommand);

            if (ResultCode.SUCCESSFUL != sendResultCode)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                            sendResultCode,
                            PendingCommand);

                FireEvent_ServiceFinished();
            }
        }

        void StartReadingMACAddress()
        {
            _State = StateType.READING_MAC_ADDRESS;

            ResultCode sendResultCode = SendServiceCommand(_RDICommand);

            if (ResultCode.SUCCESSFUL != sendResultCode)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                            sendResultCode,
                            PendingCommand);

                FireEvent_ServiceFinished();
            }
        }

        void StartReadingConfigurationCRC()
        {
            _State = StateType.READING_CONFIGURATION_CRC;

            ResultCode sendResultCode = SendServiceCommand(_RDCCommand);

            if (ResultCode.SUCCESSFUL != sendResultCode)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                            sendResultCode,
                            PendingCommand);

                FireEvent_ServiceFinished();
            }
        }

        void StartReadingConfigurationName()
        {
            _State = StateType.READING_CONFIGURATION_NAME;

            ResultCode sendResultCode = SendServiceCommand(_RCNCommand);

            if (ResultCode.SUCCESSFUL != sendResultCode)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                            sendResultCode,
                            PendingCommand);

                FireEvent_ServiceFinished();
            }
        }

        void StartReadingConfigurationDateTime()
        {
            _State = StateType.READING_CONFIGURATION_DATE_TIME;

            ResultCode sendResultCode = SendServiceCommand(_RCDCommand);

            if (ResultCode.SUCCESSFUL != sendResultCode)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                            sendResultCode,
                            PendingCommand);

                FireEvent_ServiceFinished();
            }
        }

        void StartReadingConfigurationAuthor()
        {
            _State = StateType.READING_CONFIGURATION_AUTHOR;

            ResultCode sendResultCode = SendServiceCommand(_RCACommand);

            if (ResultCode.SUCCESSFUL != sendResultCode)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                            sendResultCode,
                            PendingCommand);

                FireEvent_ServiceFinished();
            }
        }

        void StartReadingProjectName()
        {
            _State = StateType.READING_PROJECT_NAME;

            ResultCode sendResultCode = SendServiceCommand(_RCPCommand);

            if (ResultCode.SUCCESSFUL != sendResultCode)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                            sendResultCode,
                            PendingCommand);

                FireEvent_ServiceFinished();
            }
        }

        /// <summary>
        /// Last stage, reached only when _RCICommand was created for this protocol; its reply
        /// finishes the service.
        /// </summary>
        ResultCode StartReadingConfigInformation()
        {
            _State = StateType.READING_CONFIGURATION_INFO;

            ResultCode sendResultCode = SendServiceCommand(_RCICommand);

            if (ResultCode.SUCCESSFUL != sendResultCode)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                            sendResultCode,
                            PendingCommand);

                FireEvent_ServiceFinished();

                return sendResultCode;
            }

            return ResultCode.SUCCESSFUL;
        }

        /// <summary>
        /// A timeout at any stage ends the whole service, and the remaining stages are not
        /// attempted.
        /// </summary>
        protected override void OnCommandTimedOut()
        {
            StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                        ResultCode.FAILED_COMMAND_TIMED_OUT,
                        PendingCommand);

            FireEvent_ServiceFinished();
        }

        /// <summary>
        /// Drives the sequence: an error reply at any stage ends the service with that result code;
        /// otherwise the current _State decides the next command.
        /// </summary>
        protected override void OnCommandCompleted(ResultCode resultCode)
        {
            if (resultCode != ResultCode.SUCCESSFUL)
            {
                StopService(ServiceCompletionType.FAILED_CONTROLLER_COMMUNCATION_ERROR,
                            resultCode,
                            PendingCommand);

                FireEvent_ServiceFinished();

                return;
            }


            switch (_State)
            {
                case StateType.READING_BASE_MODULE_INFORMATION:

                    // Example: with 0 expansion modules and Ethernet, the next read is network
                    // settings; with 0 modules and no Ethernet, the network and MAC stages are
                    // skipped and the CRC is read.
                    if (_MDLCommand.DetectedExpansionModules > 0)
                    {
                        StartReadingExpansionModuleInformation();
                    }
                    else if (_MDLCommand.BaseModuleInformation.ModuleDescriptor.HasEthernet)
                    {
                        StartReadingNetworkSettings();
                    }
                    else
                    {
                        StartReadingConfigurationCRC();
                    }
                    break;

                case StateType.READING_EXPANSION_MODULE_INFORMATION:

                    // The reply is stored before the count check so that the last module is kept
                    // too.
                    _ExpansionModules.Add(_XDLCommand.ExpansionModuleInformation);

                    // Example with 2 detected modules: after index 1, 1 + 1 > 2 is false, so index
                    // 2 is requested; after index 2, 3 > 2 is true, and the loop ends with 2
                    // entries in the list.
                    if (_XDLCommand.ExpansionModuleIndex + 1 > _MDLCommand.DetectedExpansionModules)
                    {
                        if (_MDLCommand.BaseModuleInformation.ModuleDescriptor.HasEthernet)
                        {
                            StartReadingNetworkSettings();
                        }
                        else
                        {
                            StartReadingConfigurationCRC();
                        }
                    }
                    else
                    {
                        ContinueReadingExpansionModuleInformation();
                    }
                    break;

                case StateType.READING_NETWORK_SETTINGS:

                    StartReadingMACAddress();
                    break;

                case StateType.READING_MAC_ADDRESS:

                    StartReadingConfigurationCRC();
                    break;

                case StateType.READING_CONFIGURATION_CRC:

                    StartReadingConfigurationName();
                    break;

                case StateType.READING_CONFIGURATION_NAME:

                    StartReadingConfigurationDateTime();
                    break;

                case StateType.READING_CONFIGURATION_DATE_TIME:

                    StartReadingConfigurationAuthor();
                    break;

                case StateType.READING_CONFIGURATION_AUTHOR:

                    StartReadingProjectName();
                    break;

                case StateType.READING_PROJECT_NAME:

                    // Protocols below CommandRCI.MIN_PROTOCOL_ID_SUPPORTED have no
                    // configuration-info command, so for them the service finishes after the
                    // project name.
                    if (null == _RCICommand)
                    {
                        StopService(ServiceCompletionType.FINISHED, ResultCode.SUCCESSFUL, null);

                        FireEvent_ServiceFinished();
                    }
                    else
                    {
                        StartReadingConfigInformation();
                    }
                    break;

                case StateType.READING_CONFIGURATION_INFO:

                    StopService(ServiceCompletionType.FINISHED, ResultCode.SUCCESSFUL, null);

                    FireEvent_ServiceFinished();
                    break;

                // Reached only if _State holds a value outside the listed stages.
                default:
                    StopService(ServiceCompletionType.FAILED_SERVICE_INTERNAL_STATE,
                                ResultCode.FAILED_INVALID_SERVICE_STATE,
                                null);

                    FireEvent_ServiceFinished();
                    break;
            }
        }

        /// <summary>
        /// The base start runs first, and if it fails nothing is sent. The returned code covers
        /// only the first send; later stages report through the ServiceFinished event.
        /// </summary>
        public override ResultCode StartService(Client clientInstance)
        {
            ResultCode result = base.StartService(clientInstance);

            if (ResultCode.SUCCESSFUL != result)
            {
                return result;
            }

            result = StartReadingBaseModuleInformation();

            return result;
        }

        /// <summary>
        /// These values come from the first stage and are filled once its reply has arrived.
        /// </summary>
        public ModuleInformation BaseModuleInformation => _MDLCommand.BaseModuleInformation;

        public uint FirmwarePartNumber => _MDLCommand.FirmwarePartNumber;

        public SoftwareVersion MicroCVersion => _MDLCommand.MicroCVersion;

        public SoftwareVersion MicroDVersion => _MDLCommand.MicroDVersion;

        public SoftwareVersion MicroEVersion => _MDLCommand.MicroEVersion;

        public SoftwareVersion2 MicroEVersion2 => _MDLCommand.MicroEVersion2;

        public ushort MasterID => _MDLCommand.BaseModuleInformation.MasterID;

        /// <summary>
        /// Returns the live list, not a copy, so a caller holding it sees it cleared when the
        /// service restarts.
        /// </summary>
        public List<ModuleInformation> ExpansionModules => _ExpansionModules;

        public uint ConfigurationCRC => _RDCCommand.CRC;

        public uint ConfigurationSize => _RDCCommand.ConfigurationSize;

        public bool ConfigurationIsConfirmed => _RDCCommand.ConfigurationConfirmed;

        public bool ConfigurationIsReadable => _RDCCommand.ConfigurationReadable;

        public string ConfigurationName => _RCNCommand.ConfigurationName;

        public string ConfigurationDate => _RCDCommand.ConfigurationDate;

        public string ConfigurationTime => _RCDCommand.ConfigurationTime;

        public string ConfigurationAuthor => _RCACommand.AuthorName;

        public string ProjectName => _RCPCommand.ProjectName;

        /// <summary>
        /// Without configuration-info support, the format ID falls back to the base module's
        /// FormatID.
        /// </summary>
        public ushort ConfigFID => _RCICommand is null
                                       ? _MDLCommand.BaseModuleInformation.FormatID
                                       : _RCICommand.ConfigFormatID;

        /// <summary>
        /// Reads 0 when the protocol has no configuration-info command.
        /// </summary>
        public byte ProfilePad0 => _RCICommand?.ProfilePad0 ?? 0;

        /// <summary>
        /// With configuration info, bit 0 of ProfilePad0 decides: 3 &amp; 1 = 1 gives true and 2
        /// &amp; 1 = 0 gives false. Otherwise IsFacDefault checks the configuration CRC.
        /// </summary>
        public bool IsfactoryDefaultConfig => _RCICommand == (null)
                                                  ? IsFacDefault()
                                                  : (_RCICommand.ProfilePad0 & 1) == 1;

        public bool HasEthernet => BaseModuleInformation.ModuleDescriptor.HasEthernet;

        /// <summary>
        /// Network values come from the network-settings stage, which runs only when HasEthernet is
        /// true; otherwise this service does not refresh them.
        /// </summary>
        public bool EthernetEnabled => _RDNCommand.EthernetEnabled;

        public bool DHCPEnabled => _RDNCommand.DHCPEnabled;

        public IPv4Address IPAddress => _RDNCommand.IPAddress;

        public IPv4Address NetworkMask => _RDNCommand.NetworkMask;

        public IPv4Address GatewayAddress => _RDNCommand.GatewayAddress;

        public LinkOptionType LinkOption => _RDNCommand.LinkOption;

        public bool QuickSetIPFlag => _RDNCommand.QuickSetIPFlag;

        /// <summary>
        /// Filled by the MAC stage, which like the network stage runs only for a base module with
        /// Ethernet.
        /// </summary>
        public MACAddress MACAddress => _RDICommand.MACAddress;

        #endregion functions

        /// <summary>
        /// Picks command variants by protocol ID: below 8 uses CommandRDN, otherwise CommandRDN2;
        /// below 11 uses CommandMDL, otherwise CommandMDL2. For example, protocol 9 gets
        /// CommandRDN2 together with CommandMDL.
        /// </summary>
        public ReadModelInformationService(uint controllerProtocolId)
            : base(ServiceType.MODEL_INFORMATION_READ)
        {
            _ControllerProtocolId = controllerProtocolId;
            _RDNCommand = _ControllerProtocolId < 8 ? (ICommandRDN)new CommandRDN() : new CommandRDN2();

            // Build CommandRCI only if the protocol ID supports it
            _RCICommand = (_ControllerProtocolId >= CommandRCI.MIN_PROTOCOL_ID_SUPPORTED) ? new CommandRCI() : null;

            _MDLCommand = _ControllerProtocolId < 11 ? (ICommandMDL)new CommandMDL() : new CommandMDL2();

        }

        /// <summary>
        /// Compares the CRC read in the CRC stage against three fixed values; any match returns
        /// true.
        /// </summary>
        private bool IsFacDefault()
        {
            if(_RDCCommand is null){return false;}
            return ((_RDCCommand.CRC == 2468885117) || (_RDCCommand.CRC == 2358337943) || (_RDCCommand.CRC == 3207331833));
        }


    }
}
