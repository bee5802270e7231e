/*
 * Reads the device's current control mode. The request has no payload. The reply starts with a
 * mode byte followed by four 16-bit values that are consumed but not kept. The mode byte is mapped
 * to ControlModeType with the same table as CommandDSBEBase, and ControlMode holds the last
 * decoded value.
 */
using System.IO;
using CALVAVO.Device;

namespace CALVAVO.GaldeNo
{
    public class CommandDSD : CommandBase
    {
        public static readonly byte COMMAND_ID = 0x63;

        public static readonly ushort EXPECTED_DATA_SIZE = 11;

        /// <summary>
        /// Holds the enum's default value until the first reply is processed.
        /// </summary>
        ControlModeType _ControlMode;

        public CommandDSD()
            :base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.INCLUDED)
        { }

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
            // These four reads discard eight bytes, moving the reader past the rest of the
            // nine-byte payload.
            rxByteReader.ReadUInt16();
            rxByteReader.ReadUInt16();
            rxByteReader.ReadUInt16();
            rxByteReader.ReadUInt16();
            // Any byte not listed, for example 0x10, yields UNKNOWN, and the reply still returns
            // OK.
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

            return ResultCode.OK;
        }

        public ControlModeType ControlMode { get { return _ControlMode; } }
    }
}
