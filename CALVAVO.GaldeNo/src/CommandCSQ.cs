/*
 * Asks the device about another command, whose ID is set with SetCommandToCheck and sent as the
 * single payload byte. The reply is declared without a base-checked success code.
 * ProcessResponsePayload therefore reads the raw 16-bit success code and a 32-bit
 * remaining-milliseconds value, both returned unchanged by GetSuccessCode and GetMSRemaining.
 */
using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
    public class CommandCSQ : CommandBase
    {
        #region Namespace Constants
        // Public constants are not accessible through interfaces, so this module used namespace constants outside of the class scope
        public static readonly byte COMMAND_ID = Convert.ToByte('\xC0');
        /// <summary>
        /// 2-byte success code + 4-byte remaining time = 6.
        /// </summary>
        public static readonly ushort EXPECTED_DATA_SIZE = 6;
        public static readonly ushort TX_DATA_SIZE = 1;
        #endregion

        #region Response Properties
        private uint _msecRemaining;
        private ushort _successCode;
        #endregion

        #region Constants and Configuration
        private readonly byte[] _TXData = new byte[TX_DATA_SIZE];  // See CreateCommand
        /// <summary>
        /// Stays 0 until SetCommandToCheck is called; CreateCommand reads it each time it builds
        /// the frame.
        /// </summary>
        private byte _commandToCheck;
        #endregion

        #region Constructor
        public CommandCSQ() : base(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.EXCLUDED)
        {
        }
        #endregion

        public uint GetMSRemaining()
        {
            return _msecRemaining;
        }

        public void SetCommandToCheck(byte cmd)
        {
            _commandToCheck = cmd;
        }

        public ushort GetSuccessCode()
        {
            return _successCode;
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            _successCode = rxByteReader.ReadUInt16();
            _msecRemaining = rxByteReader.ReadUInt32();

            return ResultCode.OK;
        }

        public override void CreateCommand(byte txAddress)
        {
            BinaryWriter txByteWriter = new BinaryWriter(new MemoryStream(_TXData, 0, TX_DATA_SIZE));

            txByteWriter.Write(_commandToCheck);

            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);   // prepares TX frame to go out when Client.SendCommand is called
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }
    }
}
