/*
 * Sends a one-byte reset request carrying ResetParam and keeps the 2-byte success code from the
 * reply. ProcessResponsePayload reports OK whatever code arrives, so callers read GetSuccessCode
 * to learn the device's answer.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Reset micro processors of the device
    /// </summary>
    public class CommandResetMicros : CommandBase
    {
        public static readonly byte COMMAND_ID = 0x2E;

        /// <summary>
        /// The whole reply is the success code read by ProcessResponsePayload.
        /// </summary>
        public static readonly ushort EXPECTED_DATA_SIZE = 2;
        public static readonly ushort TX_DATA_SIZE = 1;

        private readonly byte[] _TXData = new byte[TX_DATA_SIZE];
        /// <summary>
        /// Stays 0 until a reply is processed, so it cannot be told apart from a reply code of 0.
        /// </summary>
        private UInt16 _success = 0;

        /// <summary>
        /// Parameter byte sent with the reset command.
        /// </summary>
        public byte ResetParam = 1;

        /// <summary>
        /// Public Constructor required this constructor to use the base constructor.
        /// </summary>
        public CommandResetMicros()
            : this(COMMAND_ID, EXPECTED_DATA_SIZE, SuccessCodeOption.EXCLUDED)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        private CommandResetMicros(byte commandID, UInt16 rxExpectedDataSize, SuccessCodeOption successCodeOption, List<SuccessCodeType> successCodeExemptions = null)
            : base(commandID, rxExpectedDataSize, successCodeOption, successCodeExemptions)
        {
        }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            // Stored as received; no code value is treated as a failure here.
            _success = rxByteReader.ReadUInt16();
            return ResultCode.OK;
        }

        public ushort GetSuccessCode()
        {
            return _success;
        }

        public override void CreateCommand(byte txAddress)
        {
            // ResetParam is read when the frame is built, so it must be set before CreateCommand.
            // A change made afterwards goes out only with the next build.
            _TXData[0] = ResetParam;
            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
        }

        public override string ErrorDetails()
        {
            return string.Empty;
        }
    }
}
