/*
 * Requests a system-status block and decodes it field by field into a new DataCmdGSS.
 * CreateCommand sends a one-byte mode, which is 0 because nothing in the class assigns _mode. The
 * command is built with SuccessCodeOption.EXCLUDED, and ProcessResponsePayload reads the 16-bit
 * success code itself before the data fields; GetSuccessCode returns that value. GssData is null
 * until the first reply and refers to a new object after each one.
 */
using System.IO;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Field order matches the order in which ProcessResponsePayload reads the reply; multi-byte
    /// fields are decoded little-endian by BinaryReader.
    /// </summary>
    public class DataCmdGSS
    {
        public byte FidMax;
        public byte Fid;
        public byte ModuleType;

        public byte CidMax;
        public byte Cid;
        public byte AttributeBits;

        public uint ConfigCRC;
        public byte ProfileFlags;
        public byte ControllerOperState;

        public byte SystemErrorCode;
        public byte SystemAdvCode;
        public byte XMState;

        public byte fieldbus;
        public ushort plcCount;
        public byte microCrunMode;

        public byte numof_NWConnections;
        public byte passwordSecured;
        public uint IPADDR1_of_User;

        public uint IPADDR2_of_User;
    }

    public class CommandGSS : CommandBase
    {
        public static readonly byte COMMAND_ID = 0xC1;

        public static readonly ushort EXPECTED_DATA_SIZE = 47;

        /// <summary>
        /// Min protocol ID it supports the command
        /// </summary>
        public const int MIN_PROTOCOL_ID_SUPPORTED = 12;

        public static readonly ushort TX_DATA_SIZE = 1;

        private ushort _successCode;

        private DataCmdGSS _gssData;

        private byte _mode; // 0

        readonly byte[] _TXData = new byte[TX_DATA_SIZE];

        public CommandGSS()
            : base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.EXCLUDED)
        { }

        public ushort GetSuccessCode()
        {
            return _successCode;
        }


        public DataCmdGSS GssData
        {
            get { return _gssData; }
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            // Taken from the start of the payload and stored without being checked; the data
            // fields begin two bytes in.
            _successCode = rxByteReader.ReadUInt16();

            // A new object for each reply means a GssData reference obtained earlier keeps the
            // older values.
            _gssData = new DataCmdGSS();

            _gssData.FidMax = rxByteReader.ReadByte();
            _gssData.Fid = rxByteReader.ReadByte();
            _gssData.ModuleType = rxByteReader.ReadByte();

            _gssData.CidMax = rxByteReader.ReadByte();
            _gssData.Cid = rxByteReader.ReadByte();
            _gssData.AttributeBits = rxByteReader.ReadByte();

            _gssData.ConfigCRC = rxByteReader.ReadUInt32();
            _gssData.ProfileFlags = rxByteReader.ReadByte();
            _gssData.ControllerOperState = rxByteReader.ReadByte();

            _gssData.SystemErrorCode = rxByteReader.ReadByte();
            _gssData.SystemAdvCode = rxByteReader.ReadByte();
            _gssData.XMState = rxByteReader.ReadByte();

            _gssData.fieldbus = rxByteReader.ReadByte();
            // This is the only 16-bit field in a run of single bytes, so every field after it sits
            // two bytes further on.
            _gssData.plcCount = rxByteReader.ReadUInt16();
            _gssData.microCrunMode = rxByteReader.ReadByte();

            _gssData.numof_NWConnections = rxByteReader.ReadByte();
            _gssData.passwordSecured = rxByteReader.ReadByte();
            _gssData.IPADDR1_of_User = rxByteReader.ReadUInt32();

            _gssData.IPADDR2_of_User = rxByteReader.ReadUInt32();

            return ResultCode.OK;
        }

        public override void CreateCommand(byte txAddress)
        {
            BinaryWriter txByteWriter = new BinaryWriter(new MemoryStream(_TXData, 0, TX_DATA_SIZE));

            txByteWriter.Write(_mode);
            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }
    }
}
