/*
 * Requests the status of one device, chosen by Channel and DeviceOffset, and unpacks the 18-byte
 * payload. The payload holds flags, small bit-field counters, single-byte readings and 16-bit
 * values. ProcessResponsePayload stores each decoded value in its own field. It also bundles them,
 * together with the channel and offset last set, into a new IsdDeviceInfo. The individual getters
 * and IsdDeviceInfo show the same latest reply. IsdDeviceInfo is null and the getters read false
 * or 0 until a reply arrives. Channel and DeviceOffset are write-only and must be set before
 * CreateCommand.
 */
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Retrieve Isd Device Info
    /// </summary>
    public class CommandRISI : CommandBase
    {
        public static readonly byte COMMAND_ID = 0xD1;

        /// <summary>
        /// Channel and DeviceOffset, 4 bytes each.
        /// </summary>
        public static readonly ushort TX_DATA_SIZE = 8;
        /// <summary>
        /// 2 bytes beyond the 18 read by ProcessResponsePayload: three flag bytes, two packed
        /// bytes, four single-byte values, one packed byte and four 16-bit values.
        /// </summary>
        public static readonly ushort EXPECTED_DATA_SIZE = 20;

        private readonly byte[] _TXData = new byte[TX_DATA_SIZE];

        private uint _Channel;
        private uint _DeviceOffset;
        private bool _EF = false;
        private bool _RES = false;
        private bool _BE = false;
        private bool _CE = false;
        private bool _FB = false;
        private bool _BB = false;
        private bool _RB = false;
        private bool _QS = false;
        private bool _E2 = false;
        private bool _E1 = false;
        private bool _LS = false;
        private bool _UW = false;
        private bool _UF = false;
        private bool _Q2 = false;
        private bool _Q1 = false;
        private bool _MF = false;
        private bool _MQ = false;
        private bool _MS = false;
        private bool _RS = false;
        private bool _HC = false;
        private int _RemTeach = 0;
        private int _DeviceID = 0;
        private int _CounterBB = 0;
        private int _CounterQ = 0;
        private uint _CounterVu = 0;
        private uint _ADC_Temp = 0;
        private uint _ADC_Dist = 0;
        private uint _ADC_Supply = 0;
        private int _CompanyExp = 0;
        private int _CompanyRec = 0;
        private uint _RFIDExp = 0;
        private uint _RFIDRec = 0;
        private uint _SRFErrorA = 0;
        private uint _SRDErrorB = 0;

        private IsdDeviceInfo _IsdDeviceInfo;

        public CommandRISI()
            : base(COMMAND_ID, EXPECTED_DATA_SIZE)
        {
        }

        public override void CreateCommand(byte txAddress)
        {
            MemoryStream ms = new MemoryStream(_TXData, 0, TX_DATA_SIZE);
            BinaryWriter wr = new BinaryWriter(ms);
            wr.Write(_Channel);
            wr.Write(_DeviceOffset);

            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            byte byteA = rxByteReader.ReadByte();
            // Bit 0 is the least significant bit, so the byte 0x81 sets _EF and _QS only.
            _EF = GetBit(byteA, 0);
            _RES = GetBit(byteA, 1);
            _BE = GetBit(byteA, 2);
            _CE = GetBit(byteA, 3);
            _FB = GetBit(byteA, 4);
            _BB = GetBit(byteA, 5);
            _RB = GetBit(byteA, 6);
            _QS = GetBit(byteA, 7);

            byte byteB = rxByteReader.ReadByte();
            _E2 = GetBit(byteB, 0);
            _E1 = GetBit(byteB, 1);
            _LS = GetBit(byteB, 2);
            _UW = GetBit(byteB, 3);
            _UF = GetBit(byteB, 4);
            _Q2 = GetBit(byteB, 5);
            _Q1 = GetBit(byteB, 6);
            _MF = GetBit(byteB, 7);

            byte byteC = rxByteReader.ReadByte();
            _MQ = GetBit(byteC, 0);
            _MS = GetBit(byteC, 1);
            _RS = GetBit(byteC, 2);
            _HC = GetBit(byteC, 3);
            // The high four bits give a value from 0 to 15; the low four bits are the flags above.
            _RemTeach = byteC >> 4;

            byte byteD = rxByteReader.ReadByte();
            byte byteE = rxByteReader.ReadByte();
            // DeviceID uses the low 5 bits of byteD (0 to 31). CounterBB puts the top 3 bits of
            // byteD in its low bits and the low 3 bits of byteE in its high bits (0 to 63).
            // CounterQ is the top 5 bits of byteE (0 to 31). Example: byteD 0xE3 and byteE 0x2D
            // give DeviceID 3, CounterBB 7 | 40 = 47 and CounterQ 5.
            _DeviceID = byteD & 0x1F;
            _CounterBB = ((byteD & 0XE0) >> 5) | ((byteE & 0x07) << 3);
            _CounterQ = ((byteE & 0xF8) >> 3);
            // Each of these four readings is one byte, so each lies between 0 and 255.
            _CounterVu = rxByteReader.ReadByte();
            _ADC_Temp = rxByteReader.ReadByte();
            _ADC_Dist = rxByteReader.ReadByte();
            _ADC_Supply = rxByteReader.ReadByte();

            byte byteF = rxByteReader.ReadByte();
            // The low nibble goes to _CompanyExp and the high nibble to _CompanyRec, each 0 to 15.
            _CompanyExp = byteF & 0X0F;
            _CompanyRec = byteF >> 4;

            // BinaryReader reads these little-endian, low byte first, giving 0 to 65535 each.
            _RFIDExp = rxByteReader.ReadUInt16();
            _RFIDRec = rxByteReader.ReadUInt16();
            _SRFErrorA = rxByteReader.ReadUInt16();
            _SRDErrorB = rxByteReader.ReadUInt16();

            // The channel and offset are not in the reply. They are the values last set, which
            // CreateCommand also sent unless they were changed in between.
            _IsdDeviceInfo = new IsdDeviceInfo(_Channel, _DeviceOffset, _EF, _RES, _BE, _CE, _FB, _BB, _RB, _QS,
                                                       _E2, _E1, _LS, _UW, _UF, _Q2, _Q1, _MF,
                                                       _MQ, _MS, _RS, _HC, _RemTeach, _DeviceID, _CounterBB, _CounterQ, _CounterVu, _ADC_Temp, _ADC_Dist, _ADC_Supply,
                                                       _CompanyExp, _CompanyRec, _RFIDExp, _RFIDRec, _SRFErrorA, _SRDErrorB);

            return ResultCode.OK;
        }

        /// <summary>
        /// Tests whether bit bitNumber of b is set, with 0 as the least significant bit. bitNumber
        /// must be 0 to 7 to fall inside the byte.
        /// </summary>
        public bool GetBit(byte b, int bitNumber)
        {
            return (b & (1 << bitNumber)) != 0;
        }

        public IsdDeviceInfo IsdDeviceInfo
        {
            get { return _IsdDeviceInfo; }
        }

        public bool EF { get { return _EF; } }
        public bool RES { get { return _RES; } }
        public bool BE { get { return _BE; } }
        public bool CE { get { return _CE; } }
        public bool FB { get { return _FB; } }
        public bool BB { get { return _BB; } }
        public bool RB { get { return _RB; } }
        public bool QS { get { return _QS; } }
        public bool E2 { get { return _E2; } }
        public bool E1 { get { return _E1; } }
        public bool LS { get { return _LS; } }
        public bool UW { get { return _UW; } }
        public bool UF { get { return _UF; } }
        public bool Q2 { get { return _Q2; } }
        public bool Q1 { get { return _Q1; } }
        public bool MF { get { return _MF; } }
        public bool MQ { get { return _MQ; } }
        public bool MS { get { return _MS; } }
        public bool RS { get { return _RS; } }
        public bool HC { get { return _HC; } }
        public int RemTeach { get { return _RemTeach; } }
        public int DeviceId { get { return _DeviceID; } }
        public int CounterBB { get { return _CounterBB; } }
        public int CounterQ { get { return _CounterQ; } }
        public uint CounterVu { get { return _CounterVu; } }
        public uint ADC_Temp { get { return _ADC_Temp; } }
        public uint ADC_Dist { get { return _ADC_Dist; } }
        public uint ADC_Supply { get { return _ADC_Supply; } }
        public int CompanyExp { get { return _CompanyExp; } }
        public int CompanyRec { get { return _CompanyRec; } }
        public uint RFIDExp { get { return _RFIDExp; } }
        public uint RFIDRec { get { return _RFIDRec; } }
        public uint SRFErrorA { get { return _SRFErrorA; } }
        public uint SRDErrorB { get { return _SRDErrorB; } }

        public uint Channel
        {
            set { _Channel = value; }
        }

        public uint DeviceOffset
        {
            set { _DeviceOffset = value; }
        }

    }
}
