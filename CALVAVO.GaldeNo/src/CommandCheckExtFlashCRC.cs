/*
 * Asks the device to check a CRC of external flash, selected by SetCrcType, and reads back a
 * status code and a CRC value. The status is kept raw and interpreted only through IsWaiting,
 * IsCrcSuccess and IsCRCFailed, so the base class never rejects a non-zero status.
 */
using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
    public class CommandCheckExtFlashCRC : CommandBase
    {
        // Public constants are not accessible through interfaces, so this module used namespace constants outside of the class scope
        public static readonly byte COMMAND_ID = Convert.ToByte('\xB7');
        public static readonly ushort EXPECTED_DATA_SIZE = 6;
        public static readonly byte TX_DATA_SIZE = 1;

        #region Response Properties

        private ushort _success;

        /// <summary>
        /// Filled from the last four payload bytes of each parsed reply; left unchanged when
        /// SetRXFrame fails before parsing.
        /// </summary>
        public uint CrcUpdate;
        #endregion

        #region Constants and Configuration

        public enum CrcTypes
        {
            /// <summary>
            /// Sent as its numeric value: Backup 0, Update 1, Payload 2.
            /// </summary>
            Backup,
            Update,
            Payload
        }

        private readonly byte[] _TXData = new byte[TX_DATA_SIZE]; // See CreateCommand

        /// <summary>
        /// Update is sent unless SetCrcType chooses another type.
        /// </summary>
        private byte _crcType = (byte)CrcTypes.Update;

        public enum ESuccessCodes
        {
            SUCCESS = 0x0000,
            FAILED = 0x0002,
            WAITING = 0x0080
        }

        #endregion

        #region Constructor

        public CommandCheckExtFlashCRC()
            : base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.EXCLUDED)
        {

        }
        #endregion

        private CommandCheckExtFlashCRC(byte commandID, ushort rxExpectedDataSize,
                      SuccessCodeOption successCodeOption, System.Collections.Generic.List<SuccessCodeType> successCodeExemptions = null) :
                      base(commandID, rxExpectedDataSize, successCodeOption, successCodeExemptions)
        {
        }

        /// <summary>
        /// A status outside ESuccessCodes, such as 0x0001, makes all three checks false. Before any
        /// reply the status is 0, so IsCrcSuccess returns true.
        /// </summary>
        public bool IsWaiting()
        {
            return _success == (ushort)ESuccessCodes.WAITING;
        }

        public bool IsCrcSuccess()
        {
            return _success == (ushort)ESuccessCodes.SUCCESS;
        }

        public bool IsCRCFailed()
        {
            return _success == (ushort)ESuccessCodes.FAILED;
        }

        public void SetCrcType(CrcTypes type)
        {
            _crcType = (byte)type;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            _success = rxByteReader.ReadUInt16();

            CrcUpdate = rxByteReader.ReadUInt32();
       
            return ResultCode.OK;
        }

        #region Method Overrides
        public override void CreateCommand(byte txAddress)
        {
            BinaryWriter txByteWriter = new BinaryWriter(new MemoryStream(_TXData, 0, TX_DATA_SIZE));

            txByteWriter.Write(_crcType);

            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);   // prepares TX frame to go out when Client.SendCommand is called
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }
        #endregion

    }
}
