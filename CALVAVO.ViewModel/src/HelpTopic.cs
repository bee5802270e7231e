namespace CALVAVO.ViewModel
{
    /// <summary>
    /// Maps each manual topic to the HTML page that is opened as context help for it. The page file
    /// name is held in the DescriptionAttribute of each member, so it has to be read by reflection:
    /// look up the member's field and take its DescriptionAttribute. That lookup returns null for a
    /// member declared without the attribute, so every new member needs one. No member has an
    /// explicit value, so the numbers run from 0 in declaration order. Inserting, removing or
    /// reordering a member therefore shifts the number of every member after it. This matters
    /// wherever a topic is stored, sent or compared as an integer rather than by name. Renaming a
    /// member breaks any lookup by name, such as Enum.Parse on a saved string. The compiler does
    /// not stop two members from naming the same page, so a mix-up between topics shows up only as
    /// the wrong help page.
    /// </summary>
    public enum HelpTopic
    {
        /// <summary>
        /// The first member has the value 0, which is also default(HelpTopic). An unset topic field
        /// or property therefore opens this page rather than failing. Adding a member above it
        /// would change what an unset topic shows. The attribute text must stay exactly the file
        /// name of the page, including the ".html" extension, because the code that opens the help
        /// page does not correct it.
        /// </summary>
        [System.ComponentModel.Description("GUID-D3895588-D7DE-4D19-B2ED-2DB36C88B714.html")]
        ABBREVIATIONS,

        /// <summary>
        ///About This Document
        /// </summary>
        [System.ComponentModel.Description("GUID-EB23E2EC-375D-480E-8DA4-A80ED5B06C85.html")]
        ABOUT_THIS_DOCUMENT,

        /// <summary>
        ///Access the PDO Menu
        /// </summary>
        [System.ComponentModel.Description("GUID-E009D4A5-6B61-4F53-9479-3AFE80C6E26B.html")]
        ACCESS_THE_PDO_MENU,

        /// <summary>
        ///Add Optional Modules to the PROFINET Configuration
        /// </summary>
        [System.ComponentModel.Description("GUID-1689D334-69BD-4B44-ADAF-4AF4FA24791E.html")]
        ADD_OPTIONAL_MODULES_TO_THE_PROFINET_CONFIGURATION,

        /// <summary>
        ///Adding a Device to a Project
        /// </summary>
        [System.ComponentModel.Description("GUID-D2C3468A-B615-4033-9746-4BCED3F987B4.html")]
        ADDING_A_DEVICE_TO_A_PROJECT,

        /// <summary>
        ///Adding Inputs and Status Outputs
        /// </summary>
        [System.ComponentModel.Description("GUID-19B8096C-FFBF-4FEF-A16F-164EFC04C624.html")]
        ADDING_INPUTS_AND_STATUS_OUTPUTS,

        /// <summary>
        ///Adding Safety and Non-Safety Inputs
        /// </summary>
        [System.ComponentModel.Description("GUID-BEE1BDC5-715D-4E54-AF19-4E37F2DAB602.html")]
        ADDING_SAFETY_AND_NON_SAFETY_INPUTS,

        /// <summary>
        ///Adding Status Outputs
        /// </summary>
        [System.ComponentModel.Description("GUID-14EC43AE-AF05-4BA7-92DC-56F3ABEA9920.html")]
        ADDING_STATUS_OUTPUTS,

        /// <summary>
        ///Adding the Safety Controller to a Project
        /// </summary>
        [System.ComponentModel.Description("GUID-6F986009-B510-45E8-ADDF-44EFACE1E8A4.html")]
        ADDING_THE_SAFETY_CONTROLLER_TO_A_PROJECT,

        /// <summary>
        ///Adjustable Valve Monitoring (AVM) Function
        /// </summary>
        [System.ComponentModel.Description("GUID-4E5D97CE-D462-49AE-A851-A63E8AE1406E.html")]
        ADJUSTABLE_VALVE_MONITORING_AVM_FUNCTION,

        /// <summary>
        ///All 256 Virtual Outputs and Virtual Output Faults (Inputs 11001–11256, 12001-12256)
        /// </summary>
        [System.ComponentModel.Description("GUID-36BB1CB6-4D17-4D2C-A848-5618C5AA544A.html")]
        ALL_256_VIRTUAL_OUTPUTS_AND_VIRTUAL_OUTPUT_FAULTS_INPUTS_11001_11256_12001_12256,

        /// <summary>
        ///Allow the Software through the Windows Firewall
        /// </summary>
        [System.ComponentModel.Description("GUID-F28F5E0B-20B0-4F22-8DD3-80ADB02DDA96.html")]
        ALLOW_THE_SOFTWARE_THROUGH_THE_WINDOWS_FIREWALL,

        /// <summary>
        ///Applicable European and International Standards
        /// </summary>
        [System.ComponentModel.Description("GUID-391DED72-61A6-49C9-919E-AC38986DB4C6.html")]
        APPLICABLE_EUROPEAN_AND_INTERNATIONAL_STANDARDS,

        /// <summary>
        ///Applicable OSHA Regulations
        /// </summary>
        [System.ComponentModel.Description("GUID-293177F7-AC5E-4CEE-8E79-E90C2CE77B88.html")]
        APPLICABLE_OSHA_REGULATIONS,

        /// <summary>
        ///Applicable U.S. Standards
        /// </summary>
        [System.ComponentModel.Description("GUID-176E93E3-B3BC-45AA-8CDD-06CFDCB2EA0C.html")]
        APPLICABLE_U_S_STANDARDS,

        /// <summary>
        ///HAZARD! Appropriate Application
        /// </summary>
        [System.ComponentModel.Description("GUID-7F4DC965-1367-4834-88F8-08767AC743D2.html")]
        APPROPRIATE_APPLICATION,

        /// <summary>
        ///Autodetect ISD Option
        /// </summary>
        [System.ComponentModel.Description("GUID-2642379C-60B2-4ACA-B519-620591B657EB.html")]
        AUTODETECT_ISD_OPTION,

        /// <summary>
        ///NOTICE: Automatic and Manual Reset Inputs Mapped to the Same Safety Output
        /// </summary>
        [System.ComponentModel.Description("GUID-E9953440-5BAD-4FC5-B0DF-CD35164AA1F5.html")]
        AUTOMATIC_AND_MANUAL_RESET_INPUTS_MAPPED_TO_THE_SAME_SAFETY_OUTPUT,

        /// <summary>
        ///Limited Warranty
        /// </summary>
        [System.ComponentModel.Description("GUID-B7F6E72F-BD1D-415B-AA07-535D79A67F06.html")]
        BANNER_ENGINEERING_CORP_LIMITED_WARRANTY,

        /// <summary>
        ///Software Copyright Notice
        /// </summary>
        [System.ComponentModel.Description("GUID-256ED8BE-E102-4AB4-BABA-0D26AED66CFB.html")]
        BANNER_ENGINEERING_CORP_SOFTWARE_COPYRIGHT_NOTICE,

        /// <summary>
        ///Safety Controller EDS File Installation in ControlLogix Software
        /// </summary>
        [System.ComponentModel.Description("GUID-C2C878D7-88E3-4988-88C0-CBE5B65293E1.html")]
        BANNER_SAFETY_CONTROLLER_EDS_FILE_INSTALLATION_IN_CONTROLLOGIX_SOFTWARE,

        /// <summary>
        ///Base Controller and Expansion Modules
        /// </summary>
        [System.ComponentModel.Description("GUID-3C647AD1-0418-4352-869A-F9CD05D73137.html")]
        BASE_CONTROLLER_AND_EXPANSION_MODULES,

        /// <summary>
        ///Bidirectional (Two-Way) Muting Function
        /// </summary>
        [System.ComponentModel.Description("GUID-72598399-3097-45AA-B7C7-BE9CF81D0AAB.html")]
        BIDIRECTIONAL_TWO_WAY_MUTING_FUNCTION_ALSO_VALID_FOR_ZONE_CONTROL_MUTE_FUNCTIONS,

        /// <summary>
        ///Bypass
        /// </summary>
        [System.ComponentModel.Description("GUID-13F8385A-F11F-42BE-90DA-F15B45945466.html")]
        BYPASS,

        /// <summary>
        ///Bypass Block
        /// </summary>
        [System.ComponentModel.Description("GUID-801490BD-57A0-4AB5-9303-7B9ECDC15E5E.html")]
        BYPASS_BLOCK,

        /// <summary>
        ///WARNING: Using the Bypass Function
        /// </summary>
        [System.ComponentModel.Description("GUID-EFC52673-AA24-4C30-BCF6-ABDC6EDE55AF.html")]
        BYPASS_FUNCTION,

        /// <summary>
        ///Bypass Switch
        /// </summary>
        [System.ComponentModel.Description("GUID-9B812BE8-0B12-44F3-A0F4-F90EEB9D15B3.html")]
        BYPASS_SWITCH,

        /// <summary>
        ///Chain Status of Chain-Specific Data Detailed Description
        /// </summary>
        [System.ComponentModel.Description("GUID-0F274127-3ED7-4AF0-A022-9ACA25D0E6F2.html")]
        CHAIN_STATUS_OF_CHAIN_SPECIFIC_DATA_DETAILED_DESCRIPTION,

        /// <summary>
        ///Changing the Device IP Address
        /// </summary>
        [System.ComponentModel.Description("GUID-1DC05CD0-59BF-4088-86AD-5DA3B7635498.html")]
        CHANGING_THE_DEVICE_IP_ADDRESS,

        /// <summary>
        ///Changing the Device Name
        /// </summary>
        [System.ComponentModel.Description("GUID-ADFFBC69-22A7-4935-85BC-CAE602C866F2.html")]
        CHANGING_THE_DEVICE_NAME,

        /// <summary>
        ///Choices for Explicit Message Connections
        /// </summary>
        [System.ComponentModel.Description("GUID-DE66D935-B318-46B1-AC11-E284C99A43D4.html")]
        CHOICES_FOR_EXPLICIT_MESSAGE_CONNECTIONS,

        /// <summary>
        ///Cleaning
        /// </summary>
        [System.ComponentModel.Description("GUID-858F091F-AF3D-4267-98F1-FB9087A4505E.html")]
        CLEANING,

        /// <summary>
        ///ClickSet IP Process
        /// </summary>
        [System.ComponentModel.Description("GUID-001E4625-625C-4947-B299-EBAA332E14B0.html")]
        CLICKSET_IP_PROCESS,

        /// <summary>
        ///Closed Loop Control
        /// </summary>
        [System.ComponentModel.Description("GUID-22B76DD8-BDBA-46DF-887C-1879DC4E91AA.html")]
        CLOSED_LOOP_CONTROL,

        /// <summary>
        ///Commissioning Checkout Procedure
        /// </summary>
        [System.ComponentModel.Description("GUID-1746D55F-6261-4B06-9C50-EDA8C7E18B4C.html")]
        COMMISSIONING_CHECKOUT_PROCEDURE,

        /// <summary>
        ///Common Wire Installation
        /// </summary>
        [System.ComponentModel.Description("GUID-F10985AA-03A3-432E-BB69-0AF410675D7A.html")]
        COMMON_WIRE_INSTALLATION,

        /// <summary>
        ///Components and Accessories
        /// </summary>
        [System.ComponentModel.Description("GUID-F9CC6B1C-F2A0-4897-8ABF-5CB8E8935B19.html")]
        COMPONENTS_AND_ACCESSORIES,

        /// <summary>
        ///Configuration Assembly Object
        /// </summary>
        [System.ComponentModel.Description("GUID-92B7FAFE-1E15-43B5-B062-8177921DBC7D.html")]
        CONFIGURATION_ASSEMBLY_OBJECT,

        /// <summary>
        ///Configuration Change
        /// </summary>
        [System.ComponentModel.Description("GUID-D87F2F29-1A7F-49A8-B66A-2F158948BA57.html")]
        CONFIGURATION_CHANGE,

        /// <summary>
        ///Configuration Instructions
        /// </summary>
        [System.ComponentModel.Description("GUID-3FA0814A-B3A1-4431-88B9-FE232E790443.html")]
        CONFIGURATION_INSTRUCTIONS,

        /// <summary>
        ///Configuration Summary Tab
        /// </summary>
        [System.ComponentModel.Description("GUID-B98F6F0B-15D5-4377-A183-B82D80AFE874.html")]
        CONFIGURATION_SUMMARY_TAB,

        /// <summary>
        ///Configuring the Safety Controller
        /// </summary>
        [System.ComponentModel.Description("GUID-915484AE-FE5F-46CD-B2FA-C14DABFE2F09.html")]
        CONFIGURING_THE_SAFETY_CONTROLLER,

        /// <summary>
        ///Configuring the Safety Controller for a PROFINET IO Connection
        /// </summary>
        [System.ComponentModel.Description("GUID-5A4699D2-8C73-4A88-99BD-70F521B59F3F.html")]
        CONFIGURING_THE_SAFETY_CONTROLLER_FOR_A_PROFINET_IO_CONNECTION,

        /// <summary>
        ///Configuring the Safety Controller for EtherCAT IO Connection
        /// </summary>
        [System.ComponentModel.Description("GUID-CC66699C-7EEC-4B5A-BE97-D0348F630A73.html")]
        CONFIGURING_THE_SAFETY_CONTROLLER_FOR_ETHERCAT_IO_CONNECTION,

        /// <summary>
        ///Confirming a Configuration
        /// </summary>
        [System.ComponentModel.Description("GUID-CD8EB068-2DC4-4210-88E8-5DFB5E54F745.html")]
        CONFIRMING_A_CONFIGURATION,

        /// <summary>
        ///Connect to a Safety Controller via Ethernet
        /// </summary>
        [System.ComponentModel.Description("GUID-7E954792-28F6-4632-95AC-A302F4886797.html")]
        CONNECT_TO_A_SAFETY_CONTROLLER_VIA_ETHERNET,

        /// <summary>
        ///Connect to the Safety Controller
        /// </summary>
        [System.ComponentModel.Description("GUID-B6E25871-510B-49FF-9296-3A22036E6A04.html")]
        CONNECT_TO_THE_SAFETY_CONTROLLER,

        /// <summary>
        ///Connect to the Safety Controller on the Network
        /// </summary>
        [System.ComponentModel.Description("GUID-A05B97CF-13FA-41AC-BC51-1D43895527FC.html")]
        CONNECT_TO_THE_SAFETY_CONTROLLER_ON_THE_NETWORK,

        /// <summary>
        ///Connecting the Input Devices
        /// </summary>
        [System.ComponentModel.Description("GUID-5101A666-D3F8-422D-9CB5-03383C8FB681.html")]
        CONNECTING_THE_INPUT_DEVICES,

        /// <summary>
        ///Contact Us
        /// </summary>
        [System.ComponentModel.Description("GUID-C112A0DC-33E1-4200-A0F1-045FEADA2E4C.html")]
        CONTACT_US,

        /// <summary>
        ///Corner Mirrors+, Optical Safety Systems, and Muting
        /// </summary>
        [System.ComponentModel.Description("GUID-6CFECB58-A0DA-4A28-B608-C78D1ED30EDE.html")]
        CORNER_MIRRORS_OPTICAL_SAFETY_SYSTEMS_AND_MUTING,

        /// <summary>
        ///Create a PLCopenXML for EtherCAT for TwinCAT 3.0
        /// </summary>
        [System.ComponentModel.Description("GUID-39388A41-6B01-455C-A9D9-E8A5FCC15D4F.html")]
        CREATE_A_PLCOPENXML_FOR_ETHERCAT_FOR_TWINCAT_3_0,

        /// <summary>
        ///Create a XML File for PROFINET
        /// </summary>
        [System.ComponentModel.Description("GUID-4563FB59-FC80-4A4F-AA4F-6A68ABEA0BDB.html")]
        CREATE_A_XML_FILE_FOR_PROFINET,

        /// <summary>
        ///Create L5X Files for Ethernet/IP Assemblies
        /// </summary>
        [System.ComponentModel.Description("GUID-23EA4622-E3BC-46A0-861C-B7E257E4E1E5.html")]
        CREATE_L5X_FILES_FOR_ETHERNET_IP_ASSEMBLIES,

        /// <summary>
        ///Create Labeled Connections Using an L5X File
        /// </summary>
        [System.ComponentModel.Description("GUID-B584F860-B375-472C-85D1-B7BD1E6775FA.html")]
        CREATE_LABELED_CONNECTIONS_USING_AN_L5X_FILE,

        /// <summary>
        ///Creating a Configuration
        /// </summary>
        [System.ComponentModel.Description("GUID-356196F4-DD52-42F8-A6E4-8DAFC6BF1D9F.html")]
        CREATING_A_CONFIGURATION,

        /// <summary>
        ///Cycle Initiation for Press Control Function Block
        /// </summary>
        [System.ComponentModel.Description("GUID-ACFF92A0-5E2B-4542-AEF5-343676AB096F.html")]
        CYCLE_INITIATION_FOR_PRESS_CONTROL_FUNCTION_BLOCK,

        /// <summary>
        ///Delay Block
        /// </summary>
        [System.ComponentModel.Description("GUID-7A8CF3AD-C733-4C7C-AE66-EC5887D65104.html")]
        DELAY_BLOCK,

        /// <summary>
        ///Description of Modules
        /// </summary>
        [System.ComponentModel.Description("GUID-65EC7B6A-5624-49FF-A201-EBDDADD275F2.html")]
        DESCRIPTION_OF_MODULES,

        /// <summary>
        ///Description of Process Data Objects (PDOs)
        /// </summary>
        [System.ComponentModel.Description("GUID-B6896138-BB7F-4A2B-802C-3DE024BB7F53.html")]
        DESCRIPTION_OF_PROCESS_DATA_OBJECTS,

        /// <summary>
        ///Designing the Control Logic
        /// </summary>
        [System.ComponentModel.Description("GUID-2C152AED-E5FA-483C-A122-8074BD573818.html")]
        DESIGNING_THE_CONTROL_LOGIC,

        /// <summary>
        ///Dimensions
        /// </summary>
        [System.ComponentModel.Description("GUID-B22A9551-A2A9-44BB-80DE-870155A6CB0E.html")]
        DIMENSIONS,

        /// <summary>
        ///E-Stop Device and ISD Connect
        /// </summary>
        [System.ComponentModel.Description("GUID-6022B3F0-0A74-42D2-AD3C-66D3263D5BF6.html")]
        E_STOP_DEVICE_AND_ISD_CONNECT,

        /// <summary>
        ///EDM and FSD Wiring
        /// </summary>
        [System.ComponentModel.Description("GUID-8F265D77-76AD-4EBC-8697-A12FB0ADF696.html")]
        EDM_AND_FSD_WIRING,

        /// <summary>
        ///EDS File Connection
        /// </summary>
        [System.ComponentModel.Description("GUID-9BE8C798-5B2B-4245-A0B3-93F50F08BE30.html")]
        EDS_FILE_CONNECTION,

        /// <summary>
        ///EIP on Omron PLC Configuration
        /// </summary>
        [System.ComponentModel.Description("GUID-4A7CF71D-A2FE-4597-8085-092FD58BBC23.html")]
        EIP_ON_OMRON_PLC_CONFIGURATION,

        /// <summary>
        ///Electrical Installation
        /// </summary>
        [System.ComponentModel.Description("GUID-5353DA23-3266-4ADE-AEC6-5B8DC3097961.html")]
        ELECTRICAL_INSTALLATION,

        /// <summary>
        ///Emergency Stop Push Button Requirements
        /// </summary>
        [System.ComponentModel.Description("GUID-88D95D05-872E-4EE6-A99D-B5BC9AE00A87.html")]
        EMERGENCY_STOP_PUSH_BUTTON_REQUIREMENTS,

        /// <summary>
        ///Emergency Stop Push Buttons
        /// </summary>
        [System.ComponentModel.Description("GUID-93D2D217-2FB3-4BCA-BA0C-5A6A37B9FC0B.html")]
        EMERGENCY_STOP_PUSH_BUTTONS,

        /// <summary>
        ///Enabling Device
        /// </summary>
        [System.ComponentModel.Description("GUID-C52BB66A-F342-4978-9E2D-03F0BF896B5E.html")]
        ENABLING_DEVICE,

        /// <summary>
        ///Enabling Device Block (EDB5 or EDB15)
        /// </summary>
        [System.ComponentModel.Description("GUID-98BE0B99-7159-40C2-B67E-CCCA6A65E94A.html")]
        ENABLING_DEVICE_BLOCK,

        /// <summary>
        ///Enabling Device Function with Jog Feature on the Secondary Output
        /// </summary>
        [System.ComponentModel.Description("GUID-BE8824CE-F590-4B33-A0A2-79783C2FB20B.html")]
        ENABLING_DEVICE_FUNCTION_WITH_JOG_FEATURE_ON_THE_SECONDARY_OUTPUT,

        /// <summary>
        ///Enabling Device Function without Secondary/Jog Output
        /// </summary>
        [System.ComponentModel.Description("GUID-600848C0-7BC3-478F-96CA-EF51596571D7.html")]
        ENABLING_DEVICE_FUNCTION_WITHOUT_SECONDARY_JOG_OUTPUT,

        /// <summary>
        ///Equipment Tab
        /// </summary>
        [System.ComponentModel.Description("GUID-70A510EF-D927-4111-9BFC-E75E07FCD3F4.html")]
        EQUIPMENT_TAB,

        /// <summary>
        ///EtherCAT®
        /// </summary>
        [System.ComponentModel.Description("GUID-DAB3D037-7850-478E-B1FB-D50CDAD9F90F.html")]
        ETHERCAT,

        /// <summary>
        ///EtherCAT and the Safety Controllers
        /// </summary>
        [System.ComponentModel.Description("GUID-A03D7735-E733-4366-94CF-0B6FC15F4E8E.html")]
        ETHERCAT_AND_THE_SAFETY_CONTROLLERS,

        /// <summary>
        ///EtherCAT Communication Gateway Module Status Indicators
        /// </summary>
        [System.ComponentModel.Description("GUID-69B6278F-BBEB-41C0-8468-FBFEF42B0CA3.html")]
        ETHERCAT_COMMUNICATION_GATEWAY_MODULE_STATUS_INDICATORS,

        /// <summary>
        ///EtherCAT I/O Data Model
        /// </summary>
        [System.ComponentModel.Description("GUID-D6EEE526-2DEC-45F2-8D14-4E7A2972AEFE.html")]
        ETHERCAT_IO_DATA_MODEL,

        /// <summary>
        ///EtherCAT Module Status
        /// </summary>
        [System.ComponentModel.Description("GUID-98A88A93-11C5-4FB3-B2BD-FA08698349F4.html")]
        ETHERCAT_MODULE_STATUS,

        /// <summary>
        ///EtherCAT PDO Modification
        /// </summary>
        [System.ComponentModel.Description("GUID-A437D89C-C984-4C26-A807-1A0455B0E86A.html")]
        ETHERCAT_PDO_MODIFICATION,

        /// <summary>
        ///EtherCAT Slave Information (ESI) File
        /// </summary>
        [System.ComponentModel.Description("GUID-02E5CC6A-C305-4628-B354-E50B3221A1D4.html")]
        ETHERCAT_SLAVE_INFORMATION_ESI_FILE,

        /// <summary>
        ///Ethernet Connections
        /// </summary>
        [System.ComponentModel.Description("GUID-4EDDDFDE-4504-4F8C-B096-B39C4241E3F9.html")]
        ETHERNET_CONNECTIONS,

        /// <summary>
        ///Ethernet Cordsets
        /// </summary>
        [System.ComponentModel.Description("GUID-176745FF-0D86-477D-89F3-CB52AFA86766.html")]
        ETHERNET_CORDSETS,

        /// <summary>
        ///Ethernet/IP
        /// </summary>
        [System.ComponentModel.Description("GUID-00BF282C-C6B6-44D9-A717-7B77DDDBA698.html")]
        ETHERNET_IP,

        /// <summary>
        ///Ethernet/IP Assembly Objects
        /// </summary>
        [System.ComponentModel.Description("GUID-9481D482-DAC4-48F4-B68D-A638C9BC005A.html")]
        ETHERNET_IP_ASSEMBLY_OBJECTS,

        /// <summary>
        ///EU and UK Declaration of Conformity Documentation
        /// </summary>
        [System.ComponentModel.Description("GUID-9ACDAE84-3FFA-4873-A018-AE36C67E750F.html")]
        EU_UK_DECLARATION_OF_CONFORMITY_DOC,

        /// <summary>
        ///Examples of Explicit Message Connections
        /// </summary>
        [System.ComponentModel.Description("GUID-2EA0D682-0266-42D1-806E-4B22421DE454.html")]
        EXAMPLES_OF_EXPLICIT_MESSAGE_CONNECTIONS,

        /// <summary>
        ///Examples of Incorrect Connection Choices
        /// </summary>
        [System.ComponentModel.Description("GUID-02D7C815-F60D-481C-AD1F-9A44979F504C.html")]
        EXAMPLES_OF_INCORRECT_CONNECTION_CHOICES,

        /// <summary>
        ///Examples of Muting Sensors and Switches
        /// </summary>
        [System.ComponentModel.Description("GUID-AE477405-DFE8-4CBD-8002-223BC7C40C80.html")]
        EXAMPLES_OF_MUTING_SENSORS_AND_SWITCHES,

        /// <summary>
        ///Extended Flags
        /// </summary>
        [System.ComponentModel.Description("GUID-267BAD8E-11D0-4411-9828-BF78C3CDC229.html")]
        EXTENDED_FLAGS,

        /// <summary>
        ///External Device Monitoring (EDM)
        /// </summary>
        [System.ComponentModel.Description("GUID-F534085C-8EBB-4C2A-A744-A29409505235.html")]
        EXTERNAL_DEVICE_MONITORING_EDM,

        /// <summary>
        ///Factory Defaults
        /// </summary>
        [System.ComponentModel.Description("GUID-9C529427-7A1C-4EF5-9367-666E7A3990C3.html")]
        FACTORY_DEFAULTS,

        /// <summary>
        ///Fault Bits
        /// </summary>
        [System.ComponentModel.Description("GUID-115FBA51-5758-4612-81AF-95D47AC33A95.html")]
        FAULT_BITS,

        /// <summary>
        ///Fault Examples
        /// </summary>
        [System.ComponentModel.Description("GUID-F05F5D43-F87A-4A86-884F-AC2429ECBA1F.html")]
        FAULT_EXAMPLES,

        /// <summary>
        ///Fault Exclusion
        /// </summary>
        [System.ComponentModel.Description("GUID-914C47CB-2DBB-49CF-8F7D-D0816C7ABD88.html")]
        FAULT_EXCLUSION,

        /// <summary>
        ///Fault Log Entries
        /// </summary>
        [System.ComponentModel.Description("GUID-C84F21DE-283F-40F0-BCA1-CC0118A4EAD1.html")]
        FAULT_LOG_ENTRIES,

        /// <summary>
        ///Find Safety Controllers on the Network
        /// </summary>
        [System.ComponentModel.Description("GUID-EC633643-5565-438E-A987-FAD83951E06A.html")]
        FIND_SAFETY_CONTROLLERS_ON_THE_NETWORK,

        /// <summary>
        ///Finding and Fixing Faults
        /// </summary>
        [System.ComponentModel.Description("GUID-8DF74F59-025A-439F-ACD7-4D4D6638B7FB.html")]
        FINDING_AND_FIXING_FAULTS,

        /// <summary>
        ///Flags
        /// </summary>
        [System.ComponentModel.Description("GUID-22C020A3-EE59-4016-BDA4-642EE2787D55.html")]
        FLAGS,

        /// <summary>
        ///Foot Switch
        /// </summary>
        [System.ComponentModel.Description("GUID-543FEA01-089B-4E26-A0CA-9B2C95580FAC.html")]
        FOOT_SWITCH,

        /// <summary>
        ///FSD Interfacing Connections
        /// </summary>
        [System.ComponentModel.Description("GUID-80087DD5-7B8E-4E8B-B251-C76A976B31F9.html")]
        FSD_INTERFACING_CONNECTIONS,

        /// <summary>
        ///Function Block Descriptions
        /// </summary>
        [System.ComponentModel.Description("GUID-162AE282-843F-4EED-9917-7F6F58C5DB77.html")]
        FUNCTION_BLOCK_DESCRIPTIONS,

        /// <summary>
        ///Function Blocks
        /// </summary>
        [System.ComponentModel.Description("GUID-F1276CF5-EC71-4813-BC2B-BBF3F5744639.html")]
        FUNCTION_BLOCKS,

        /// <summary>
        ///Functional Stops According to IEC 60204-1 and NFPA 79
        /// </summary>
        [System.ComponentModel.Description("GUID-55832F2A-E03D-4048-A1A3-BE74DDABED2F.html")]
        FUNCTIONAL_STOPS_ACCORDING_TO_IEC_60204_1_AND_NFPA_79,

        /// <summary>
        ///Functional View Tab
        /// </summary>
        [System.ComponentModel.Description("GUID-4A3C7934-E2DA-4BA3-88C5-C6CD17F6FC23.html")]
        FUNCTIONAL_VIEW_TAB,

        /// <summary>
        ///General Station Description (GSD) File
        /// </summary>
        [System.ComponentModel.Description("GUID-C1B1C894-E01F-4A72-9892-C1DFEC154C2F.html")]
        GENERAL_STATION_DESCRIPTION_GSD_FILE,

        /// <summary>
        ///Generic Ethernet Module Connection
        /// </summary>
        [System.ComponentModel.Description("GUID-6F5E71BC-F3DC-4F37-8D22-E8A390F0233B.html")]
        GENERIC_ETHERNET_MODULE_CONNECTION,

        /// <summary>
        ///Generic SC10-2/XS/SC26 Hookup (Safety Output with EDM)
        /// </summary>
        [System.ComponentModel.Description("GUID-A8A78A0E-D973-4800-A4D9-8041B06BED25.html")]
        GENERIC_SC10_2_HOOKUP_SAFETY_OUTPUT_WITH_EDM,

        /// <summary>
        ///Generic XS/SC26 Hookup (Safety Output with EDM)
        /// </summary>
        [System.ComponentModel.Description("GUID-6E627FC4-21F5-48F0-9949-5F77B24DE704.html")]
        GENERIC_XS_SC26_HOOKUP_SAFETY_OUTPUT_WITH_EDM,

        /// <summary>
        ///Getting Started
        /// </summary>
        [System.ComponentModel.Description("GUID-803C7DFE-C712-4FBE-8BFC-D6C4EB752DFA.html")]
        GETTING_STARTED,

        /// <summary>
        ///Glossary
        /// </summary>
        [System.ComponentModel.Description("GUID-432B8A51-B825-4C5A-861C-15F2C8256702.html")]
        GLOSSARY,

        /// <summary>
        ///Help Button Help
        /// </summary>
        [System.ComponentModel.Description("GUID-5F6296DF-9F38-4BA2-9B7F-4384294449FC.html")]
        HELP_BUTTON_HELP,

        /// <summary>
        ///If a Mute Time Limit Has Been Configured
        /// </summary>
        [System.ComponentModel.Description("GUID-AC6239CD-6191-4E30-9CA9-17079F5A634D.html")]
        IF_A_MUTE_TIME_LIMIT_HAS_BEEN_CONFIGURED,

        /// <summary>
        ///Important - Read This Before Proceeding
        /// </summary>
        [System.ComponentModel.Description("GUID-3DF9A2FF-4924-424D-91AC-928EC0FB2184.html")]
        IMPORTANT_READ_THIS_BEFORE_PROCEEDING,

        /// <summary>
        ///Individual Fault Index Values
        /// </summary>
        [System.ComponentModel.Description("GUID-1F0D1146-C84D-492A-B3D2-5E3D3405907A.html")]
        INDIVIDUAL_FAULT_INDEX_VALUES,

        /// <summary>
        ///Individual Fault Log Entry
        /// </summary>
        [System.ComponentModel.Description("GUID-23A51037-8785-4C6B-A970-E527385E49EA.html")]
        INDIVIDUAL_FAULT_LOG_ENTRY,

        /// <summary>
        ///Inductive Proximity Sensors
        /// </summary>
        [System.ComponentModel.Description("GUID-96567651-6E39-4F41-AD72-89A822639618.html")]
        INDUCTIVE_PROXIMITY_SENSORS,

        /// <summary>
        ///Industrial Ethernet Definitions
        /// </summary>
        [System.ComponentModel.Description("GUID-A724AD3A-86AA-4654-AA0E-06F232791E86.html")]
        INDUSTRIAL_ETHERNET_DEFINITIONS,

        /// <summary>
        ///Industrial Ethernet/Fieldbus Overview
        /// </summary>
        [System.ComponentModel.Description("GUID-AE80959A-9DC3-492A-892A-57D33D64BB06.html")]
        INDUSTRIAL_ETHERNET_FIELD_BUS_OVERVIEW,

        /// <summary>
        ///Industrial Ethernet Tab
        /// </summary>
        [System.ComponentModel.Description("GUID-0F437B4B-E7B1-47DF-A670-F5DD1619A838.html")]
        INDUSTRIAL_ETHERNET_TAB,

        /// <summary>
        ///Initial Setup, Commissioning, and Periodic Checkout Procedures
        /// </summary>
        [System.ComponentModel.Description("GUID-5EBD169E-B7CE-4E06-B57E-C2F10CBB2A77.html")]
        INITIAL_SETUP_COMMISSIONING_AND_PERIODIC_CHECKOUT_PROCEDURES,

        /// <summary>
        ///Input and Coil Bits
        /// </summary>
        [System.ComponentModel.Description("GUID-72C9D9B1-BDDB-434F-A330-8C8168AE16A7.html")]
        INPUT_AND_COIL_BITS,

        /// <summary>
        ///Input and Holding Registers
        /// </summary>
        [System.ComponentModel.Description("GUID-351FED15-DFA0-4932-8139-CA3DB6DC4BEA.html")]
        INPUT_AND_HOLDING_REGISTERS,

        /// <summary>
        ///Input and Output Connections
        /// </summary>
        [System.ComponentModel.Description("GUID-60C779C1-4464-4A17-ACF5-C5518D49BE0B.html")]
        INPUT_AND_OUTPUT_CONNECTIONS,

        /// <summary>
        ///Input Module Status Indicators
        /// </summary>
        [System.ComponentModel.Description("GUID-BF442F3B-0621-452D-94F9-882243D23D5F.html")]
        INPUT_MODULE_STATUS_INDICATORS,

        /// <summary>
        ///Input Status Bits
        /// </summary>
        [System.ComponentModel.Description("GUID-A53576A6-B460-4A89-917B-6E01966CF79A.html")]
        INPUT_STATUS_BITS,

        /// <summary>
        ///Inputs to Safety Controller/Outputs from PLC
        /// </summary>
        [System.ComponentModel.Description("GUID-7AEB31EF-15E4-48FD-8C3B-08D3970C80DB.html")]
        INPUTS_TO_SAFETY_CONTROLLER_OUTPUTS_FROM_PLC,

        /// <summary>
        ///Inputs to the Safety Controller / Outputs from the PLC
        /// </summary>
        [System.ComponentModel.Description("GUID-97574A0D-101B-47A4-BBCF-071B61C5C861.html")]
        INPUTS_TO_THE_SAFETY_CONTROLLER_OUTPUTS_FROM_THE_PLC,

        /// <summary>
        ///Installation Considerations
        /// </summary>
        [System.ComponentModel.Description("GUID-50B641BE-3968-4AFD-852E-B4790CA67356.html")]
        INSTALLATION_CONSIDERATIONS,

        /// <summary>
        ///Installing the ESI File
        /// </summary>
        [System.ComponentModel.Description("GUID-24C987A8-579A-42B7-84E0-22D8BED3FE88.html")]
        INSTALLING_THE_ESI_FILE,

        /// <summary>
        ///Installing the GSD File
        /// </summary>
        [System.ComponentModel.Description("GUID-A96A1084-72F6-42ED-81A5-BD333DBA825E.html")]
        INSTALLING_THE_GSD_FILE,

        /// <summary>
        ///Installing the Safety Controller
        /// </summary>
        [System.ComponentModel.Description("GUID-39BFC1E6-6C9D-444E-90FC-7FA36D759472.html")]
        INSTALLING_THE_SAFETY_CONTROLLER,

        /// <summary>
        ///Installing the Software
        /// </summary>
        [System.ComponentModel.Description("GUID-70ED7D76-D245-432C-A959-817B1751E5AE.html")]
        INSTALLING_THE_SOFTWARE,

        /// <summary>
        ///Interface Modules
        /// </summary>
        [System.ComponentModel.Description("GUID-BADF6170-2239-485B-8E8A-028744437527.html")]
        INTERFACE_MODULES,

        /// <summary>
        ///Interlocked Guard or Gate
        /// </summary>
        [System.ComponentModel.Description("GUID-7B594B10-CC50-4F4A-959A-4548E13FAAF5.html")]
        INTERLOCKED_GUARD_OR_GATE,

        /// <summary>
        ///Internal Logic
        /// </summary>
        [System.ComponentModel.Description("GUID-52B671B4-8222-421D-92B6-311D92D5E387.html")]
        INTERNAL_LOGIC,

        /// <summary>
        ///IP Address Change
        /// </summary>
        [System.ComponentModel.Description("GUID-D833C799-D573-4BDA-BFF3-4E55095F7DDD.html")]
        IP_ADDRESS_CHANGE,

        /// <summary>
        ///ISD Actuator Distance
        /// </summary>
        [System.ComponentModel.Description("GUID-DC77E893-510E-40D9-B779-A0E4A727E0D2.html")]
        ISD_ACTUATOR_DISTANCE,

        /// <summary>
        ///ISD Additional Information
        /// </summary>
        [System.ComponentModel.Description("GUID-9CDCF0FC-7917-4C28-9DB3-36C3910866C4.html")]
        ISD_ADDITIONAL_INFORMATION,

        /// <summary>
        ///ISD Chain System Status
        /// </summary>
        [System.ComponentModel.Description("GUID-80795536-3D79-4ACB-95AB-5C13E82D8097.html")]
        ISD_CHAIN_SYSTEM_STATUS,

        /// <summary>
        ///ISD Device Information Response
        /// </summary>
        [System.ComponentModel.Description("GUID-D1786B70-8D7D-4F39-BF0E-67ED385AB807.html")]
        ISD_DEVICE_INFORMATION_RESPONSE,

        /// <summary>
        ///ISD Individual Device Information Module
        /// </summary>
        [System.ComponentModel.Description("GUID-3AFDFA0D-9BB9-49DD-AA0D-4B9BE60F0FD1.html")]
        ISD_INDIVIDUAL_DEVICE_INFORMATION_MODULE,

        /// <summary>
        ///ISD Individual Device Information Request
        /// </summary>
        [System.ComponentModel.Description("GUID-0AC403EC-538A-4CC7-A68C-AD752E25F26A.html")]
        ISD_INDIVIDUAL_DEVICE_INFORMATION_REQUEST,

        /// <summary>
        ///ISD Individual Device Information Specific Data Detailed Description
        /// </summary>
        [System.ComponentModel.Description("GUID-6C9D4944-6AB2-4D19-8C9A-1E6D0E409A41.html")]
        ISD_INDIVIDUAL_DEVICE_INFORMATION_SPECIFIC_DATA_DETAILED_DESCRIPTION,

        /// <summary>
        ///ISD Individual Device Specific Data
        /// </summary>
        [System.ComponentModel.Description("GUID-209620A1-55AC-4B4B-A352-709716A419CF.html")]
        ISD_INDIVIDUAL_DEVICE_SPECIFIC_DATA,

        /// <summary>
        ///ISD Individual Device Specific Data Detailed Description
        /// </summary>
        [System.ComponentModel.Description("GUID-07D5D899-8FAC-460A-A52F-E1D6A61E1753.html")]
        ISD_INDIVIDUAL_DEVICE_SPECIFIC_DATA_DETAILED_DESCRIPTION,

        /// <summary>
        ///ISD Inputs
        /// </summary>
        [System.ComponentModel.Description("GUID-4A6F7066-B19C-4C8C-B8DE-1EFD330E57D5.html")]
        ISD_INPUTS,

        /// <summary>
        ///ISD Internal Temperature
        /// </summary>
        [System.ComponentModel.Description("GUID-13D5E993-A958-47CB-8D5B-B5704DD73611.html")]
        ISD_INTERNAL_TEMPERATURE,

        /// <summary>
        ///ISD Specific Chain Information Module
        /// </summary>
        [System.ComponentModel.Description("GUID-064F624D-38F7-4E9F-9914-07419C0EE5EE.html")]
        ISD_SPECIFIC_CHAIN_INFORMATION_MODULE,

        /// <summary>
        ///ISD Status Information Module 4-Chain
        /// </summary>
        [System.ComponentModel.Description("GUID-94DA00D9-8EA1-4B83-B9C0-C1D675EAA28D.html")]
        ISD_STATUS_INFORMATION_MODULE_4_CHAIN,

        /// <summary>
        ///ISD Status Information Module 8-Chain
        /// </summary>
        [System.ComponentModel.Description("GUID-08CB677D-6CF6-4E3D-B990-006D2B8BC2FC.html")]
        ISD_STATUS_INFORMATION_MODULE_8_CHAIN,

        /// <summary>
        ///ISD Supply Voltage
        /// </summary>
        [System.ComponentModel.Description("GUID-B39D9A66-7545-4D6F-90A6-3619DB488279.html")]
        ISD_SUPPLY_VOLTAGE,

        /// <summary>
        ///ISD System Status Words
        /// </summary>
        [System.ComponentModel.Description("GUID-9E5CA8E2-2C79-40FA-937E-AF8D6BBB20E5.html")]
        ISD_SYSTEM_STATUS_WORDS,

        /// <summary>
        ///ISD Tab
        /// </summary>
        [System.ComponentModel.Description("GUID-2443872B-3A19-4F9A-9E11-4AB4BD1397D2.html")]
        ISD_TAB,

        /// <summary>
        ///ISD Temperature, Voltage, and Distance Conversion Information
        /// </summary>
        [System.ComponentModel.Description("GUID-32BE5817-3ADE-4F55-8AEB-686DD003D862.html")]
        ISD_TEMPERATURE_VOLTAGE_AND_DISTANCE_CONVERSION_INFORMATION,

        /// <summary>
        ///L5X File Connection
        /// </summary>
        [System.ComponentModel.Description("GUID-E58B76A4-29D3-4158-B53C-F46E8EC716A2.html")]
        L5X_FILE_CONNECTION,

        /// <summary>
        ///Ladder Logic Tab
        /// </summary>
        [System.ComponentModel.Description("GUID-171A9D18-FD01-4D93-A41D-890401F65E17.html")]
        LADDER_LOGIC_TAB,

        /// <summary>
        ///Latch or Reset Block (SLR)
        /// </summary>
        [System.ComponentModel.Description("GUID-94A8F765-9124-43D4-8B12-77BE1ADC2D8A.html")]
        LATCH_RESET_BLOCK,

        /// <summary>
        ///Live Mode
        /// </summary>
        [System.ComponentModel.Description("GUID-B26B8F42-1346-4676-8B9E-52C7A4B31342.html")]
        LIVE_MODE,

        /// <summary>
        ///Live Mode Information - Onboard Interface
        /// </summary>
        [System.ComponentModel.Description("GUID-514615A9-F91D-4FC2-8F3C-5D645D7FE2AE.html")]
        LIVE_MODE_INFORMATION_ONBOARD_INTERFACE,

        /// <summary>
        ///Live Mode Information - Software
        /// </summary>
        [System.ComponentModel.Description("GUID-9481A3E9-2314-448A-A862-9EDDD06E6278.html")]
        LIVE_MODE_INFORMATION_SOFTWARE,

        /// <summary>
        ///Lockout Conditions
        /// </summary>
        [System.ComponentModel.Description("GUID-18E65D8E-74D4-4291-8C08-B5D97CEC013C.html")]
        LOCKOUT_CONDITIONS,

        /// <summary>
        ///Lockout/Tagout
        /// </summary>
        [System.ComponentModel.Description("GUID-B1D223C9-5FF9-4C2A-AB73-1983FD829FA9.html")]
        LOCKOUT_TAGOUT,

        /// <summary>
        ///Logic Blocks
        /// </summary>
        [System.ComponentModel.Description("GUID-881D5D81-7D9E-4905-9180-89680743F516.html")]
        LOGIC_BLOCKS,

        /// <summary>
        ///Manual Reset Input
        /// </summary>
        [System.ComponentModel.Description("GUID-CF034D81-F7D5-48BA-9348-72615B97BA68.html")]
        MANUAL_RESET_INPUT,

        /// <summary>
        ///Manually Finding Controllers on the Network
        /// </summary>
        [System.ComponentModel.Description("GUID-E5627D12-7BE7-4579-AB62-5D343CFBE849.html")]
        MANUALLY_FINDING_CONTROLLERS_ON_THE_NETWORK,

        /// <summary>
        ///Mechanically Linked Contactors
        /// </summary>
        [System.ComponentModel.Description("GUID-BAFFAC45-4D21-4D10-B39C-19DE2601AAE7.html")]
        MECHANICALLY_LINKED_CONTACTORS,

        /// <summary>
        ///Modbus TCP
        /// </summary>
        [System.ComponentModel.Description("GUID-CBF95C98-78F1-4956-B41F-2DC2682867ED.html")]
        MODBUS_TCP,

        /// <summary>
        ///Mode Function Block
        /// </summary>
        [System.ComponentModel.Description("GUID-473FC522-829F-4E21-B01F-5F6963B32DA2.html")]
        MODE_FUNCTION_BLOCK,

        /// <summary>
        ///Mounting Instructions
        /// </summary>
        [System.ComponentModel.Description("GUID-275A6A28-D27B-443D-81E4-3CED88D18F6D.html")]
        MOUNTING_INSTRUCTIONS,

        /// <summary>
        ///Multiple Presence-Sensing Safety Devices
        /// </summary>
        [System.ComponentModel.Description("GUID-6F44261C-8837-485C-817E-317E22C9AACF.html")]
        MULTIPLE_PRESENCE_SENSING_SAFETY_DEVICES,

        /// <summary>
        ///Mute Device Requirements
        /// </summary>
        [System.ComponentModel.Description("GUID-0887FA2E-CA27-48AE-A35A-568F7F8FFC3E.html")]
        MUTE_DEVICE_REQUIREMENTS,

        /// <summary>
        ///Mute Enable (ME)
        /// </summary>
        [System.ComponentModel.Description("GUID-50ABA880-A9EF-4B6D-B48D-8A383DCC36D6.html")]
        MUTE_ENABLE_ME,

        /// <summary>
        ///Mute Function With Bypass
        /// </summary>
        [System.ComponentModel.Description("GUID-5CC0F2E3-BAFD-4AD2-B910-9F1E3C78D866.html")]
        MUTE_FUNCTION_WITH_BYPASS,

        /// <summary>
        ///Mute Function With Mute-Dependent Override (ML Input Device Required)
        /// </summary>
        [System.ComponentModel.Description("GUID-E25B5AD2-C616-4BBD-8E1A-4B91E1AFE37B.html")]
        MUTE_FUNCTION_WITH_MUTE_DEPENDENT_OVERRIDE,

        /// <summary>
        ///Mute Function with Power-Up Operation (Not Applicable for Two-Hand Control)
        /// </summary>
        [System.ComponentModel.Description("GUID-AD7EDFE8-B27D-4A11-BD9A-F8F625855FD3.html")]
        MUTE_FUNCTION_WITH_POWER_UP_OPERATION_NOT_APPLICABLE_FOR_TWO_HAND_CONTROL,

        /// <summary>
        ///Mute Lamp Output (ML)
        /// </summary>
        [System.ComponentModel.Description("GUID-4E8B4D60-1BED-44F3-AB8F-E8DF9DF68C33.html")]
        MUTE_LAMP_OUTPUT_ML,

        /// <summary>
        ///Mute Off Delay Time (TOFFdelay)
        /// </summary>
        [System.ComponentModel.Description("GUID-4D41B7D9-FB5B-49F6-A6B1-527B0F69C738.html")]
        MUTE_OFF_DELAY_TIME,

        /// <summary>
        ///Mute On Power Up
        /// </summary>
        [System.ComponentModel.Description("GUID-DC9D1272-306F-4723-9662-84550A936223.html")]
        MUTE_ON_POWER_UP,

        /// <summary>
        ///Mute Sensor Pair Debounce Times (Tp1, Tp2)
        /// </summary>
        [System.ComponentModel.Description("GUID-A4631C9B-D056-4F2F-841D-58C4900808D5.html")]
        MUTE_SENSOR_PAIR_DEBOUNCE_TIMES,

        /// <summary>
        ///Muting Block
        /// </summary>
        [System.ComponentModel.Description("GUID-0AC34F34-E4AD-4F67-8239-E622ADF531D2.html")]
        MUTING_BLOCK,

        /// <summary>
        ///Muting Function Requirements
        /// </summary>
        [System.ComponentModel.Description("GUID-16495E05-C310-4306-9670-83A0FF84887A.html")]
        MUTING_FUNCTION_REQUIREMENTS,

        /// <summary>
        ///Muting Sensor
        /// </summary>
        [System.ComponentModel.Description("GUID-5C2418A8-3CE2-4529-BB6A-3608591AF882.html")]
        MUTING_SENSOR,

        /// <summary>
        ///Muting Time Limit
        /// </summary>
        [System.ComponentModel.Description("GUID-67623288-8EAC-42BE-A254-8C0B72E209C7.html")]
        MUTING_TIME_LIMIT,

        /// <summary>
        ///Network Settings - Basic Tab
        /// </summary>
        [System.ComponentModel.Description("GUID-36A8EFF1-CF15-4170-8F93-2C5E4BB8584C.html")]
        NETWORK_SETTINGS_BASIC_TAB,

        /// <summary>
        ///Network Settings - EtherCAT
        /// </summary>
        [System.ComponentModel.Description("GUID-5FCA2385-A823-449B-BE93-3307656138C1.html")]
        NETWORK_SETTINGS_ETHERCAT,

        /// <summary>
        ///Network Settings - Field Bus Tab
        /// </summary>
        [System.ComponentModel.Description("GUID-A01234F0-5AE5-402A-9932-CDA86953CC3A.html")]
        NETWORK_SETTINGS_FIELD_BUS_TAB,

        /// <summary>
        ///Network Settings: Modbus TCP, Ethernet/IP, PCCC
        /// </summary>
        [System.ComponentModel.Description("GUID-5F181B2D-A598-4E3C-B095-9222E4F72979.html")]
        NETWORK_SETTINGS_MODBUS_TCP_ETHERNET_IP_PCCC,

        /// <summary>
        ///Network Settings - Network Access Tab
        /// </summary>
        [System.ComponentModel.Description("GUID-94EB7D33-954F-4CC1-A744-05EF6D3A13C3.html")]
        NETWORK_SETTINGS_NETWORK_ACCESS_TAB,

        /// <summary>
        ///Network Settings - PROFINET
        /// </summary>
        [System.ComponentModel.Description("GUID-7B26F84A-3CA1-4072-873D-92BD30D6413A.html")]
        NETWORK_SETTINGS_PROFINET,

        /// <summary>
        ///New Project
        /// </summary>
        [System.ComponentModel.Description("GUID-6CD89148-E34C-4FF9-A70A-F5DF9AB6B94B.html")]
        NEW_PROJECT,

        /// <summary>
        ///Non-Safety Input Devices
        /// </summary>
        [System.ComponentModel.Description("GUID-01D9DDA7-FB68-44C5-8FF7-9113B4678629.html")]
        NON_SAFETY_INPUT_DEVICES,

        /// <summary>
        ///Notes on Confirming or Writing a Configuration to a Configured SC10-2 or XS/SC26 FID 3 or Later
        /// </summary>
        [System.ComponentModel.Description("GUID-F29A8F1E-8007-4DF2-9235-3F1CE661A936.html")]
        NOTES_ON_CONFIRMING_OR_WRITING_A_CONFIGURATION_TO_A_CONFIGURED_SC10_2_OR_XS_SC26_FID_3_OR_LATER,

        /// <summary>
        ///One-Shot Block (OSB)
        /// </summary>
        [System.ComponentModel.Description("GUID-E22B5E3C-6874-4E26-9B44-7B6421B22EBD.html")]
        ONE_SHOT_BLOCK,

        /// <summary>
        ///Optical Sensor
        /// </summary>
        [System.ComponentModel.Description("GUID-DC196799-6F3D-4CC7-98FC-4AB8D4AA2CB6.html")]
        OPTICAL_SENSOR,

        /// <summary>
        ///Optical Sensor Requirements
        /// </summary>
        [System.ComponentModel.Description("GUID-96B47AF1-3842-4F51-A9E2-8B3169CA92AD.html")]
        OPTICAL_SENSOR_REQUIREMENTS,

        /// <summary>
        ///Optional Muting Attributes
        /// </summary>
        [System.ComponentModel.Description("GUID-250E0FDD-E088-400B-B1EA-ED625ACEFADC.html")]
        OPTIONAL_MUTING_ATTRIBUTES,

        /// <summary>
        ///Output Module (Solid State or Relay) Status Indicators
        /// </summary>
        [System.ComponentModel.Description("GUID-F5E70395-BC55-4AA1-B9A6-03C1595FF373.html")]
        OUTPUT_MODULE_SOLID_STATE_OR_RELAY_STATUS_INDICATORS,

        /// <summary>
        ///Output Status Bits
        /// </summary>
        [System.ComponentModel.Description("GUID-59E7D7CB-CBA9-4D08-8C04-3242B40E6171.html")]
        OUTPUT_STATUS_BITS,

        /// <summary>
        ///Outputs from Safety Controller/Inputs to PLC
        /// </summary>
        [System.ComponentModel.Description("GUID-98F32CDD-7C61-43D3-A448-5BF4577D7C4B.html")]
        OUTPUTS_FROM_SAFETY_CONTROLLER_INPUTS_TO_PLC,

        /// <summary>
        ///Outputs from the Safety Controller / Inputs to the PLC
        /// </summary>
        [System.ComponentModel.Description("GUID-FCF7671C-B3B2-43A7-B290-200015943F86.html")]
        OUTPUTS_FROM_THE_SAFETY_CONTROLLER_INPUTS_TO_THE_PLC,

        /// <summary>
        ///Overvoltage Category II and III Installations (EN 50178 and IEC 60664-1)
        /// </summary>
        [System.ComponentModel.Description("GUID-93D9BC4B-4AD5-4C44-973B-119E07DBB6A8.html")]
        OVERVOLTAGE_CATEGORY_II_AND_III_INSTALLATIONS_EN_50178_AND_IEC_60664_1,

        /// <summary>
        ///Password (Ethernet) (Or PIN for USB)
        /// </summary>
        [System.ComponentModel.Description("GUID-05809FFA-098E-4883-9220-ABDFDCF3EAF5.html")]
        PASSWORD_ETHERNET_OR_PIN_USB,

        /// <summary>
        ///Password Manager
        /// </summary>
        [System.ComponentModel.Description("GUID-93889FBC-A25D-4C66-925D-1F3B46A826AF.html")]
        PASSWORD_MANAGER,

        /// <summary>
        ///PC Requirements
        /// </summary>
        [System.ComponentModel.Description("GUID-B5260EBB-6FEE-456A-BE6F-EF0BF75EF2C6.html")]
        PC_REQUIREMENTS,

        /// <summary>
        ///Photoelectric Sensors (Opposed Mode)
        /// </summary>
        [System.ComponentModel.Description("GUID-E0E274F1-5E83-4B7E-A687-82192FF20BEC.html")]
        PHOTOELECTRIC_SENSORS_OPPOSED_MODE,

        /// <summary>
        ///Photoelectric Sensors (Polarized Retroreflective Mode)
        /// </summary>
        [System.ComponentModel.Description("GUID-06FC92E7-F037-437A-B104-87CD879159FB.html")]
        PHOTOELECTRIC_SENSORS_POLARIZED_RETROREFLECTIVE_MODE,

        /// <summary>
        ///XS/SC26 Safety Controller PLC Configuration
        /// </summary>
        [System.ComponentModel.Description("GUID-12FB40D3-2F96-4CC1-925B-BD5C38E05D36.html")]
        PLC_CONFIGURATION,

        /// <summary>
        ///PLC Input Assembly Instance 100 (0x64), 8 Registers: V/O Status, Fault Index Word
        /// </summary>
        [System.ComponentModel.Description("GUID-F4D5993A-E79D-43DD-8CF7-3C9291EF1EF8.html")]
        PLC_INPUT_ASSEMBLY_INSTANCE_100_0_64_8_REGISTERS_VO_STATUS_FAULT,

        /// <summary>
        ///PLC Input Assembly Instance 101 (0x65), 104 Registers: Fault Index Words
        /// </summary>
        [System.ComponentModel.Description("GUID-CFBE9680-45F9-4FDC-B7F0-A355C1AA1BED.html")]
        PLC_INPUT_ASSEMBLY_INSTANCE_101_0_65_104_REGISTERS_FAULT_INDEX_WORDS,

        /// <summary>
        ///PLC Input Assembly Instance 102 (0x66), 150 Registers: Error Log Only
        /// </summary>
        [System.ComponentModel.Description("GUID-85FF249F-2BC5-4958-9862-E01643CC09B3.html")]
        PLC_INPUT_ASSEMBLY_INSTANCE_102_0_66_150_REGISTERS_ERROR_LOG_ONLY,

        /// <summary>
        ///PLC Input Assembly Instance 103(0x67), 35 Registers: RESET CANCEL DELAY
        /// </summary>
        [System.ComponentModel.Description("GUID-010C77D4-0589-40A7-BBEE-A35818688838.html")]
        PLC_INPUT_ASSEMBLY_INSTANCE_103_0_67_35_REGISTERS_RESET_CANCEL_DELAY,

        /// <summary>
        ///PLC Input Assembly Instance 104(0x68), 112 Registers: RESET CANCEL DELAY Plus ISD
        /// </summary>
        [System.ComponentModel.Description("GUID-572463AA-2B00-4EC6-B0E1-5919D945776D.html")]
        PLC_INPUT_ASSEMBLY_INSTANCE_104_0_68_112_REGISTERS_RESET_CANCEL_DELAY_PLUS_ISD,

        /// <summary>
        ///PLC Input Assembly Instance 105(0x69), 240 Registers: 8 ISD Chains
        /// </summary>
        [System.ComponentModel.Description("GUID-3EFC520E-7001-433E-8E15-F6A3D09205FA.html")]
        PLC_INPUT_ASSEMBLY_INSTANCE_105_0_69_240_REGISTERS_8_ISD_CHAINS,

        /// <summary>
        ///PLC Output Assembly Instance 112(0x70), 2 Registers: Basic VI
        /// </summary>
        [System.ComponentModel.Description("GUID-6A3C1713-A40D-4B1B-BB35-809716C370AC.html")]
        PLC_OUTPUT_ASSEMBLY_INSTANCE_112_0_70_2_REGISTERS_BASIC_VI,

        /// <summary>
        ///PLC Output Assembly Instance 113(0x71), 11 Registers: Expanded VI Plus VRCD
        /// </summary>
        [System.ComponentModel.Description("GUID-7B7BBE3E-E090-4BA0-A6D6-0F543AB79641.html")]
        PLC_OUTPUT_ASSEMBLY_INSTANCE_113_0X71_11_REGISTERS_EXPANDED_VI_PLUS_VRCD,

        /// <summary>
        ///PLC Output Assembly Instance 114(0x72), 14 Registers: Expanded VI, VRCD, Plus ISD
        /// </summary>
        [System.ComponentModel.Description("GUID-28F915A9-F0F1-44D0-A0B9-733AA1387213.html")]
        PLC_OUTPUT_ASSEMBLY_INSTANCE_114_0_72_14_REGISTERS_EXPANDED_VI_VRCD_PLUS_ISD,

        /// <summary>
        ///PLC Tags/Labels File Creation
        /// </summary>
        [System.ComponentModel.Description("GUID-6B3DFD08-1768-4743-BBEA-38DFEDB5F679.html")]
        PLC_TAGS_LABELS_FILE_CREATION,

        /// <summary>
        ///PLC-5, SLC 500, and MicroLogix PCCC
        /// </summary>
        [System.ComponentModel.Description("GUID-178C9BF9-30E0-4560-87FE-8784340D7A25.html")]
        PLC5_SLC500_AND_MICROLOGIX_PCCC,

        /// <summary>
        ///Positive-Opening Safety Switches
        /// </summary>
        [System.ComponentModel.Description("GUID-3F046B96-3A19-452A-A325-6E4C342D8EE9.html")]
        POSITIVE_OPENING_SAFETY_SWITCHES,

        /// <summary>
        ///Press Control
        /// </summary>
        [System.ComponentModel.Description("GUID-DF2DDC47-266E-4948-87DB-9CC1F1F9BE6A.html")]
        PRESS_CONTROL,

        /// <summary>
        ///Press Control Function Block Examples
        /// </summary>
        [System.ComponentModel.Description("GUID-6EDEE40C-5F17-4A14-AAC0-67F251DFEF11.html")]
        PRESS_CONTROL_FUNCTION_BLOCK_EXAMPLES,

        /// <summary>
        ///Press Control Function Block with Single Actuator Control Configured (X24 Input = Act 1)
        /// </summary>
        [System.ComponentModel.Description("GUID-E142688E-CDED-4FB5-BB00-0A162EFBACF7.html")]
        PRESS_CONTROL_FUNCTION_BLOCK_WITH_SINGLE_ACTUATOR_CONTROL_CONFIGURED,

        /// <summary>
        ///Press Control Function Block with the Manual Upstroke Setting Configured
        /// </summary>
        [System.ComponentModel.Description("GUID-4CACE492-F858-4515-85FB-E46E2AF7B1D3.html")]
        PRESS_CONTROL_FUNCTION_BLOCK_WITH_THE_MANUAL_UPSTROKE_SETTING_CONFIGURED,

        /// <summary>
        ///Press Control Inputs Function Block
        /// </summary>
        [System.ComponentModel.Description("GUID-84A922C7-F192-431D-96FE-85E7485CEBCD.html")]
        PRESS_CONTROL_INPUTS_FUNCTION_BLOCK,

        /// <summary>
        ///Press Control Mode Function Block Checks
        /// </summary>
        [System.ComponentModel.Description("GUID-F2895A41-7199-4996-ACFD-DC8D1F35C635.html")]
        PRESS_CONTROL_MODE_FUNCTION_BLOCK_CHECKS,

        /// <summary>
        ///Press Control Mute Sensor
        /// </summary>
        [System.ComponentModel.Description("GUID-C4E0BF05-3F08-44A2-89D1-BF6C02480D2A.html")]
        PRESS_CONTROL_MUTE_SENSOR,

        /// <summary>
        ///Press Control Sequential STOP (SQS) Function
        /// </summary>
        [System.ComponentModel.Description("GUID-BB7F96A1-ED39-4FA1-AB32-5070CB670D94.html")]
        PRESS_CONTROL_SEQUENTIAL_STOP_SQS_FUNCTION,

        /// <summary>
        ///Press Control SQS or SQS AMP PCMS Checks (SQX2/SQX4 Not Applicable for SQS)
        /// </summary>
        [System.ComponentModel.Description("GUID-33D099E6-B1D9-4EDF-9054-D817FE41D10B.html")]
        PRESS_CONTROL_SQS_OR_SQS_AMP_PCMS_CHECKS,

        /// <summary>
        ///Press Control Status Output Functionality
        /// </summary>
        [System.ComponentModel.Description("GUID-DCDC8BBB-7178-4727-9E33-60E9E28F5CE7.html")]
        PRESS_CONTROL_STATUS_OUTPUT_FUNCTIONALITY,

        /// <summary>
        ///Print Options
        /// </summary>
        [System.ComponentModel.Description("GUID-EB69EAED-5622-40F7-B362-0B06A7849C63.html")]
        PRINT_OPTIONS,

        /// <summary>
        ///Product Description
        /// </summary>
        [System.ComponentModel.Description("GUID-9A085AC6-C220-4193-A5FB-7B01A350437A.html")]
        PRODUCT_DESCRIPTION,

        /// <summary>
        ///Product Support and Maintenance
        /// </summary>
        [System.ComponentModel.Description("GUID-FEC2374B-68DD-4B56-B51F-B5434A78FF10.html")]
        PRODUCT_SUPPORT_AND_MAINTENANCE,

        /// <summary>
        ///PROFINET
        /// </summary>
        [System.ComponentModel.Description("GUID-ADE7E6D8-FC8A-43B6-8847-CE1F6DA765D1.html")]
        PROFINET,

        /// <summary>
        ///PROFINET and the Safety Controllers
        /// </summary>
        [System.ComponentModel.Description("GUID-8C01E4BD-31D4-4967-A3A3-D8BE309ABD4C.html")]
        PROFINET_AND_THE_SAFETY_CONTROLLERS,

        /// <summary>
        ///PROFINET IO Data Model
        /// </summary>
        [System.ComponentModel.Description("GUID-63CA082C-13DB-4563-A633-F46F654D262A.html")]
        PROFINET_IO_DATA_MODEL,

        /// <summary>
        ///Project Settings
        /// </summary>
        [System.ComponentModel.Description("GUID-4948A71F-0651-4184-888B-F961535F22B7.html")]
        PROJECT_SETTINGS,

        /// <summary>
        ///Protective Safety Stop
        /// </summary>
        [System.ComponentModel.Description("GUID-0DE0A4EE-E01E-4A11-93D1-EAE660064EB3.html")]
        PROTECTIVE_SAFETY_STOP,

        /// <summary>
        ///Protective Safety Stop Requirements
        /// </summary>
        [System.ComponentModel.Description("GUID-EF707484-0227-47E4-8357-0CD568DA132C.html")]
        PROTECTIVE_SAFETY_STOP_REQUIREMENTS,

        /// <summary>
        ///Read Extended Individual Fault Index Values
        /// </summary>
        [System.ComponentModel.Description("GUID-FC0F1CD2-4865-4DC2-836D-ADFAEB407825.html")]
        READ_EXTENDED_INDIVIDUAL_FAULT_INDEX_VALUES,

        /// <summary>
        ///Read Extended Virtual Output Fault Bits
        /// </summary>
        [System.ComponentModel.Description("GUID-52A5AD41-B77A-4D5A-816A-83464530D038.html")]
        READ_EXTENDED_VIRTUAL_OUTPUT_FAULT_BITS,

        /// <summary>
        ///Read Extended Virtual Output Status
        /// </summary>
        [System.ComponentModel.Description("GUID-CD96F2E5-2FE9-4EF4-97C7-C501DBCB0581.html")]
        READ_EXTENDED_VIRTUAL_OUTPUT_STATUS,

        /// <summary>
        ///Read ISD Response (SC10-2 or CALVAVO ISD up to 2 ISD Chains)
        /// </summary>
        [System.ComponentModel.Description("GUID-7BF983C6-DA33-44E7-BBEC-8CFBD24EF66A.html")]
        READ_ISD_RESPONSE_SC10_2_OR_CALVAVO_ISD_UP_TO_2_ISD_CHAINS,

        /// <summary>
        ///Read ISD Response (CALVAVO ISD models only up to 8 ISD Chains)
        /// </summary>
        [System.ComponentModel.Description("GUID-293982F8-B85D-4E0E-91DE-C5B2F4F2F57B.html")]
        READ_ISD_RESPONSE_CALVAVO_ISD_MODELS_ONLY_UP_TO_8_ISD_CHAINS,

        /// <summary>
        ///Read Safety Controller Outputs
        /// </summary>
        [System.ComponentModel.Description("GUID-7C4404C7-5EDA-470D-BFED-B4314710D993.html")]
        READ_SAFETY_CONTROLLER_OUTPUTS,

        /// <summary>
        ///Read Safety Controller Outputs Example
        /// </summary>
        [System.ComponentModel.Description("GUID-556BD7D4-78FB-448B-B26F-5ECA7ABB7358.html")]
        READ_SAFETY_CONTROLLER_OUTPUTS_EXAMPLE,

        /// <summary>
        ///Read System Information Example
        /// </summary>
        [System.ComponentModel.Description("GUID-2F56010C-17F5-47D9-8EE2-36584266440F.html")]
        READ_SYSTEM_INFORMATION_EXAMPLE,

        /// <summary>
        ///Read Virtual Output Status Example
        /// </summary>
        [System.ComponentModel.Description("GUID-13252AC6-DC9E-48EE-A4A2-EA92314B3180.html")]
        READ_VIRTUAL_OUTPUT_STATUS_EXAMPLE,

        /// <summary>
        ///Read Virtual Outputs, Virtual Manual Reset And Cancel Off Delay Feedback
        /// </summary>
        [System.ComponentModel.Description("GUID-E52B6DEF-DA09-4A1A-BD79-E0D03644E507.html")]
        READ_VIRTUAL_OUTPUTS_VIRTUAL_MANUAL_RESET_AND_CANCEL_OFF_DELAY_FEEDBACK,

        /// <summary>
        ///Recover the PIN or Password
        /// </summary>
        [System.ComponentModel.Description("GUID-6A899D3E-82F0-4673-B3EB-2FFF47124244.html")]
        RECOVER_THE_PIN_OR_PASSWORD,

        /// <summary>
        ///Recovering from a Lockout
        /// </summary>
        [System.ComponentModel.Description("GUID-A0751570-11E6-44E6-9030-8E4172CC5E83.html")]
        RECOVERING_FROM_A_LOCKOUT,

        /// <summary>
        ///Reference Signals
        /// </summary>
        [System.ComponentModel.Description("GUID-82B68789-1F55-4C4B-AC3E-5204104E48D2.html")]
        REFERENCE_SIGNALS,

        /// <summary>
        ///Repairs and Warranty Service
        /// </summary>
        [System.ComponentModel.Description("GUID-30627F48-5739-4716-B337-95C159275462.html")]
        REPAIRS_AND_WARRANTY_SERVICE,

        /// <summary>
        ///Replacement Parts and Accessories
        /// </summary>
        [System.ComponentModel.Description("GUID-292DCAA5-79F9-4CE8-B10F-ECA1C9852A2F.html")]
        REPLACEMENT_PARTS_AND_ACCESSORIES,

        /// <summary>
        ///Request Device List and Clear Count Change Flag in an ISD Chain via ISD
        /// </summary>
        [System.ComponentModel.Description("GUID-3260F72A-40FB-4C28-9ACC-33D481238CDA.html")]
        REQUEST_DEVICE_LIST_AND_CLEAR_COUNT_CHANGE_FLAG_IN_AN_ISD_CHAIN_VIA_ISD,

        /// <summary>
        ///Request Device List and Re-baseline an ISD Chain via ISD
        /// </summary>
        [System.ComponentModel.Description("GUID-EFC07E32-DDE0-453E-ABCC-AE947E94FE74.html")]
        REQUEST_DEVICE_LIST_AND_RE_BASELINE_AN_ISD_CHAIN_VIA_ISD,

        /// <summary>
        ///Request Performance and Status Information about an Individual Device via ISD
        /// </summary>
        [System.ComponentModel.Description("GUID-2FAA4E40-A302-4C46-888E-68F5BBF7B8D7.html")]
        REQUEST_PERFORMANCE_AND_STATUS_INFORMATION_ABOUT_AN_INDIVIDUAL_DEVICE_VIA_ISD,

        /// <summary>
        ///WARNING: Requirements for Bypassing Safeguards
        /// </summary>
        [System.ComponentModel.Description("GUID-5DA85A40-904C-4BE2-94A9-6217E788645C.html")]
        REQUIREMENTS_OF_BYPASSING_SAFEGUARDS,

        /// <summary>
        ///Reset/Cancel Delay 16-Bit Actuation Code Feedback
        /// </summary>
        [System.ComponentModel.Description("GUID-285D477C-F3D0-4F6E-B98D-7816F3CDA695.html")]
        RESET_CANCEL_DELAY_16_BIT_ACTUATION_CODE_FEEDBACK,

        /// <summary>
        ///Reset/Cancel Delay (RCD) 16-Bit Actuation Code
        /// </summary>
        [System.ComponentModel.Description("GUID-CDC65C71-2432-41AC-987D-DFE9BE582426.html")]
        RESET_CANCEL_DELAY_RCD_16_BIT_ACTUATION_CODE,

        /// <summary>
        ///Reset Logic: Manual or Automatic Reset
        /// </summary>
        [System.ComponentModel.Description("GUID-36A5AA0F-DD6C-4D41-9FB3-5A940AC545A9.html")]
        RESET_LOGIC_MANUAL_OR_AUTOMATIC_RESET,

        /// <summary>
        ///Reset Signal Requirements
        /// </summary>
        [System.ComponentModel.Description("GUID-F7BAEE67-6637-4190-AA0E-3BB3675EFFF4.html")]
        RESET_SIGNAL_REQUIREMENTS,

        /// <summary>
        ///Reset the Safety Controller to Factory Defaults
        /// </summary>
        [System.ComponentModel.Description("GUID-E9B33539-CB1E-4C9C-AEE7-A928F036C623.html")]
        RESET_THE_SAFETY_CONTROLLER_TO_FACTORY_DEFAULTS,

        /// <summary>
        ///Retrieving Current Fault Information
        /// </summary>
        [System.ComponentModel.Description("GUID-EF93A4EE-D4A9-4B31-9CE5-875CB71C5348.html")]
        RETRIEVING_CURRENT_FAULT_INFORMATION,

        /// <summary>
        ///Rope/Cable Pull
        /// </summary>
        [System.ComponentModel.Description("GUID-65230185-EB9B-40B9-AF73-5A92C6936967.html")]
        ROPE_CABLE_PULL,

        /// <summary>
        ///Rope/Cable Pull Installation Guidelines
        /// </summary>
        [System.ComponentModel.Description("GUID-3724F8FA-3455-4D24-A414-131EDC9EED6C.html")]
        ROPE_CABLE_PULL_INSTALLATION_GUIDELINES,

        /// <summary>
        ///RSLogix5000 Configuration for Explicit Messaging
        /// </summary>
        [System.ComponentModel.Description("GUID-F0196CE0-19E2-4AED-8B4C-D62FD24D1C51.html")]
        RSLOGIX5000_CONFIGURATION_EXPLICIT_MESSAGING,

        /// <summary>
        ///Safe Working Procedures and Training
        /// </summary>
        [System.ComponentModel.Description("GUID-FB9C28A5-A81E-4AD1-A50D-7060F78454DB.html")]
        SAFE_WORKING_PROCEDURES_AND_TRAINING,

        /// <summary>
        ///Safety Circuit Integrity and ISO 13849-1 Safety Circuit Principles
        /// </summary>
        [System.ComponentModel.Description("GUID-8195A9A4-EDB8-49A9-AB1A-8CD9A15B81E6.html")]
        SAFETY_CIRCUIT_INTEGRITY_AND_ISO_13849_1_SAFETY_CIRCUIT_PRINCIPLES,

        /// <summary>
        ///Safety Circuit Integrity Levels
        /// </summary>
        [System.ComponentModel.Description("GUID-4D65181F-F735-48F8-ABE6-D88A9F8135D1.html")]
        SAFETY_CIRCUIT_INTEGRITY_LEVELS,

        /// <summary>
        ///Safety Controller Output Registers/Modbus TCP Input or Holding Registers
        /// </summary>
        [System.ComponentModel.Description("GUID-7D53BE00-B775-4FAD-9D27-E5120600B0FD.html")]
        SAFETY_CONTROLLER_OUTPUT_REGISTERS_MODBUS_TCP_INPUT_OR_HOLDING_REGISTERS,

        /// <summary>
        ///Safety Input Bus Monitor
        /// </summary>
        [System.ComponentModel.Description("GUID-643C3591-A9D9-4380-860E-57992B8C8992.html")]
        SAFETY_INPUT_BUS_MONITOR,

        /// <summary>
        ///Safety Input Device Operation (E-Stop, Rope Pull, Optical Sensor, Safety Mat, Protective Stop, Gate Switch, ISD Device Chain)
        /// </summary>
        [System.ComponentModel.Description("GUID-DC54F6B7-38BE-4634-87B4-42C3F411C089.html")]
        SAFETY_INPUT_DEVICE_OPERATION_E_STOP_ROPE_PULL_OPTICAL_SENSOR_SAFETY_MAT_PROTECTIVE_STOP_GATE_SWITCH_ISD_DEVICE_CHAIN,

        /// <summary>
        ///Safety Input Device Options
        /// </summary>
        [System.ComponentModel.Description("GUID-B4225D0F-38C6-49ED-ACC8-039CD95F9973.html")]
        SAFETY_INPUT_DEVICE_OPTIONS,

        /// <summary>
        ///Safety Input Device Properties
        /// </summary>
        [System.ComponentModel.Description("GUID-31E0318C-879F-4D91-BA83-EBD8DA2AE21A.html")]
        SAFETY_INPUT_DEVICE_PROPERTIES,

        /// <summary>
        ///Safety Input Devices
        /// </summary>
        [System.ComponentModel.Description("GUID-CAC61C50-29D0-45E4-AB53-F6563B5B6550.html")]
        SAFETY_INPUT_DEVICES,

        /// <summary>
        ///Safety Interlock Switch Requirements
        /// </summary>
        [System.ComponentModel.Description("GUID-994C3B9B-C252-47D3-BFD7-EC0C41C27A42.html")]
        SAFETY_INTERLOCK_SWITCH_REQUIREMENTS,

        /// <summary>
        ///Safety Mat
        /// </summary>
        [System.ComponentModel.Description("GUID-3E93F610-5A23-4D7C-9B0C-ECF89A4FFD4E.html")]
        SAFETY_MAT,

        /// <summary>
        ///Safety Mat Hookup Options
        /// </summary>
        [System.ComponentModel.Description("GUID-D9835456-2C32-4D7D-8733-2783A88E315F.html")]
        SAFETY_MAT_HOOKUP_OPTIONS,

        /// <summary>
        ///Safety Mat Installation
        /// </summary>
        [System.ComponentModel.Description("GUID-8653BAD3-FE98-49D9-A345-4E88FC4A474D.html")]
        SAFETY_MAT_INSTALLATION,

        /// <summary>
        ///Safety Mat Requirements
        /// </summary>
        [System.ComponentModel.Description("GUID-D9DF88EB-9FC0-445D-8C68-19BDD2AEAA81.html")]
        SAFETY_MAT_REQUIREMENTS,

        /// <summary>
        ///Safety Mat Safety Distance/Minimum Distance
        /// </summary>
        [System.ComponentModel.Description("GUID-F25260CC-DAF0-4755-B387-AEF66DCD382C.html")]
        SAFETY_MAT_SAFETY_DISTANCE_MINIMUM_DISTANCE,

        /// <summary>
        ///Safety Mat System Design and Construction
        /// </summary>
        [System.ComponentModel.Description("GUID-3EF3A75A-02EB-4BDB-B79C-2C9F30D72E56.html")]
        SAFETY_MAT_SYSTEM_DESIGN_AND_CONSTRUCTION,

        /// <summary>
        ///Safety Output Off-Delay Function
        /// </summary>
        [System.ComponentModel.Description("GUID-D1291761-0D28-4709-B307-FB27B58CA9A6.html")]
        SAFETY_OUTPUT_OFF_DELAY_FUNCTION,

        /// <summary>
        ///Safety Output Off-Delay Function and Latch Reset
        /// </summary>
        [System.ComponentModel.Description("GUID-64CBA41E-0594-477B-B2B4-25347F9CEDCE.html")]
        SAFETY_OUTPUT_OFF_DELAY_FUNCTION_AND_LATCH_RESET,

        /// <summary>
        ///Safety Output Off-Delay Function Cancel Delay Input
        /// </summary>
        [System.ComponentModel.Description("GUID-D36ACD33-DD0A-4767-9E95-1BF7F8A9856D.html")]
        SAFETY_OUTPUT_OFF_DELAY_FUNCTION_CANCEL_DELAY_INPUT,

        /// <summary>
        ///Safety Output Off-Delay Function Controlling Inputs
        /// </summary>
        [System.ComponentModel.Description("GUID-04540862-57C0-4292-9D3E-D03DB8BBD270.html")]
        SAFETY_OUTPUT_OFF_DELAY_FUNCTION_CONTROLLING_INPUTS,

        /// <summary>
        ///Safety Outputs
        /// </summary>
        [System.ComponentModel.Description("GUID-6D596245-DA42-4F21-9A4A-39114B17E963.html")]
        SAFETY_OUTPUTS,

        /// <summary>
        /// Safety Protective Stop Circuits
        /// </summary>
        [System.ComponentModel.Description("GUID-B5A4DF55-E829-4778-9366-5380FA2A9C50.html")]
        SAFETY_PROTECTIVE_STOP_CIRCUITS,

        /// <summary>
        ///Safety Relay Outputs
        /// </summary>
        [System.ComponentModel.Description("GUID-4E5AD120-D410-4924-816A-49F939171646.html")]
        SAFETY_RELAY_OUTPUTS,

        /// <summary>
        ///Sample Configurations
        /// </summary>
        [System.ComponentModel.Description("GUID-BF6464C0-497A-4AA8-AC6F-2E64FA276958.html")]
        SAMPLE_CONFIGURATIONS,

        /// <summary>
        ///Saving a Configuration
        /// </summary>
        [System.ComponentModel.Description("GUID-5E6A22CD-A812-42A1-8963-065903DF1FC7.html")]
        SAVING_A_CONFIGURATION,

        /// <summary>
        ///Saving and Confirming a Configuration
        /// </summary>
        [System.ComponentModel.Description("GUID-97160C7E-C269-4328-AB6B-34C11481CF8A.html")]
        SAVING_AND_CONFIRMING_A_CONFIGURATION,

        /// <summary>
        ///Using the XS/SC26 SC-M2/3 Drive and SC-XMP2 Programming Tool
        /// </summary>
        [System.ComponentModel.Description("GUID-6949490F-98AB-48B4-8B14-051E97BE7C45.html")]
        SC_XM2_3_DRIVE_AND_SC_XMP2_PROGRAMMING_TOOL,

        /// <summary>
        ///SC10-2 Applications
        /// </summary>
        [System.ComponentModel.Description("GUID-53815A1A-6C3E-48A9-89E6-62910019C2EF.html")]
        SC10_2_APPLICATIONS,

        /// <summary>
        ///SC10-2 Automatic Terminal Optimization (ATO) Feature with External Terminal Blocks (ETB)
        /// </summary>
        [System.ComponentModel.Description("GUID-52E25BD4-0385-49C8-89C0-E2F6E7A59C69.html")]
        SC10_2_AUTOMATIC_TERMINAL_OPTIMIZATION_ATO_FEATURE_WITH_EXTERNAL_TERMINAL_BLOCKS_ETB,

        /// <summary>
        ///SC10-2 Example Configuration without Automatic Terminal Optimization
        /// </summary>
        [System.ComponentModel.Description("GUID-ABD0EE42-7EE0-484C-9C06-B83CBC625D91.html")]
        SC10_2_EXAMPLE_CONFIGURATION_WITHOUT_AUTOMATIC_TERMINAL_OPTIMIZATION,

        /// <summary>
        ///SC10-2 Fault Code Table
        /// </summary>
        [System.ComponentModel.Description("GUID-3EA87F84-69AA-4F95-902F-FC830B4D6D53.html")]
        SC10_2_FAULT_CODE_TABLE,

        /// <summary>
        ///SC10-2 Features and Indicators
        /// </summary>
        [System.ComponentModel.Description("GUID-BCD8AB02-F677-41E3-8EF5-18FC742ADEEA.html")]
        SC10_2_FEATURES_AND_INDICATORS,

        /// <summary>
        ///SC10-2 LED Status
        /// </summary>
        [System.ComponentModel.Description("GUID-C6918FFE-2C24-4CE3-BE26-4ED304538921.html")]
        SC10_2_LED_STATUS,

        /// <summary>
        ///SC10-2 Models
        /// </summary>
        [System.ComponentModel.Description("GUID-1303B5C5-E4FE-43FA-9BD5-86F95F082323.html")]
        SC10_2_MODELS,

        /// <summary>
        ///SC10-2 Overview
        /// </summary>
        [System.ComponentModel.Description("GUID-3CDEBF94-20A6-4E1B-8F9F-70E66ED10F13.html")]
        SC10_2_OVERVIEW,

        /// <summary>
        ///SC10-2 Password Manager
        /// </summary>
        [System.ComponentModel.Description("GUID-76C873E3-7230-415C-BDA1-F7F4E5929651.html")]
        SC10_2_PASSWORD_MANAGER,

        /// <summary>
        ///SC10-2 Safety and Non-Safety Input Devices
        /// </summary>
        [System.ComponentModel.Description("GUID-E81A2A29-F540-4557-9F44-DA5EF24BB978.html")]
        SC10_2_SAFETY_AND_NON_SAFETY_INPUT_DEVICES,

        /// <summary>
        ///SC10-2 Safety Relay Outputs
        /// </summary>
        [System.ComponentModel.Description("GUID-9B809259-B93E-4328-8EE0-9DE14CFA0A83.html")]
        SC10_2_SAFETY_RELAY_OUTPUTS,

        /// <summary>
        ///SC10-2 Specifications
        /// </summary>
        [System.ComponentModel.Description("GUID-1557B491-D008-4830-9744-2032AABC9BF2.html")]
        SC10_2_SPECIFICATIONS,

        /// <summary>
        ///SC10-2 Status Outputs and Virtual Status Outputs
        /// </summary>
        [System.ComponentModel.Description("GUID-574375DD-E1B2-4120-B5F7-8283D8CEBA9C.html")]
        SC10_2_STATUS_OUTPUTS_AND_VIRTUAL_STATUS_OUTPUTS,

        /// <summary>
        ///Using Automatic Terminal Optimization
        /// </summary>
        [System.ComponentModel.Description("GUID-51425998-2D7A-4B77-AB21-293DC29D4273.html")]
        SC10_2_USING_AUTOMATIC_TERMINAL_OPTIMIZATION,

        /// <summary>
        ///Using the SC-XM3 Drive and SC-XM3SW Programming Software
        /// </summary>
        [System.ComponentModel.Description("GUID-44FE782D-804B-418E-83FB-9B0131DCD3E4.html")]
        SC10_2_USING_THE_SC_XM3,

        /// <summary>
        ///Schedule of Required Checkouts
        /// </summary>
        [System.ComponentModel.Description("GUID-A34948F5-8817-40F2-9DD1-5B5E097DC55C.html")]
        SCHEDULE_OF_REQUIRED_CHECKOUTS,

        /// <summary>
        ///Set the IP Address Directly at the Device
        /// </summary>
        [System.ComponentModel.Description("GUID-230FDE34-9F93-4976-9BDE-4CEBD62752BC.html")]
        SET_THE_IP_ADDRESS_DIRECTLY_AT_THE_DEVICE,

        /// <summary>
        ///Set the IP Address in the Project
        /// </summary>
        [System.ComponentModel.Description("GUID-49D1FE66-A8D5-441F-8874-76B10FAE3FBA.html")]
        SET_THE_IP_ADDRESS_IN_THE_PROJECT,

        /// <summary>
        ///Settings
        /// </summary>
        [System.ComponentModel.Description("GUID-4DBD9D7E-5A8E-4F90-93BA-10C0132CF8AF.html")]
        SETTINGS,

        /// <summary>
        ///Shortcut Button Shortcuts
        /// </summary>
        [System.ComponentModel.Description("GUID-0147350A-B35B-4F40-9A23-BEC399BEF4C2.html")]
        SHORTCUT_BUTTON_SHORTCUTS,

        /// <summary>
        ///SI-RF Device
        /// </summary>
        [System.ComponentModel.Description("GUID-72FE03EC-95E9-46D6-96B9-2858D7AD08A9.html")]
        SI_RF_DEVICE,

        /// <summary>
        ///Signal Change of State Types
        /// </summary>
        [System.ComponentModel.Description("GUID-14F5D225-23BC-4E76-8C21-7DA53316F20E.html")]
        SIGNAL_CHANGE_OF_STATE_TYPES,

        /// <summary>
        ///Signal Debounce Times
        /// </summary>
        [System.ComponentModel.Description("GUID-C3035123-AAFD-4678-889F-4705B1DB9DAB.html")]
        SIGNAL_DEBOUNCE_TIMES,

        /// <summary>
        ///Simulation Mode
        /// </summary>
        [System.ComponentModel.Description("GUID-62A5527F-F840-4FF2-A4ED-FB5451BB2243.html")]
        SIMULATION_MODE,

        /// <summary>
        ///Simultaneity Timer Reset Function
        /// </summary>
        [System.ComponentModel.Description("GUID-FC90A4BE-8291-4AF0-9E8F-D0220BB1B489.html")]
        SIMULTANEITY_TIMER_RESET_FUNCTION,

        /// <summary>
        ///Software
        /// </summary>
        [System.ComponentModel.Description("GUID-2F20B3BF-A34B-45D2-905F-8A4B8C696E0E.html")]
        SOFTWARE,

        /// <summary>
        ///Software Error Codes
        /// </summary>
        [System.ComponentModel.Description("GUID-359A8438-6E03-4B95-9F2A-5532A7A4674E.html")]
        SOFTWARE_ERROR_CODES,

        /// <summary>
        ///Software Overview
        /// </summary>
        [System.ComponentModel.Description("GUID-966B673D-7392-4B04-B083-D31301436383.html")]
        SOFTWARE_OVERVIEW,

        /// <summary>
        ///Software Troubleshooting
        /// </summary>
        [System.ComponentModel.Description("GUID-5B9C87F5-0357-4A48-B505-3F1B70897588.html")]
        SOFTWARE_TROUBLESHOOTING,

        /// <summary>
        ///Solid-State Safety Outputs
        /// </summary>
        [System.ComponentModel.Description("GUID-00E9038B-F2DF-47D1-AA88-D6F90DEB9EEB.html")]
        SOLID_STATE_SAFETY_OUTPUTS,

        /// <summary>
        ///Specifications and Requirements
        /// </summary>
        [System.ComponentModel.Description("GUID-611DE0B1-D835-4A66-A641-F18D00704B3A.html")]
        SPECIFICATIONS_AND_REQUIREMENTS,

        /// <summary>
        ///Standards and Regulations
        /// </summary>
        [System.ComponentModel.Description("GUID-C62C9A39-B6C4-4572-B78C-97D8DAD1D74D.html")]
        STANDARDS_AND_REGULATIONS,

        /// <summary>
        ///Startup Configuration
        /// </summary>
        [System.ComponentModel.Description("GUID-1E05F317-0DB8-47D6-B9FF-0A368E5DA2FD.html")]
        STARTUP_CONFIGURATION,

        /// <summary>
        ///Status and Operating Information
        /// </summary>
        [System.ComponentModel.Description("GUID-83C1C83B-0473-43C6-AC3F-1FE702EAC8AF.html")]
        STATUS_AND_OPERATING_INFORMATION,

        /// <summary>
        ///Status Output Functionality
        /// </summary>
        [System.ComponentModel.Description("GUID-87D2DCF8-3C75-4E54-B2FB-EB4375BEE0AE.html")]
        STATUS_OUTPUT_FUNCTIONALITY,

        /// <summary>
        ///Status Output Signal Conventions
        /// </summary>
        [System.ComponentModel.Description("GUID-754F524B-7510-4C81-9FB9-7B6F7F7E3F43.html")]
        STATUS_OUTPUT_SIGNAL_CONVENTIONS,

        /// <summary>
        ///Status Outputs
        /// </summary>
        [System.ComponentModel.Description("GUID-E2F58A76-3F49-42DF-8BDE-23662A4B0DB3.html")]
        STATUS_OUTPUTS,

        /// <summary>
        ///Step-By-Step Explicit Messages
        /// </summary>
        [System.ComponentModel.Description("GUID-6EC8C504-800B-4F5B-B709-259F9D6647EF.html")]
        STEP_BY_STEP_EXPLICIT_MESSAGES,

        /// <summary>
        ///System Checkout
        /// </summary>
        [System.ComponentModel.Description("GUID-2C4AF29C-F8A2-45F4-A4E4-11A9E3EF1E27.html")]
        SYSTEM_CHECKOUT,

        /// <summary>
        ///System Information
        /// </summary>
        [System.ComponentModel.Description("GUID-732BB030-B4FD-42BF-AC33-FF2F4CA6BB59.html")]
        SYSTEM_INFORMATION,

        /// <summary>
        ///System Information Buffer
        /// </summary>
        [System.ComponentModel.Description("GUID-6FB4CCEA-66C3-4871-A98A-E2B1C27E698C.html")]
        SYSTEM_INFORMATION_BUFFER,

        /// <summary>
        ///System Installation
        /// </summary>
        [System.ComponentModel.Description("GUID-FAE29157-F2F8-4123-A1C2-F76848E40959.html")]
        SYSTEM_INSTALLATION,

        /// <summary>
        ///System Reset via Ethernet Connection
        /// </summary>
        [System.ComponentModel.Description("GUID-F9E1A27D-C04D-4A83-ABAC-629A6A21756B.html")]
        SYSTEM_RESET_VIA_ETHERNET_CONNECTION,

        /// <summary>
        ///System Status of ISD Chain (8 Chains)
        /// </summary>
        [System.ComponentModel.Description("GUID-7A73BD91-D5C2-412A-A67A-3FDB15D129F2.html")]
        SYSTEM_STATUS_OF_ISD_CHAIN_8_CHAINS,

        /// <summary>
        ///Terms Used in This Manual
        /// </summary>
        [System.ComponentModel.Description("GUID-5E4D2B67-1018-417B-8BDE-2CC99722ECD0.html")]
        TERMS_USED_IN_THIS_MANUAL,

        /// <summary>
        ///The First 64 Virtual Outputs and Virtual Output Faults (Inputs 10001–10128)
        /// </summary>
        [System.ComponentModel.Description("GUID-7ECEB0EA-C654-46D4-B76B-14A544B55186.html")]
        THE_FIRST_64_VIRTUAL_OUTPUTS_AND_VIRTUAL_OUTPUT_FAULTS_INPUTS_10001_10128,

        /// <summary>
        ///Timed Action Mode
        /// </summary>
        [System.ComponentModel.Description("GUID-22485788-3A1B-416A-B6D2-1E08B023B0CC.html")]
        TIMED_ACTION_MODE,

        /// <summary>
        ///Troubleshooting
        /// </summary>
        [System.ComponentModel.Description("GUID-60D93E3E-6F22-40E9-872F-C6CCD39B2CFB.html")]
        TROUBLESHOOTING,

        /// <summary>
        ///Turn Off a PDO
        /// </summary>
        [System.ComponentModel.Description("GUID-ED671534-15A1-4535-B47B-CFDC31521418.html")]
        TURN_OFF_A_PDO,

        /// <summary>
        ///Turn on a PDO
        /// </summary>
        [System.ComponentModel.Description("GUID-3EDE58E6-4862-449B-BEEA-79A3CCFE5207.html")]
        TURN_ON_A_PDO,

        /// <summary>
        ///Two-Hand Control
        /// </summary>
        [System.ComponentModel.Description("GUID-ABAEA5F6-9C6F-4843-A859-38FC7EE7BBE2.html")]
        TWO_HAND_CONTROL,

        /// <summary>
        ///Two-Hand Control Block (EYP or EYL) for XS/SC26 FID 3 and Older and SC10-2 FID 1
        /// </summary>
        [System.ComponentModel.Description("GUID-C819FF38-CE7B-46F8-AE14-7A12126A8459.html")]
        TWO_HAND_CONTROL_BLOCK_FOR_XS_SC26_FID_3_AND_OLDER_AND_SC10_2_FID_1,

        /// <summary>
        ///Two-Hand Control Block (THCB3) for XS/SC26 FID 4 and Later and SC10-2 FID 2 and Later
        /// </summary>
        [System.ComponentModel.Description("GUID-20C2C241-B762-404D-9045-66EC735D7752.html")]
        TWO_HAND_CONTROL_BLOCK_XS_SC26_FID_4_AND_LATER_AND_SC10_2_FID_2_AND_LATER,

        /// <summary>
        ///Two-Hand Control Function With Muting
        /// </summary>
        [System.ComponentModel.Description("GUID-10E0D0DA-1D62-4B40-81C5-982898DD77E9.html")]
        TWO_HAND_CONTROL_FUNCTION_WITH_MUTING,

        /// <summary>
        ///Two-Hand Control Function without Muting
        /// </summary>
        [System.ComponentModel.Description("GUID-0AFEA791-1679-4C6A-AC9A-6CA2967AEAEA.html")]
        TWO_HAND_CONTROL_FUNCTION_WITHOUT_MUTING,

        /// <summary>
        ///Two-Hand Control Safety Distance/Minimum Distance
        /// </summary>
        [System.ComponentModel.Description("GUID-F3FF0FAB-5060-4FF2-8C27-927199B3D8E3.html")]
        TWO_HAND_CONTROL_SAFETY_DISTANCE_MINIMUM_DISTANCE,

        /// <summary>
        ///Unidirectional (One-Way) Muting Function
        /// </summary>
        [System.ComponentModel.Description("GUID-C3646BAF-6FC4-4845-BB03-FE2C80B716E5.html")]
        UNIDIRECTIONAL_ONE_WAY_MUTING_FUNCTION,

        /// <summary>
        ///USB Connections
        /// </summary>
        [System.ComponentModel.Description("GUID-5084F6A9-44DD-4767-8F2C-075517A999A8.html")]
        USB_CONNECTIONS,

        /// <summary>
        ///Use of Warnings and Cautions
        /// </summary>
        [System.ComponentModel.Description("GUID-794C2D0B-9C18-4255-BE35-77061B7C410B.html")]
        USE_OF_WARNINGS_AND_CAUTIONS,

        /// <summary>
        ///User-Defined Status Bits
        /// </summary>
        [System.ComponentModel.Description("GUID-365B876F-F16B-4B9A-AF46-B52F505111E9.html")]
        USER_DEFINED_STATUS_BITS,

        /// <summary>
        ///Using SC10-2 Safety Controllers With Different FIDs
        /// </summary>
        [System.ComponentModel.Description("GUID-299D6D43-28B3-4C85-BDA7-CFF0D4650771.html")]
        USING_SC10_2_SAFETY_CONTROLLERS_WITH_DIFFERENT_FIDS,

        /// <summary>
        ///Using XS/SC26 Safety Controllers With Different FIDs
        /// </summary>
        [System.ComponentModel.Description("GUID-9E617077-D174-49A3-BCDE-0BBAEF4ADE27.html")]
        USING_XS_SC26_SAFETY_CONTROLLERS_WITH_DIFFERENT_FIDS,

        /// <summary>
        ///Verifying Driver Installation
        /// </summary>
        [System.ComponentModel.Description("GUID-DC2C21ED-E114-4C2E-85BE-5CC8A9DB8E71.html")]
        VERIFYING_DRIVER_INSTALLATION,

        /// <summary>
        ///Verifying System Operation
        /// </summary>
        [System.ComponentModel.Description("GUID-1DDB20EC-48C5-4BCE-B1BF-8C4C41E74714.html")]
        VERIFYING_SYSTEM_OPERATION,

        /// <summary>
        ///View Module Information
        /// </summary>
        [System.ComponentModel.Description("GUID-15C8C610-4831-484C-8C99-92435AA27D12.html")]
        VIEW_MODULE_INFORMATION,

        /// <summary>
        ///View the Configuration Log
        /// </summary>
        [System.ComponentModel.Description("GUID-95C0D108-F5CE-4CBE-951C-453F8D40A8DB.html")]
        VIEW_THE_CONFIGURATION_LOG,

        /// <summary>
        ///View the Fault Log
        /// </summary>
        [System.ComponentModel.Description("GUID-38CCAED6-4C8F-4580-A57C-34AF26AF56C6.html")]
        VIEW_THE_FAULT_LOG,

        /// <summary>
        ///Viewing and Importing Controller Data
        /// </summary>
        [System.ComponentModel.Description("GUID-4CC29A11-D2AB-4E2A-B737-FB16B2102842.html")]
        VIEWING_AND_IMPORTING_CONTROLLER_DATA,

        /// <summary>
        ///Virtual Input Virtual Reset Cancel Delay Control and Feedback Coils (3001-3128, 4001-4032/Inputs 15001-15032)
        /// </summary>
        [System.ComponentModel.Description("GUID-992C7B34-2120-4009-BC3D-82747CB1FB4F.html")]
        VIRTUAL_INPUT_VIRTUAL_RESET_CANCEL_DELAY_CONTROL_AND_FEEDBACK_COILS_3001_3128_4001_4032_INPUTS_15001_15032,

        /// <summary>
        ///Virtual Manual Reset and Cancel Delay (VRCD) Sequence
        /// </summary>
        [System.ComponentModel.Description("GUID-F17FE866-A323-4770-8658-F3CF9ACAB47D.html")]
        VIRTUAL_MANUAL_RESET_AND_CANCEL_DELAY_RCD_SEQUENCE,

        /// <summary>
        ///Virtual Non-Safety Input Devices
        /// </summary>
        [System.ComponentModel.Description("GUID-D28A7649-5AD6-468F-828E-A96656A70666.html")]
        VIRTUAL_NON_SAFETY_INPUT_DEVICES,

        /// <summary>
        ///Virtual On, Off, and Mute Enable
        /// </summary>
        [System.ComponentModel.Description("GUID-07D621DF-CDBF-46E0-AB78-9BD00A57023C.html")]
        VIRTUAL_ON_OFF_AND_MUTE_ENABLE,

        /// <summary>
        ///Virtual On/Off/Mute Enable Bits
        /// </summary>
        [System.ComponentModel.Description("GUID-79137D32-B5FA-4E04-AFBC-EE3EACDD21A5.html")]
        VIRTUAL_ON_OFF_MUTE_ENABLE_BITS,

        /// <summary>
        ///Virtual Output Fault Bits
        /// </summary>
        [System.ComponentModel.Description("GUID-AD22FA85-84FB-4832-9A41-7A897878C929.html")]
        VIRTUAL_OUTPUT_FAULT_BITS,

        /// <summary>
        ///Virtual Output Status
        /// </summary>
        [System.ComponentModel.Description("GUID-95D34872-5A69-46D2-9507-210D36034F07.html")]
        VIRTUAL_OUTPUT_STATUS,

        /// <summary>
        ///Virtual Reset/Cancel Delay Feedback Bits
        /// </summary>
        [System.ComponentModel.Description("GUID-C0A95865-5B32-4046-8190-E6D4B385C152.html")]
        VIRTUAL_RESET_CANCEL_DELAY_FEEDBACK_BITS,

        /// <summary>
        ///Virtual Reset/Cancel Delay (RCD) Control
        /// </summary>
        [System.ComponentModel.Description("GUID-33A52D66-C1FB-4814-9034-5BC6DDFCDBC3.html")]
        VIRTUAL_RESET_CANCEL_DELAY_RCD_CONTROL,

        /// <summary>
        ///Virtual Reset/Cancel Delay (RCD) Feedback
        /// </summary>
        [System.ComponentModel.Description("GUID-13FEDDD0-B068-46AD-AF33-0C1A2582DA66.html")]
        VIRTUAL_RESET_CANCEL_DELAY_RCD_FEEDBACK,

        /// <summary>
        ///Virtual Reset/Cancel Delay (VRCD) Bits
        /// </summary>
        [System.ComponentModel.Description("GUID-30C94019-A089-4E08-A189-A74798C999EC.html")]
        VIRTUAL_RESET_CANCEL_DELAY_VRCD_BITS,

        /// <summary>
        ///Virtual Status Outputs
        /// </summary>
        [System.ComponentModel.Description("GUID-A3212345-EFBB-4C42-8654-84F8C84018A2.html")]
        VIRTUAL_STATUS_OUTPUTS,

        /// <summary>
        ///Which XS/SC26 EDS File and Documentation Should You Use?
        /// </summary>
        [System.ComponentModel.Description("GUID-31200E7A-C9FB-4178-984E-741B5629096D.html")]
        WHICH_XS_SC26_EDS_FILE_AND_DOCUMENTATION_SHOULD_YOU_USE,

        /// <summary>
        ///Wiring Diagram Tab
        /// </summary>
        [System.ComponentModel.Description("GUID-28EE9C0D-2629-487B-A43A-5C6FB91F145D.html")]
        WIRING_DIAGRAM_TAB,

        /// <summary>
        ///Write a confirmed configuration to an SC-M2/3 using the Programming Tool
        /// </summary>
        [System.ComponentModel.Description("GUID-92E18F8D-369D-4DC1-8BB8-621A206038A9.html")]
        WRITE_A_CONFIRMED_CONFIGURATION_TO_AN_SC_XM2_3_USING_THE_PROGRAMMING_TOOL,

        /// <summary>
        ///Write ISD Request
        /// </summary>
        [System.ComponentModel.Description("GUID-1FA9E9BE-574C-4E4E-B505-9AFCFE1175D0.html")]
        WRITE_ISD_REQUEST,

        /// <summary>
        ///Write Safety Controller Inputs
        /// </summary>
        [System.ComponentModel.Description("GUID-A0F0604C-AB00-421E-998F-B8A5F460F41A.html")]
        WRITE_SAFETY_CONTROLLER_INPUTS,

        /// <summary>
        ///Write Safety Controller Inputs Example
        /// </summary>
        [System.ComponentModel.Description("GUID-7A640755-B13F-434D-BDAD-F7DC808B664C.html")]
        WRITE_SAFETY_CONTROLLER_INPUTS_EXAMPLE,

        /// <summary>
        ///Write Virtual Inputs: On, Off, and Mute Enable
        /// </summary>
        [System.ComponentModel.Description("GUID-272665B3-224B-4A7A-A2C2-5B69F39C0C49.html")]
        WRITE_VIRTUAL_INPUTS_ON_OFF_MUTE_ENABLE,

        /// <summary>
        ///Write Virtual Inputs: Virtual Manual Reset and Cancel Off Delay
        /// </summary>
        [System.ComponentModel.Description("GUID-CA83744D-27FC-4EA2-9AE9-24974EC9720A.html")]
        WRITE_VIRTUAL_INPUTS_VIRTUAL_MANUAL_RESET_AND_CANCEL_OFF_DELAY,

        /// <summary>
        ///XS/SC26 Applications
        /// </summary>
        [System.ComponentModel.Description("GUID-66B4EE17-D3F2-468C-B27C-12EC6F4192EC.html")]
        XS_SC26_APPLICATIONS,

        /// <summary>
        ///XS/SC26 Automatic Terminal Optimization (ATO) Feature
        /// </summary>
        [System.ComponentModel.Description("GUID-1FCF5EE9-C969-49E6-B4D2-E34C23C6A54D.html")]
        XS_SC26_AUTOMATIC_TERMINAL_OPTIMIZATION_ATO_FEATURE,

        /// <summary>
        ///XS/SC26 Configuration Mode
        /// </summary>
        [System.ComponentModel.Description("GUID-12CCCF03-5E7D-4077-97D7-7C450E949773.html")]
        XS_SC26_CONFIGURATION_MODE,

        /// <summary>
        ///XS/SC26 Fault Code Table
        /// </summary>
        [System.ComponentModel.Description("GUID-1CFB9ADE-615F-47A6-B8AC-295961489AB8.html")]
        XS_SC26_FAULT_CODE_TABLE,

        /// <summary>
        ///XS/SC26 Features and Indicators
        /// </summary>
        [System.ComponentModel.Description("GUID-8DD51469-0B6F-483A-B4E6-B2FD2D69B4ED.html")]
        XS_SC26_FEATURES_AND_INDICATORS,

        /// <summary>
        ///XS/SC26 FID 1 or FID 2 Controllers with an Onboard Interface Using the SC-M2/3
        /// </summary>
        [System.ComponentModel.Description("GUID-FDA219BD-50ED-457B-95BD-D2DEB5A28E0B.html")]
        XS_SC26_FID_1_OR_FID_2_CONTROLLERS_WITH_AN_ONBOARD_INTERFACE_USING_THE_SC_XM2_3,

        /// <summary>
        ///XS/SC26 FID 3–FID 6 Controllers with an Onboard Interface Using the SC-M2/3
        /// </summary>
        [System.ComponentModel.Description("GUID-67085C52-A536-4222-92E0-5071A7480C0F.html")]
        XS_SC26_FID_3_FID_6_CONTROLLERS_WITH_AN_ONBOARD_INTERFACE_USING_THE_SC_XM2_3,

        /// <summary>
        ///XS/SC26 FID 7 and Later Controllers With An Onboard Interface Using the SC-M2/3
        /// </summary>
        [System.ComponentModel.Description("GUID-41854244-C1A6-4DA2-9733-094826579B7D.html")]
        XS_SC26_FID_7_AND_LATER_CONTROLLERS_WITH_AN_ONBOARD_INTERFACE_USING_THE_SC_XM2_3,

        /// <summary>
        ///XS/SC26 Full-Feature Press Control Sample Configuration
        /// </summary>
        [System.ComponentModel.Description("GUID-51C0FFDD-2388-4449-8AB4-6D4069A06E2B.html")]
        XS_SC26_FULL_FEATURE_PRESS_CONTROL_SAMPLE_CONFIGURATION,

        /// <summary>
        ///XS/SC26 LED Status
        /// </summary>
        [System.ComponentModel.Description("GUID-B790DE76-EAB0-461D-9EB0-5E5142CAFAB2.html")]
        XS_SC26_LED_STATUS,

        /// <summary>
        ///XS/SC26 Models
        /// </summary>
        [System.ComponentModel.Description("GUID-5F4B909C-5EE5-425F-BB72-E73AFC08C203.html")]
        XS_SC26_MODELS,

        /// <summary>
        ///XS/SC26 Models With an Onboard Interface Using the SC-M2/3
        /// </summary>
        [System.ComponentModel.Description("GUID-365D9676-7D53-4561-9C1D-6D4C06A47D5E.html")]
        XS_SC26_MODELS_WITH_AN_ONBOARD_INTERFACE_USING_THE_SC_XM2_3,

        /// <summary>
        ///XS/SC26 Models Without an Onboard Interface Using the SC-M2/3
        /// </summary>
        [System.ComponentModel.Description("GUID-3BD4CB81-34FB-4BB3-9163-CD723AC4E2E2.html")]
        XS_SC26_MODELS_WITHOUT_AN_ONBOARD_INTERFACE_USING_THE_SC_XM2_3,

        /// <summary>
        ///XS/SC26 Onboard Interface
        /// </summary>
        [System.ComponentModel.Description("GUID-C781DD91-39C1-45C7-8ED6-3FEE5DDDBFB5.html")]
        XS_SC26_ONBOARD_INTERFACE,

        /// <summary>
        ///XS/SC26 Overview
        /// </summary>
        [System.ComponentModel.Description("GUID-B9137D97-F820-407A-9732-A6F891A7BEAD.html")]
        XS_SC26_OVERVIEW,

        /// <summary>
        ///XS/SC26 Password Manager
        /// </summary>
        [System.ComponentModel.Description("GUID-B3EDB953-F245-4786-B158-3FFE3363E153.html")]
        XS_SC26_PASSWORD_MANAGER,

        /// <summary>
        ///XS/SC26 Safety and Non-Safety Input Devices
        /// </summary>
        [System.ComponentModel.Description("GUID-0E96F12F-F157-44DC-8941-A36FFE6A22C5.html")]
        XS_SC26_SAFETY_AND_NON_SAFETY_INPUT_DEVICES,

        /// <summary>
        ///XS/SC26 Safety Outputs
        /// </summary>
        [System.ComponentModel.Description("GUID-BD44045B-1E91-4ED5-AF8C-B6A7D26A170D.html")]
        XS_SC26_SAFETY_OUTPUTS,

        /// <summary>
        ///XS/SC26 Sample Configuration
        /// </summary>
        [System.ComponentModel.Description("GUID-71A8A723-7E93-4D3E-87D8-27285670B6EB.html")]
        XS_SC26_SAMPLE_CONFIGURATION,

        /// <summary>
        ///XS/SC26 Simple Press Control with Mutable Safety Input Sample Configuration
        /// </summary>
        [System.ComponentModel.Description("GUID-098C97E1-E6D0-4C09-A45B-61CE8587A9FA.html")]
        XS_SC26_SIMPLE_PRESS_CONTROL_WITH_MUTABLE_SAFETY_INPUT_SAMPLE_CONFIGURATION,

        /// <summary>
        ///XS/SC26 Simulate the Functionality of the Full-Feature Press Control Configuration
        /// </summary>
        [System.ComponentModel.Description("GUID-1FE7F1CC-2F8E-44B5-97AD-B7185DF857ED.html")]
        XS_SC26_SIMULATE_THE_FUNCTIONALITY_OF_THE_FULL_FEATURE_PRESS_CONTROL_CONFIGURATION,

        /// <summary>
        ///XS/SC26 Simulate the Functionality of the Simple Press Control Configuration
        /// </summary>
        [System.ComponentModel.Description("GUID-62237B20-261E-457A-BCF0-501C17C3E682.html")]
        XS_SC26_SIMULATE_THE_FUNCTIONALITY_OF_THE_SIMPLE_PRESS_CONTROL_CONFIGURATION,

        /// <summary>
        ///XS/SC26 Specifications
        /// </summary>
        [System.ComponentModel.Description("GUID-C6745744-F666-4551-8C89-7489F33E21E1.html")]
        XS_SC26_SPECIFICATIONS,

        /// <summary>
        ///XS/SC26 Status Outputs and Virtual Status Outputs
        /// </summary>
        [System.ComponentModel.Description("GUID-091A42A8-AC15-4562-956C-B66E86CBFC9D.html")]
        XS_SC26_STATUS_OUTPUTS_AND_VIRTUAL_STATUS_OUTPUTS,

        /// <summary>
        ///XS1RO and XS2RO Safety Relay Modules
        /// </summary>
        [System.ComponentModel.Description("GUID-EC2874F4-F417-4CAF-BFC7-11313EA39B59.html")]
        XS1RO_AND_XS2RO_SAFETY_RELAY_MODULES,

        /// <summary>
        ///CALVAVO-2/SC26-2, and CALVAVO-ISD™ Base Safety Controller Modules
        /// </summary>
        [System.ComponentModel.Description("GUID-3140568D-E53A-4899-9288-5FD6499D1199.html")]
        CALVAVO_2_SC26_2_AND_CALVAVO_ISD_BASE_SAFETY_CONTROLLER_MODULES,

        /// <summary>
        ///XS2SO and XS4SO Solid-State Safety Output Modules
        /// </summary>
        [System.ComponentModel.Description("GUID-9F0C5B16-13A1-414B-95A5-E1EBC06177FC.html")]
        XS2SO_AND_XS4SO_SOLID_STATE_SAFETY_OUTPUT_MODULES,

        /// <summary>
        ///XS8SI and XS16SI Safety Input Modules
        /// </summary>
        [System.ComponentModel.Description("GUID-0403EFBE-DC7F-4F57-98F3-95A6771AA6FA.html")]
        XS8SI_AND_XS16SI_SAFETY_INPUT_MODULES,

        /// <summary>
        ///XS/ECAT™ EtherCAT Communications Gateway Module
        /// </summary>
        [System.ComponentModel.Description("GUID-B9FA8DB7-EE5A-45A3-93E1-5B7951290BDB.html")]
        XSECAT_ETHERCAT_COMMUNICATIONS_GATEWAY_MODULE
    }
}
