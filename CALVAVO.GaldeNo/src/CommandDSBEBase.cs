/*
 * Decodes the extended snapshot replies, whose requests carry no payload. ProcessResponsePayload
 * reads, in fixed order, a control-mode byte mapped to ControlModeType, a seconds/milliseconds
 * time stamp folded into InstanceTime, five 32-byte bit arrays and four status bytes. A derived
 * class can append fields by calling this method first and then reading on, which the protected
 * _BitArrayAlternate3 allows. All arrays are allocated once and overwritten on each reply, and the
 * properties return those same arrays.
 */
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
    public abstract class CommandDSBEBase : CommandBase
    {
        public static readonly ushort BIT_ARRAY_SIZE = 32;

        public static readonly ushort STATUS_BIT_ARRAY_SIZE = 4;

        ControlModeType _ControlMode;

        ulong _InstanceTime;

        readonly byte[] _BitArrayControl = new byte[BIT_ARRAY_SIZE]; 

        readonly byte[] _BitArrayLive = new byte[BIT_ARRAY_SIZE]; 

        readonly byte[] _BitArrayFault = new byte[BIT_ARRAY_SIZE]; 

        readonly byte[] _BitArrayAlternate1 = new byte[BIT_ARRAY_SIZE]; 
       
        readonly byte[] _BitArrayAlternate2 = new byte[BIT_ARRAY_SIZE]; 

        /// <summary>
        /// Protected so a derived reply can fill it; when no derived class does, it stays all
        /// zeros.
        /// </summary>
        protected readonly byte[] _BitArrayAlternate3 = new byte[BIT_ARRAY_SIZE]; 

        /// <summary>
        /// Sized 32 bytes, but each reply fills only the first STATUS_BIT_ARRAY_SIZE (4) bytes, so
        /// bytes 4 to 31 remain zero.
        /// </summary>
        readonly byte[] _BitArrayStatus = new byte[BIT_ARRAY_SIZE];

        public static readonly ushort BIT_ARRAY_ID_CONTROL = 0;
        public static readonly ushort BIT_ARRAY_ID_LIVE = 1;
        public static readonly ushort BIT_ARRAY_ID_FAULT = 2;
        public static readonly ushort BIT_ARRAY_ID_ALT1 = 3;
        public static readonly ushort BIT_ARRAY_ID_ALT2 = 4;
        public static readonly ushort BIT_ARRAY_ID_ALT3 = 5;

        public CommandDSBEBase(byte commandID, ushort expectedDataSize)
            :base(commandID,expectedDataSize,SuccessCodeOption.INCLUDED)
        { }

        /// <summary>
        /// No request payload; only the address goes into the frame.
        /// </summary>
        public override void CreateCommand(byte txAddress)
        {     
            SetTXFrame(txAddress);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            byte controlMode;
           
            controlMode= rxByteReader.ReadByte();   
            
            // A code not listed below, such as 0x05, maps to UNKNOWN instead of failing the reply,
            // and decoding continues with the time stamp.
            switch (controlMode)
            {
                case 0x00:
                    _ControlMode = ControlModeType.INITIALIZING;
                    break;

                case 0x01:
                    _ControlMode = ControlModeType.NORMAL;
                    break;

                case 0x02:
                    _ControlMode = ControlModeType.CONFIGURATION_MODE;
                    break;

                case 0x03:
                    _ControlMode = ControlModeType.WAITING_FOR_RESET;
                    break;

                case 0x04:
                    _ControlMode = ControlModeType.SYSTEM_LOCKOUT;
                    break;

                case 0x11:
                    _ControlMode = ControlModeType.NORMAL_POWER_UP_AUTOMATIC;
                    break;

                case 0x81:
                    _ControlMode = ControlModeType.CONFIGURATION_MODE_ENTERING;
                    break;

                case 0x41:
                    _ControlMode = ControlModeType.CONFIGURATION_MODE_EXITING;
                    break;

                default:
                    _ControlMode = ControlModeType.UNKNOWN;
                    break;
            }              

            uint seconds = rxByteReader.ReadUInt32(); 
            uint msec = rxByteReader.ReadUInt32();

            // The cast happens before the multiplication so it cannot overflow uint; 12 s and 7 ms
            // give 12007.
            _InstanceTime = (ulong)seconds * 1000 + msec;

            // This read order fixes the wire layout: control, live, fault, alternate 1, alternate
            // 2, then status. Reordering these lines would swap the arrays' contents.
            rxByteReader.Read(_BitArrayControl, 0, BIT_ARRAY_SIZE);
            rxByteReader.Read(_BitArrayLive, 0, BIT_ARRAY_SIZE);
            rxByteReader.Read(_BitArrayFault, 0, BIT_ARRAY_SIZE);
            rxByteReader.Read(_BitArrayAlternate1, 0, BIT_ARRAY_SIZE);
            rxByteReader.Read(_BitArrayAlternate2, 0, BIT_ARRAY_SIZE);

            rxByteReader.Read(_BitArrayStatus, 0, STATUS_BIT_ARRAY_SIZE);

            return ResultCode.OK;
        }

        public ControlModeType ControlMode { get { return _ControlMode; } }

        public ulong InstanceTime { get { return _InstanceTime; } }

        public byte[] BitArrayControl { get { return _BitArrayControl; } }

        public byte[] BitArrayLive { get { return _BitArrayLive; } }
      
        public byte[] BitArrayFault { get { return _BitArrayFault; } }

        public byte[] BitArrayAlternate1 { get { return _BitArrayAlternate1; } }   
        
        public byte[] BitArrayAlternate2 { get { return _BitArrayAlternate2; } }
       
        public byte[] BitArrayAlternate3 { get { return _BitArrayAlternate3; } }

        public byte[] BitArrayStatus { get { return _BitArrayStatus; } }

        public ushort BitArraySize { get { return BIT_ARRAY_SIZE; } }
    }
}
