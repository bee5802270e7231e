/*
 * Holds plain data about device modules: a module descriptor with type, numeric and text IDs and
 * feature flags, a module information record with two version triples and a format ID range, and
 * two version classes that render dotted text. Password keeps a fixed four-byte value plus a
 * corporate flag, which appears in its string form as a trailing '*'. The user attribute classes
 * share a base that owns one Password and converts flags to and from single bytes, and
 * UserAttributes links the view permission to the change permission. FlexBlockInfo is a mutable
 * record of flex block details; it can be filled from a FlexBlock1 and cleared by Reset.
 */
using System;
using CALVAVO.Language;

namespace CALVAVO.Device
{
    /// <summary>
    /// ModuleDescriptor
    /// </summary>
    public class ModuleDescriptor
    {
        /// <summary>
        /// All six fields are readonly and set once by the constructor, so a descriptor cannot
        /// change after it is created.
        /// </summary>
        private readonly ModuleType _ModuleType;
        private readonly byte _NumericID;
        private readonly string _TextID;
        private readonly bool _HasEthernet;
        private readonly bool _HasDisplay;
        /// <summary>
        /// Unlike the other two flags, this one defaults to true when the caller omits it, so a
        /// descriptor built with only ID, type and text reports no Ethernet, no display, but ISD
        /// present.
        /// </summary>
        private readonly bool _HasIsd;

        /// <summary>
        /// ModuleDescriptor
        /// </summary>
        /// <param name="numericID">numericID</param>
        /// <param name="moduleType">moduleType</param>
        /// <param name="textID">textID</param>
        public ModuleDescriptor(byte numericID, ModuleType moduleType, string textID, bool hasEthernet = false, bool hasDisplay = false, bool hasIsd = true)
        {
            _ModuleType = moduleType;
            _NumericID = numericID;
            _TextID = textID;
            _HasEthernet = hasEthernet;
            _HasDisplay = hasDisplay;
            _HasIsd = hasIsd;
        }

        /// <summary>
        /// NumericID
        /// </summary>
        public byte NumericID
        {
            get
            {
                return _NumericID;
            }
        }


        /// <summary>
        /// ModuleType
        /// </summary>
        public ModuleType ModuleType
        {
            get
            {
                return _ModuleType;
            }
        }


        /// <summary>
        /// TextID
        /// </summary>
        public string TextID
        {
            get
            {
                return _TextID;
            }
        }

        /// <summary>
        /// HasEthernet
        /// </summary>
        public bool HasEthernet
        {
            get { return _HasEthernet; }
        }

        /// <summary>
        /// HasDisplay
        /// </summary>
        public bool HasDisplay
        {
            get { return _HasDisplay; }
        }

        /// <summary>
        /// HasIsd
        /// </summary>
        public bool HasIsd
        {
            get { return _HasIsd; }
        }
    }

    /// <summary>
    /// ModuleInformation
    /// </summary>
    public class ModuleInformation
    {
        /// <summary>
        /// Every field is readonly, so each of the three constructors must assign all of them, and
        /// the object never changes afterwards.
        /// </summary>
        private readonly byte _ModuleIndex;
        private readonly ModuleDescriptor _ModuleDescriptor;
        private readonly SoftwareVersion _MicroAVersion;
        private readonly SoftwareVersion _MicroBVersion;
        private readonly UInt16 _MasterID;
        private readonly UInt16 _FormatID;
        private readonly UInt16 _MinimumFormatID;
        private readonly UInt16 _MaximumFormatID;
        private readonly UInt32 _ProtocolID;

        /// <summary>
        /// ModuleInformation
        /// </summary>
        public ModuleInformation()
        {
            _ModuleIndex = 0;
            // The parameterless constructor does not leave the descriptor null; it takes whatever
            // the factory lookup returns for numeric ID 1.
            _ModuleDescriptor = ModuleDescriptorFactory.LookupDescriptor(1);
            _MasterID = 0;
            _FormatID = 0;
            _MinimumFormatID = 0;
            _MaximumFormatID = 0;
            _ProtocolID = 0;
            // Zero versions render as "0.0.0" through AsText.
            _MicroAVersion = new SoftwareVersion(0, 0, 0);
            _MicroBVersion = new SoftwareVersion(0, 0, 0);
        }

