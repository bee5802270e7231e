using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Retrieve Device NetOptions
    /// </summary>
    public class CommandRDN2 : CommandBase, ICommandRDN
    {
        public static readonly byte COMMAND_ID = 0x73;

        /// <summary>
        /// Equals the packed size of t_rdn2Send: 2 + 3 × 4 address bytes + 5 × 2 words + 16 single
        /// bytes + 20 name bytes + 2 bytes = 62.
        /// </summary>
        public static readonly UInt16 EXPECTED_DATA_SIZE = 62;
        public const int MIN_PROTOCOL_ID_SUPPORTED = 8;

        /// <summary>
        /// Pack = 1 keeps the fields back to back with no padding, so their order and sizes must
        /// match the reply byte for byte. Moving or resizing one field shifts every field after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct t_rdn2Send
        {
            public UInt16 success_code;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ipAddress;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] netMask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] gwAddress;
            public UInt16 duplex;
            public UInt16 speed;
            public UInt16 RCD_ActuationCode;
            public UInt16 NW_unusedword;
            public UInt16 NW_TimeoutTimeVal;
            public byte ethEnabled;
            public byte dhcpActive;
            public byte mbStringOrder;
            public byte mbUint32MSWLSW;
            public byte eipStringOrder;
            public byte eipUint32MSWLSW;
            public byte eipStringLenType;
            public byte NWTimeoutEnable;
            public byte QuickSetIPFlag;
            public byte CveEnabled;
            public byte LveEnabled;
            public byte ddEnabled;
            public byte nwsettingsbit12;
            public byte nwsettingsbit13;
            public byte nwsettingsbit14;
            public byte nwsettingsbit15;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] ProfinetDeviceName;
            public byte CurrentProtocolConfig;
            public byte ControllersFID;
        }

        private t_rdn2Send _data;
        /// <summary>
        /// Set only by ProcessResponsePayload. It guards the getters that index into the byte
        /// arrays, which are null in a default struct.
        /// </summary>
        private bool _dataIsValid;

        public bool EthernetEnabled
        {
            get { return _data.ethEnabled != 0; }
        }
        public bool DHCPEnabled
        {
            get { return _data.dhcpActive != 0; }
        }
        public CALVAVO.Networking2.IPv4Address IPAddress
        {
            get {
                // Bytes are taken in array order, so the first received address byte becomes the
                // first octet.
                if (_dataIsValid) return new CALVAVO.Networking2.IPv4Address(_data.ipAddress[0], _data.ipAddress[1], _data.ipAddress[2], _data.ipAddress[3]);
                else return new CALVAVO.Networking2.IPv4Address(0, 0, 0, 0); }
        }
        public CALVAVO.Networking2.IPv4Address NetworkMask
        {
            get {
                if (_dataIsValid) return new CALVAVO.Networking2.IPv4Address(_data.netMask[0], _data.netMask[1], _data.netMask[2], _data.netMask[3]);
                else return new CALVAVO.Networking2.IPv4Address(0, 0, 0, 0); }
        }

        public CALVAVO.Networking2.IPv4Address GatewayAddress
        {
            get {
                if (_dataIsValid) return new CALVAVO.Networking2.IPv4Address(_data.gwAddress[0], _data.gwAddress[1], _data.gwAddress[2], _data.gwAddress[3]);
                else return new CALVAVO.Networking2.IPv4Address(0, 0, 0, 0); }
        }

        public int ControllersFID
        {
            get { return _data.ControllersFID; }
        }

        public bool ProfinetEnabled
        {
            // Only the value 1 counts as enabled; 0 and any other configuration value read false.
            get { return (_data.CurrentProtocolConfig == 0x01); }
        }

        public string ProfinetDeviceName
        {
            get {
                // Trailing NULs from the fixed 20-byte field are dropped. For example, "ABC"
                // followed by 17 zero bytes reads as "ABC". NULs in the middle of the name are
                // kept.
                if (_dataIsValid) return System.Text.Encoding.ASCII.GetString(_data.ProfinetDeviceName).TrimEnd('\0');
                else return string.Empty; }
        }

        public UInt16 ActuationCode
        {
            get { return _data.RCD_ActuationCode; }
        }

        public int NetworkTimeoutMilliseconds
        {
            // The raw 16-bit value is returned unscaled, so the range is 0 to 65535.
            get { return _data.NW_TimeoutTimeVal; }
        }

        public bool NetworkTimeoutEnabled
        {
            get { return _data.NWTimeoutEnable != 0; }
        }

        public bool QuickSetIPFlag
        {
            get { return _data.QuickSetIPFlag != 0; }
        }

        public bool CveEnabled
        {
            get { return _data.CveEnabled != 0; }
        }

        public bool LveEnabled
        {
            get { return _data.LveEnabled != 0; }
        }

        public bool ddEnabled
        {
            get { return _data.ddEnabled != 0; }
        }

        public CALVAVO.Networking.LinkOptionType LinkOption
        {
            get
            {
                // Pairs LinkOption does not list, including zeros before a reply, read as
                // auto-negotiation.
                return new CALVAVO.Networking.LinkOption(_data.duplex, _data.speed).LinkOptionType;
            }
        }
        public CALVAVO.Model.Property.ModbusSettings ModbusSettings
        {
            get
            {
                // Any nonzero string-order byte turns on byte swapping. Only 1 selects MSW before
                // LSW; 0 and every other byte select LSW first.
                return new CALVAVO.Model.Property.ModbusSettings
                {
                    SwapCharacterBytes = _data.mbStringOrder != 0,
                    NumericalFormat32Bit = (_data.mbUint32MSWLSW == 1) ? CALVAVO.Model.NumericalFormat32Bit.SEND_MSW_THEN_LSW : CALVAVO.Model.NumericalFormat32Bit.SEND_LSW_THEN_MSW
                };
            }
        }
        public CALVAVO.Model.Property.EIPPCCCSettings EIPSettings
        {
            get
            {
                // As in ModbusSettings, only 1 picks MSW first and only 1 picks 32-bit string
                // lengths. Every other value picks the alternative.
                return new CALVAVO.Model.Property.EIPPCCCSettings
                {
                    SwapCharacterBytes = _data.eipStringOrder != 0,
                    NumericalFormat32Bit = (_data.eipUint32MSWLSW == 1) ? CALVAVO.Model.NumericalFormat32Bit.SEND_MSW_THEN_LSW : CALVAVO.Model.NumericalFormat32Bit.SEND_LSW_THEN_MSW,
                    StringLengthType = (_data.eipStringLenType == 1) ? CALVAVO.Model.StringLengthType.LENGTH_32_BIT : CALVAVO.Model.StringLengthType.LENGTH_16_BIT
                };
            }
        }

        public CommandRDN2() : base(COMMAND_ID, EXPECTED_DATA_SIZE)
        { }

        public override void CreateCommand(byte txAddress)
        {
            SetTXFrame(txAddress, null, 0);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            byte[] data = new byte[EXPECTED_DATA_SIZE];
            // The reader supplies the 60 bytes that follow. They are placed from offset 2 so the
            // struct lines up, which leaves the first two bytes, and so success_code, at zero.
            rxByteReader.Read(data, 2, EXPECTED_DATA_SIZE - 2);

            // Replaces the whole struct at once, so all properties switch to the new reply
            // together.
            _data = Common.Serialization.BytesToStruct<t_rdn2Send>(data);
            _dataIsValid = true;

            return ResultCode.OK;
        }
    }
}
