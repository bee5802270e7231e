// Stand-in for the safety controller device: the state it keeps (see Controller.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace ControllerStandIn
{
    /// <summary>
    /// A software version as the device reports it: major, minor and build.
    /// </summary>
    public class Ver
    {
        public byte Major;
        public byte Minor;
        public ushort Build;

        public Ver(byte major, byte minor, ushort build)
        {
            Major = major;
            Minor = minor;
            Build = build;
        }

        public override string ToString() => $"{Major}.{Minor}.{Build}";
    }

    /// <summary>
    /// The small description of the device the stand-in pretends to be. The defaults are an SC26-2e
    /// base module (model code 9, with Ethernet) at protocol 12.
    /// </summary>
    public class DeviceDescription
    {
        public byte ModelCode = 9;
        public string DiscoveryModel = "SC26_2E_BASE_MODULE";
        public uint ProtocolId = 12;
        public ushort MasterId = 3;
        public ushort FormatId = 7;
        public ushort MinimumFormatId = 1;
        public ushort MaximumFormatId = 7;
        public uint FirmwarePartNumber = 220412;
        public Ver Firmware = new Ver(3, 2, 10);     // micro A/B application
        public Ver Boot = new Ver(1, 0, 4);          // micro A/B boot
        public Ver MicroC = new Ver(1, 1, 2);
        public Ver MicroD = new Ver(1, 1, 2);
        public Ver MicroE = new Ver(0, 0, 0);
        public string SerialNumber = "123456";
        public byte[] Mac = { 0x02, 0x00, 0x00, 0x00, 0x00, 0x01 };
        /// <summary>Model codes of the connected expansion modules, module 1 first.</summary>
        public List<byte> ExpansionModules = new List<byte>();
        public ushort FlexBlocksSupported = 4;
    }

    /// <summary>
    /// One fault or lockout log record (DFL/DLL layout).
    /// </summary>
    public class FaultRecord
    {
        public ushort FaultNumber;
        public uint Seconds;
        public ushort InstanceId;
        public ushort ObjectIndex;
        public ushort AdvancedCode;
        public string Text = "";
        public byte ModuleIndex;
    }

    /// <summary>
    /// One configuration log record (DCL layout), added when a configuration is confirmed.
    /// </summary>
    public class ConfigLogRecord
    {
        public string Date = "";
        public string Time = "";
        public byte User;
        public string Name = "";
        public uint Crc;
    }

    /// <summary>
    /// A paged data area as written by WDC/WDA, WNC/WNT or WFI/WFD.
    /// </summary>
    public class Paged
    {
        public byte[] Data = new byte[0];
        public uint Crc;
        public ushort PageCount;
        public ushort FormatId;
        public byte ItemId;
        internal HashSet<ushort> Received = new HashSet<ushort>();
    }

    /// <summary>
    /// Everything the device remembers. Access it under a lock on this object while the stand-in runs.
    /// </summary>
    public class DeviceState
    {
        public const byte MODE_NORMAL = 0x01;
        public const byte MODE_CONFIGURATION = 0x02;
        public const byte MODE_LOCKOUT = 0x04;

        public byte Address = 0x01;
        public byte Mode = MODE_NORMAL;
        public DateTime BootTime = DateTime.UtcNow;
        /// <summary>User (1-3) that entered configuration mode; 0 outside it.</summary>
        public byte ConfigUser;

        // Passwords: 4 ASCII bytes each. User 1 is the master.
        public byte[][] Passwords = { Pw("1901"), new byte[4], new byte[4] };
        public bool User1RequirePasswordToView;
        /// <summary>Per user 2 and 3: change network, view configuration, change configuration.</summary>
        public bool[][] UserRights = { new bool[3], new bool[3] };

        public Paged Configuration;           // null until written
        public Paged Notes;
        public bool Confirmed;
        public string ConfigurationName = "";
        public string ConfigurationDate = "";
        public string ConfigurationTime = "";
        public string Author = "";
        public string ProjectName = "";

        public List<FaultRecord> FaultLog = new List<FaultRecord>
        {
            new FaultRecord { FaultNumber = 1, Seconds = 12, InstanceId = 0x85, ObjectIndex = 3, AdvancedCode = 0x0C44, Text = "SO1" },
            new FaultRecord { FaultNumber = 2, Seconds = 47, InstanceId = 0x02, ObjectIndex = 1, AdvancedCode = 0x0012, Text = "IN2" },
        };
        public List<FaultRecord> LockoutLog = new List<FaultRecord>();
        public List<ConfigLogRecord> ConfigLog = new List<ConfigLogRecord>();

        // Live status bit arrays (32 bytes each) and terminal states (12 x 4 bytes).
        public byte[][] BitArrays = { new byte[32], new byte[32], new byte[32], new byte[32], new byte[32], new byte[32] };
        public byte[] StatusBits = new byte[4];
        public byte[] Terminals = new byte[48];

        /// <summary>ISD device types per channel (1-8); an absent channel has no devices.</summary>
        public Dictionary<uint, List<byte>> IsdChains = new Dictionary<uint, List<byte>>();

        /// <summary>Network record in the RDN2 layout (60 bytes after the success code).</summary>
        public byte[] Network = DefaultNetwork();
        public string ControllerName = "SC26-StandIn";

        public Dictionary<byte, Paged> FlexBlocks = new Dictionary<byte, Paged> { [1] = FlexBlock1() };

        // Firmware update.
        public bool ProgramMode;
        public uint FlashStart, FlashEnd, FlashCrc;
        public byte[] FlashImage = new byte[0];
        public byte[] BackupImage = new byte[0];
        public int FirmwareUpdates;

        public DateTime LedFlashUntil;
        /// <summary>Per command ID, when the processing of its last write ends (asked by CSQ).</summary>
        public Dictionary<byte, DateTime> BusyUntil = new Dictionary<byte, DateTime>();
        public int CommitMilliseconds = 100;

        public static byte[] Pw(string text)
        {
            var b = new byte[4];
            for (int i = 0; i < 4 && i < text.Length; i++)
            {
                b[i] = (byte)text[i];
            }
            return b;
        }

        /// <summary>
        /// Flex block 1 as at start and after factory default: CRC-32 of the rest, three 32-byte
        /// password hashes left empty (no password), reserved u32, network no-activity timeout
        /// (30 min), zeros to its 112 bytes.
        /// </summary>
        public static Paged FlexBlock1()
        {
            var b = new byte[112];
            BitConverter.GetBytes(30 * 60 * 1000).CopyTo(b, 4 + 3 * 32 + 4);
            uint crc = Controller.Crc32(0, b.Skip(4).ToArray());
            BitConverter.GetBytes(crc).CopyTo(b, 0);
            return new Paged { Data = b, Crc = crc, PageCount = 2 };
        }

        static byte[] DefaultNetwork()
        {
            var n = new byte[60];
            new byte[] { 127, 0, 0, 1, 255, 0, 0, 0, 0, 0, 0, 0 }.CopyTo(n, 0);
            n[12] = 1;              // duplex 1 = auto-negotiate (speed 0)
            n[20] = 0x30; n[21] = 0x75; // network timeout 30000 ms
            n[22] = 1;              // Ethernet enabled
            return n;
        }
    }
}