        /// <summary>
        /// ModuleInformation
        /// </summary>
        /// <param name="moduleIndex">moduleIndex</param>
        /// <param name="moduleDescriptor">moduleDescriptor</param>
        /// <param name="masterID">masterID</param>
        /// <param name="formatID">formatID</param>
        /// <param name="minimumFormatID">minimumFormatID</param>
        /// <param name="maximumFormatID">maximumFormatID</param>
        /// <param name="protocolID">protocolID</param>
        /// <param name="microAMinorVersion">microAMinorVersion</param>
        /// <param name="microAMajorVersion">microAMajorVersion</param>
        /// <param name="microABuildNumber">microABuildNumber</param>
        /// <param name="microBMinorVersion">microBMinorVersion</param>
        /// <param name="microBMajorVersion">microBMajorVersion</param>
        /// <param name="microBBuildNumber">microBBuildNumber</param>
        public ModuleInformation(byte moduleIndex, ModuleDescriptor moduleDescriptor, UInt16 masterID, UInt16 formatID, UInt16 minimumFormatID, UInt16 maximumFormatID, UInt32 protocolID, byte microAMajorVersion, byte microAMinorVersion, UInt16 microABuildNumber, byte microBMajorVersion, byte microBMinorVersion, UInt16 microBBuildNumber)
        {
            _ModuleIndex = moduleIndex;
            _ModuleDescriptor = moduleDescriptor;
            _MasterID = masterID;
            _FormatID = formatID;
            _MinimumFormatID = minimumFormatID;
            _MaximumFormatID = maximumFormatID;
            _ProtocolID = protocolID;
            // The version arguments are passed on in major, minor, build order, so 3, 1, 200 gives
            // a version whose AsText is "3.1.200".
            _MicroAVersion = new SoftwareVersion(microAMajorVersion, microAMinorVersion, microABuildNumber);
            _MicroBVersion = new SoftwareVersion(microBMajorVersion, microBMinorVersion, microBBuildNumber);
        }

        /// <summary>
        /// ModuleInformation
        /// </summary>
        /// <param name="moduleIndex">moduleIndex</param>
        /// <param name="moduleDescriptor">moduleDescriptor</param>
        /// <param name="formatID">formatID</param>
        /// <param name="microAMinorVersion">microAMinorVersion</param>
        /// <param name="microAMajorVersion">microAMajorVersion</param>
        /// <param name="microABuildNumber">microABuildNumber</param>
        /// <param name="microBMinorVersion">microBMinorVersion</param>
        /// <param name="microBMajorVersion">microBMajorVersion</param>
        /// <param name="microBBuildNumber">microBBuildNumber</param>
        public ModuleInformation(byte moduleIndex, ModuleDescriptor moduleDescriptor, UInt16 formatID, byte microAMajorVersion, byte microAMinorVersion, UInt16 microABuildNumber, byte microBMajorVersion, byte microBMinorVersion, UInt16 microBBuildNumber)
        {
            _ModuleIndex = moduleIndex;
            _ModuleDescriptor = moduleDescriptor;
            // This shorter constructor takes no master or protocol ID, so both read back as zero.
            _MasterID = 0;
            _FormatID = formatID;
            // The minimum and maximum collapse onto the single format ID, so formatID 12 yields
            // the range 12 to 12.
            _MinimumFormatID = formatID;
            _MaximumFormatID = formatID;
            _ProtocolID = 0;
            _MicroAVersion = new SoftwareVersion(microAMajorVersion, microAMinorVersion, microABuildNumber);
            _MicroBVersion = new SoftwareVersion(microBMajorVersion, microBMinorVersion, microBBuildNumber);
        }

        /// <summary>
        /// ModelIndex
        /// </summary>
        public byte ModelIndex
        {
            get
            {
                // Returns the module index passed to the constructor, which is 0 for the
                // parameterless one.
                return _ModuleIndex;
            }
        }

        /// <summary>
        /// ModuleDescriptor
        /// </summary>
        public ModuleDescriptor ModuleDescriptor
        {
            get
            {
                return _ModuleDescriptor;
            }
        }


        /// <summary>
        /// MasterID
        /// </summary>
        public UInt16 MasterID
        {
            get
            {
                return _MasterID;
            }
        }


        /// <summary>
        /// FormatID
        /// </summary>
        public UInt16 FormatID
        {
            get
            {
                return _FormatID;
            }
        }


        /// <summary>
        /// MinimumFormatID
        /// </summary>
        public UInt16 MinimumFormatID
        {
            get
            {
                return _MinimumFormatID;
            }
        }


        /// <summary>
        /// MaximumFormatID
        /// </summary>
        public UInt16 MaximumFormatID
        {
            get
            {
                return _MaximumFormatID;
            }
        }


