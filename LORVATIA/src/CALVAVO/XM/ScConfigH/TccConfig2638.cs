namespace CALVAVO.XM.ScConfigH
{
    using System.Runtime.InteropServices;

    #region Header TOC's

    /// <summary>
    /// Pack = 1 makes the marshalled layout byte for byte, with no gaps, so it matches the
    /// controller's config image; the header comes first, then the profile.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SC_ConfigOverall_Data_t
    {
        public SC_ConfigHeader_t ConfigHeader;

        public SC_ConfigProfile_t ConfigProfile;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SC_ConfigProfile_t
    {
        /// <summary>
        /// Sizes and offsets are 16 bits, so every block they describe must stay under 65536 bytes.
        /// </summary>
        public ushort size_of_addedTOC;

        public ushort ConfigTotalSize;

        public uint PCIAttributesCRC;

        public ushort ConfigMasterID;

        //
        // FormatID
        // UpgradeCore(Higher Byte the LSB picks the upgrade option),
        // Port(bit16) Required Version(lower nibble)
        ////
        public ushort ConfigFormatID;

        /// <summary>
        /// The char arrays are fixed in length when marshalled; names longer than the size are cut
        /// and shorter ones are padded.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] Project_Name;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] Config_Name;

        /// <summary>
        /// Each TOC entry gives a count and a per-object size, so the byte length of the section is
        /// NumberOfObjects times size_of_each_object.
        /// </summary>
        public SC_Object_t SC_InputsTOC;

        public SC_Object_t SC_FunctionBlockTOC;

        public SC_Object_t SafetyOutputsTOC;

        public SC_Object_t StatusOutputsTOC;

        public SC_Object_t SC_VirtualStatusOutputsTOC;

        public SC_Object_t SC_VirtStatusOutputColumnTOC;

        /// <summary>
        /// This array contains the 160 bytes of slot storage used to describe execution order and blocking factor.
        /// slot weight for PB0.0, PB0.1,... PB9.2,PB9.3.
        /// 0 - SC1120-IN
        /// 1 - SC1124-IN
        /// 2 - SC1108-IN
        /// 3 - SC1102-IN
        /// 4 - SC1120-ST-IN
        /// 5 - SC1124-ST-IN
        /// 6 - SC1120-ST-OUT
        /// 7 - SC1124-ST-OUT
        /// 8 - SC1108-ST-OUT
        /// 9 - SC1102-ST-OUT
        /// 10 - SC210x-ST
        /// 11 - SC320x-ST
        /// 12 - SC3200-OUT
        /// 13 - SC3200-IN
        /// 14 - SC430x-ST
        /// 15 - SC550x-ST
        /// 16 - SC550x-IN
        /// 17 - SC1100-IN
        /// 18 - SC1100-ST-IN
        /// </summary>
        ////
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 160)]
        public byte[] BlockExecOrder;

        /// <summary>
        /// The 32 blocking-factor bytes run alongside the 160 execution-order bytes above; both
        /// sizes are part of the binary layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] BlockExecBlockingFactor;

        /// <summary>
        /// The explicit pad bytes keep the struct size fixed; with Pack = 1 nothing else adds
        /// padding, so they must stay in place.
        /// </summary>
        public byte ProfilePad0;
        public byte ProfilePad1;
        public byte ProfilePad2;
        public byte ProfilePad3;

        ////
        // the config header records will be added here
        // TOC_ADDED_OBJECTS added_objects[8]
        ////
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SC_ConfigHeader_t
    {
        /// <summary>
        /// The INV field is read as the complement of the field before it, so both must be written
        /// together or the header will not check out.
        /// </summary>
        public ushort Config_Status;

        public ushort Config_StatusINV;

        public uint Config_CRC;

        // below here are overhead the user will not have to input this
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] PC_Date;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] PC_Time;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] PC_Initials;

        // below here are the designated user for the  Application
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] User_Date;

        // make sure this is checked before each flash sector  erase write!
        // DEFAULT_CONFIG_LOCK_STATE = 0,
        // ERASE_CONFIG_SECTORS_STATE,
        // CONFIG_WRITABLE_STATE,
        // CONFIG_LOCKED_STATE,
        // CONFIG_WRITE_PROTECTED_STATE,
        ////
        public byte ConfigLockStatus;

        /// <summary>
        /// Three pad bytes after the one-byte lock status bring the tail of the header to a whole
        /// four bytes.
        /// </summary>
        public byte Header_Pad0;
        public byte Header_Pad1;
        public byte Header_Pad2;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SC_ConfigSystemSetting_Data_t
    {
        /// <summary>
        /// The offsets are counted within the core system record that follows this struct, so
        /// adding or resizing fields moves every offset.
        /// </summary>
        public ushort size_of_added_core;
        public ushort ControlBitArraySize;
        public ushort LocalInputsOffset;
        public ushort RemoteInputsOffset;
        public ushort SafetyOutputsOffset;
        public ushort FunctionBlockOffset;
        public byte BaseModuleAttr;
        public byte System_Pad0;
        public byte System_Pad1;
        /// <summary>
        /// The two pad bytes sit between the two byte fields so the arrays and ScanTimein_us stay
        /// at the offsets the controller expects.
        /// </summary>
        public byte BaseControlAddress;

        /// <summary>
        /// There are 12 entries, one per module slot, indexed to match PCModuleFormatID.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] ModuleType;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] PCModuleFormatID;

        //
        // Base Control Timer
        ////
        public uint ScanTimein_us;

        // the core system records will be added here
        // 1) first rev DeviceConfiguration[x]
        // 2) Fieldbus address table dipswitches for each module,
        //    required by base to know where other modules reside.
        ////
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SC_Device_Password_t
    {
        // Used to protect the configuration
        // and audit functions from anonymous
        // access.
        ////
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Password;
    };

    #endregion

    #region Configuration Items

    /// <summary>
    /// Every field must keep this order and width, because the CRCs and sizeofflexblock are worked
    /// out over the raw bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SC_FlexBlockHeader_t
    {
        public uint Flexblock_CRC;
        public uint FlexblockHdr_CRC;
        public uint sizeofflexblock;
        public ushort NumStructs;
        /// <summary>
        /// These fields are private and are never assigned here, so they only reserve space in the
        /// marshalled layout.
        /// </summary>
        private byte CIDcurrent;
        private byte hdrpadbyte;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SC_Flexblock1_Configuration_t
    {
        public uint Flexblock1_CRC;
        /// <summary>
        /// A const does not take space in the struct; it only sets the array length to three
        /// 32-byte hashes, 96 bytes.
        /// </summary>
        private const byte NUMBER_OF_NWPASSWORDS = 3;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = NUMBER_OF_NWPASSWORDS)]
        private SC_NetworkPasswordHash_t[] Passwords;

        public byte Flexpad1;
        public byte Flexpad2;
        public byte Flexpad3;
        public byte Flexpad4;
        public uint NWNoActivityTimer;
        public byte Flexpad5;
        public byte Flexpad6;
        public byte Flexpad7;
        public byte Flexpad8;

        // REM 64 byte are reserved for user,
        // Also note special memory manager carves sections!!!
        ////
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SC_Flexblock2_Configuration_t
    {
        /// <summary>
        /// 4 bytes of CRC plus 60 data bytes make the 64-byte block.
        /// </summary>
        public uint Flexblock2_CRC;

        // REM 64 byte are reserved for user,
        // Also note special memory manager carves sections!!!
        ////
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
        public byte[] block2data;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SC_FlexblockData_t
    {
        /// <summary>
        /// These fields are private, so this struct can only be filled by marshalling raw bytes
        /// into it.
        /// </summary>
        private SC_FlexBlockHeader_t FlexBlockHdr;
        private SC_Flexblock1_Configuration_t FlexBlock1data;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SC_NetworkPasswordHash_t
    {
        private const byte NUMBEROF_NWPASSWORD_BYTES = 32;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = NUMBEROF_NWPASSWORD_BYTES)]
        public byte[] NWPasswordHash;
    };

    /// <summary>
    /// The enum fields are ushort-based, so each one takes exactly two bytes in this layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SC_Network_Configuration_t
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] DateCode;

        public ushort word_used;

        public ushort NetworkTimeoutTime;

        public NetworkOptionFlags NetworkOptions;

        public ushort VirtualResetActuationCode;

        public uint IfaceConfigurationControl;

        public uint IFaceConfig_IPAddress;

        public uint IFaceConfig_NetworkMask;

        public uint IFaceConfig_GWAddress;

        public NetworkDuplexMode IFaceControlDuplex;

        public NetworkDuplexSpeed IFaceControlSpeed;

        public uint Network_Config_CRC;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SC_DeviceConfiguration_t
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public SC_Device_Password_t[] Passwords;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] PasswordPrivilege;

        public byte DevCFG_Pad1;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Backdoor_Pwd;

        /// <summary>
        /// Each value is stored with a bitwise inverted copy after it, so a change must update both
        /// fields.
        /// </summary>
        public ushort VirtualDipSwitchesBank1;

        public ushort VirtualDipSwitchesBank1INV;

        public ushort CommAddress;

        public ushort CommAddressINV;

        /// <summary>
        /// The name is held as raw bytes and not as chars, so its encoding is up to the caller.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] Device_Name;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] ModelNumber_Ascii;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] Device_SerialNumber;

        public byte DevCFG_Pad2;

        public byte DevCFG_Pad3;

        public byte DevCFG_Pad4;

        public byte DevCFG_Pad5;

        public uint Device_Config_CRC;
    };
    #endregion

    #region Configuration Enums and Structs

    /// <summary>
    /// The set of values for the privilege level of the individual passwords.
    /// </summary>
    [System.Flags]
    public enum PrivilegeFlags : byte
    {
        /// <summary>
        /// Zero means no bit is set, so it cannot be tested with HasFlag; compare it for equality.
        /// </summary>
        MPW_NO_RESTRICTIONS = 0x00,
        PW_VIEW_CONFIG = 0x01,
        PW_MODIFY_CONFIG = 0x02,
        PW_MODIFY_NETWORK = 0x04,

        // Superuser
        PW_SUPER_USER = 0x80,
    }

    /// <summary>
    /// The set of values for the bit mapping of the TOC table data structure.
    /// </summary>
    [System.Flags]
    public enum TOCDescriptorFlags : uint
    {
        // Lock or Browser function on the XM conveyed by the Configuration TOC header bytes
        XM_CARD_LOCK_FLAG = 0x10801080,

        // Backdoor function on the XM conveyed by the Configuration TOC header bytes
        XM_CARD_BCK_FLAG = 0x21002100,

        // Network function on the XM conveyed by the Configuration TOC header bytes
        XM_CARD_NET_FLAG = 0x08400840,

        // Config(Upload, Download, and Flash) function on the XM conveyed by the Configuration TOC header bytes
        XM_CARD_CFG_FLAG = 0x42004200,

        // Autoload function on the XM conveyed by the Configuration TOC header bytes
        // (Cannot use the XM_CARD_CFG_FLAG at the same time may destroy your existing config.)
        XM_CARD_AUTOLOAD_FLAG = 0x00010001,

        // Tells system to parse the new TOC Configuration
        // specification.
        ////
        XM_CARD_FLEX_FLAG = 0x80108010,
    }

    /// <summary>
    /// The storage type is ushort, so adding a flag above 0x8000 would change the field size in
    /// SC_Network_Configuration_t.
    /// </summary>
    [System.Flags]
    public enum NetworkOptionFlags : ushort
    {
        ETHERNET_ENABLED = 0x0001,

        DHCP_ACTIVE = 0x0002,

        MB_STRING_ORDER_BADC = 0x0004,
        MB_UINT32_MSWLSW = 0x0008,
        EIP_PCCC_STRING_ORDER_BADC = 0x0010,
        EIP_PCCC_UINT32_MSW_LSW = 0x0020,
        EIP_STRING_LEN_TYPE = 0x0040,
        NW_TIMEOUT_ENABLE = 0x0080,
        QUICKSET_IPADDR = 0x0100,
        CVE_ENABLED = 0x0200,
        LVE_ENABLED = 0x0400,
        DD_ENABLED = 0x0800,
    }

    // This is the phy auto side for the ethernet connection....
    // Qtool circa 2010 does not set this.
    ////
    public enum NetworkDuplexMode : ushort
    {
        /// <summary>
        /// 0x0003 is a value of its own here, not FULL | AUTONEGOTIATE; these are not flags.
        /// </summary>
        AUTONEGOTIATE_ENABLED = 0x0001,
        FULL_DUPLEX_MODE_ENABLED = 0x0002,
        HALF_DUPLEX_MODE_ENABLED = 0x0003,
    }

    // Qtool circa 2010 does not set this.
    ////
    public enum NetworkDuplexSpeed : ushort
    {
        ETHERNET_SPEED_100 = 0x0001,
        ETHERNET_SPEED_10 = 0x0002,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SC_Object_t
    {
        public ushort NumberOfObjects;
        public ushort size_of_each_object;
    };
    #endregion
}