        /// <summary>
        /// ProtocolID
        /// </summary>
        public UInt32 ProtocolID
        {
            get
            {
                return _ProtocolID;
            }
        }


        /// <summary>
        /// Firmware Level
        /// </summary>
        public SoftwareVersion MicroAVersion
        {
            get
            {
                return _MicroAVersion;
            }
        }

        /// <summary>
        /// Boot Level
        /// </summary>
        public SoftwareVersion MicroBVersion
        {
            get
            {
                return _MicroBVersion;
            }
        }

    }

    /// <summary>
    /// Password
    /// </summary>
    public class Password
    {
        /// <summary>
        /// Starts false and is changed only by the Value setter.
        /// </summary>
        private bool _IsCorporatePassword;
        /// <summary>
        /// This initializer runs before either constructor body, so the four-byte array already
        /// exists when the constructor fills it or when the setter writes into it.
        /// </summary>
        private byte[] _PasswordBytes = new byte[PASSWORD_SIZE_BYTES];

        /// <summary>
        /// One constant sets both the array length and the accepted string length, so changing it
        /// changes the setter's length check and the getter's output length together.
        /// </summary>
        public static readonly uint PASSWORD_SIZE_BYTES = 4;

        /// <summary>
        /// Password
        /// </summary>
        public Password()
        {
            // Fills every byte with the character code of '0', so a new password reads back as
            // "0000".
            for (uint i = 0; i < PASSWORD_SIZE_BYTES; ++i)
            {
                _PasswordBytes[i] = Convert.ToByte('0');
            }
        }

        public Password(string initialValue)
        {
            // Goes through the Value setter, so a null string throws ArgumentNullException and a
            // wrong length throws ArgumentOutOfRangeException, exactly as a later assignment
            // would.
            this.Value = initialValue;
        }

        /// <summary>
        /// Value
        /// </summary>
        public string Value
        {
            get
            {
                // Builds the text one byte at a time, turning each byte into the char with that
                // code, then adds a trailing '*' when the corporate flag is set.
                string passwordValue = "";
                for (uint i = 0; i < PASSWORD_SIZE_BYTES; ++i)
                {
                    passwordValue += Convert.ToChar(_PasswordBytes[i]);
                }
                // For example, stored bytes for "1234" with the flag set read back as "1234*", and
                // without the flag as "1234".
                if (_IsCorporatePassword)
                {
                    passwordValue += "*";
                }
                return passwordValue;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                // Only four or five characters are accepted; "123" or "123456" throw, and the
                // exception names the parameter "value.Length".
                if (value.Length < PASSWORD_SIZE_BYTES || value.Length > (PASSWORD_SIZE_BYTES + 1))
                {
                    throw new ArgumentOutOfRangeException("value.Length");
                }
                // The flag is cleared before parsing so that a previous corporate value does not
                // carry over into a new four-character password.
                _IsCorporatePassword = false;
                for (uint i = 0; i < PASSWORD_SIZE_BYTES; ++i)
                {
                    char[] characters = value.ToCharArray();
                    // Convert.ToByte on a char throws OverflowException for a code above 255, so
                    // each of the first four characters must have a code from 0 to 255.
                    _PasswordBytes[i] = Convert.ToByte(characters[i]);
                }
                // A fifth character matters only when it is '*'; "1234X" is accepted and stored as
                // a non-corporate "1234".
                if (value.Length == PASSWORD_SIZE_BYTES + 1)
                {
                    if(value[Convert.ToInt32(PASSWORD_SIZE_BYTES)] == '*')
                    {
                        _IsCorporatePassword = true;
                    }
                }
            }
        }


        /// <summary>
        /// PasswordBytes
        /// </summary>
        public byte[] PasswordBytes
        {
            get
            {
                // Returns the internal array itself, so a caller writing into it changes what
                // Value returns; the corporate flag is not part of these bytes.
                return _PasswordBytes;
            }
        }


        /// <summary>
        /// IsCorporatePassword
        /// </summary>
        public bool IsCorporatePassword
        {
            get
            {
                // True only after the setter received five characters ending in '*'.
                return _IsCorporatePassword;
            }
        }
    }

    /// <summary>
    /// Firmware Level
    /// </summary>
    public class SoftwareVersion
    {
        /// <summary>
        /// The three parts are readonly and set once by the constructor.
        /// </summary>
        private readonly byte _MajorVersion;
        private readonly byte _MinorVersion;
        private readonly UInt16 _BuildCode;

        /// <summary>
        /// Firmware Level
        /// </summary>
        /// <param name="majorVersion">major version</param>
        /// <param name="minorVersion">minor version</param>
        /// <param name="buildCode">build code</param>
        public SoftwareVersion(byte majorVersion, byte minorVersion, UInt16 buildCode)
        {
            _MajorVersion = majorVersion;
            _MinorVersion = minorVersion;
            _BuildCode = buildCode;
        }


        /// <summary>
        /// MajorVersion
        /// </summary>
        public byte MajorVersion
        {
            get
            {
                return _MajorVersion;
            }
        }


        /// <summary>
        /// MinorVersion
        /// </summary>
        public byte MinorVersion
        {
            get
            {
                return _MinorVersion;
            }
        }


        /// <summary>
        /// BuildCode
        /// </summary>
        public UInt16 BuildCode
        {
            get
            {
                return _BuildCode;
            }
        }


        /// <summary>
        /// AsText
        /// </summary>
        public string AsText
        {
            get
            {
                // The numbers are concatenated as decimal text with no padding, so 2, 5 and 1034
                // give "2.5.1034".
                return _MajorVersion + "." + _MinorVersion + "." + _BuildCode;
            }
        }

    }

    /// <summary>
    /// Same idea as SoftwareVersion but with a fourth part, and all four parts are 16-bit values.
    /// </summary>
    public class SoftwareVersion2
    {
        private readonly UInt16 _MajorVersion;
        private readonly UInt16 _MinorVersion;
        private readonly UInt16 _BuildCode;
        private readonly UInt16 _Revision;

        /// <summary>
        /// Firmware Level v2
        /// </summary>
        /// <param name="majorVersion">major version</param>
        /// <param name="minorVersion">minor version</param>
        /// <param name="buildCode">build code</param>
        /// <param name="revision">revision</param>
        public SoftwareVersion2(UInt16 majorVersion, UInt16 minorVersion, UInt16 buildCode, UInt16 revision)
        {
            _MajorVersion = majorVersion;
            _MinorVersion = minorVersion;
            _BuildCode = buildCode;
            _Revision = revision;
        }

        /// <summary>
        /// MajorVersion
        /// </summary>
        public UInt16 MajorVersion
        {
            get
            {
                return _MajorVersion;
            }
        }

        /// <summary>
        /// MinorVersion
        /// </summary>
        public UInt16 MinorVersion
        {
            get
            {
                return _MinorVersion;
            }
        }

        /// <summary>
        /// BuildCode
        /// </summary>
        public UInt16 BuildCode
        {
            get
            {
                return _BuildCode;
            }
        }

        /// <summary>
        /// Revision
        /// </summary>
        public UInt16 Revision
        {
            get
            {
                return _Revision;
            }
        }

        /// <summary>
        /// AsText
        /// </summary>
        public string AsText
        {
            get
            {
                return string.Format("{0}.{1}.{2}.{3}", _MajorVersion, _MinorVersion, _BuildCode, _Revision);
            }
        }
    }

    /// <summary>
    /// UserAttributes
    /// </summary>
    public class UserAttributes : BaseUserAttributes
    {
        /// <summary>
        /// Both change permissions start false, while view permission starts true.
        /// </summary>
        private bool _AllowChangeNetworkSettings;
        private bool _AllowChangeConfiguration;
        private bool _AllowViewConfiguration = true;

        /// <summary>
        /// UserAttributes
        /// </summary>
        public UserAttributes()
        {
        }

        /// <summary>
        /// AllowChangeNetworkSettings
        /// </summary>
        public bool AllowChangeNetworkSettings
        {
            get
            {
                return _AllowChangeNetworkSettings;
            }
            set
            {
                _AllowChangeNetworkSettings = value;
            }
        }


        /// <summary>
        /// AllowChangeConfiguration
        /// </summary>
        public bool AllowChangeConfiguration
        {
            get
            {
                return _AllowChangeConfiguration;
            }
            set
            {
                _AllowChangeConfiguration = value;
                // The link runs one way only: granting change also grants view, but revoking
                // change leaves view as it was.
                if (_AllowChangeConfiguration == true)
                {
                    _AllowViewConfiguration = true;
                }
            }
        }


        /// <summary>
        /// AllowViewConfiguration
        /// </summary>
        public bool AllowViewConfiguration
        {
            get
            {
                return _AllowViewConfiguration;
            }
            set
            {
                // Setting view to false here does not clear the change flag, so the result depends
                // on order; setting change to true afterwards turns view back on.
                _AllowViewConfiguration = value;
            }
        }
    }

    /// <summary>
    /// MasterUserAttributes
    /// </summary>
    public class MasterUserAttributes : BaseUserAttributes
    {
        private readonly bool _RequirePasswordToViewConfiguration;

        /// <summary>
        /// MasterUserAttributes
        /// </summary>
        public MasterUserAttributes()
        {
        }

        /// <summary>
        /// RequirePasswordToViewConfiguration
        /// </summary>
        public bool RequirePasswordToViewConfiguration
        {
            get
            {
                return _RequirePasswordToViewConfiguration;
            }
        }
    }

    /// <summary>
    /// BaseUserAttributes
    /// </summary>
    public class BaseUserAttributes
    {
        /// <summary>
        /// Each attributes object gets its own Password, which reads as "0000" until it is changed
        /// through its Value setter.
        /// </summary>
        private Password _Password = new Password();

        /// <summary>
        /// Protected, so only derived classes such as UserAttributes and MasterUserAttributes can
        /// create instances.
        /// </summary>
        protected BaseUserAttributes()
        {
            // Do Nothing.
        }

        /// <summary>
        /// Password
        /// </summary>
        public Password Password
        {
            get
            {
                return _Password;
            }
        }


        /// <summary>
        /// BooleanToByte
        /// </summary>
        /// <param name="booleanValue">booleanValue</param>
        /// <returns>byte</returns>
        public static byte BooleanToByte(bool booleanValue)
        {
            // Maps true to 1 and false to 0.
            return Convert.ToByte(booleanValue ? 1 : 0);
        }


        /// <summary>
        /// ByteToBoolean
        /// </summary>
        /// <param name="byteValue">byteValue</param>
        /// <returns>bool</returns>
        public static bool ByteToBoolean(byte byteValue)
        {
            // Only the exact value 1 maps to true; 0, 2 or 255 all give false, so only 0 and 1
            // round-trip through BooleanToByte.
            if (byteValue == 1)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Flex Block Info class - keep track of flex block info that is already received
    /// </summary>
    public class FlexBlockInfo
    {
        /// <summary>
        /// Every field is exposed through a plain get and set property with no checks, so callers
        /// can change any field directly.
        /// </summary>
        private byte _blockId;
        private byte _blockItemId;
        private UInt32 _CRC;
        private UInt32 _size;
        private UInt16 _pageCnt;
        private UInt16 _pageSize;
        private UInt16 _numBlocks;
        private byte _cid;
        private byte _maxCid;

        public byte BlockId { get { return _blockId; } set { _blockId = value; } }
        public byte BlockItemId { get { return _blockItemId; } set { _blockItemId = value; } }
        public UInt32 Crc { get { return _CRC; } set { _CRC = value; } }
        public UInt32 Size { get { return _size; } set { _size = value; } }
        public UInt16 PageCnt { get { return _pageCnt; } set { _pageCnt = value; } }
        public UInt16 PageSize { get { return _pageSize; } set { _pageSize = value; } }
        public UInt16 NumBlocks { get { return _numBlocks; } set { _numBlocks = value; } }
        public byte Cid { get { return _cid; } set { _cid = value; } }
        public byte MaxCid { get { return _maxCid; } set { _maxCid = value; } }

        /// <summary>
        /// Setup flex block 1 info
        /// </summary>
        /// <param name="fb1"></param>
        public void SetInfoFromFlexBlock1(FlexBlock1 fb1)
        {
            // The CRC comes from the passed instance, while the block ID, page count and size come
            // from static members of FlexBlock1.
            _CRC = fb1.CRC;
            _blockId = (byte)FlexBlock1.BlockID;
            _pageCnt = FlexBlock1.FLEX_BLOCK_1_PAGE_CNT;
            // The item ID is forced to 0 whatever it was before.
            _blockItemId = 0;
            // Page size, block count, Cid and MaxCid are left unchanged here, so call Reset first
            // if values from an earlier block must not remain.
            _size = FlexBlock1.FLEX_BLOCK_1_SIZE;
        }

        /// <summary>
        /// Reset size, page, block and cid fields
        /// </summary>
        public void Reset()
        {
            // Clears everything except BlockId and BlockItemId, which keep their last values after
            // a reset.
            _CRC = 0;
            _size = 0;
            _pageCnt = 0;
            _pageSize = 0;
            _numBlocks = 0;
            _cid = 0;
            _maxCid = 0;
        }
    }
}
