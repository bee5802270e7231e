/*
 * Sends a single byte naming the target to update and decodes a reply holding a 32-bit signature
 * and a one-byte version. Both constructors clear the two values. ResetSignatureAndVersion lets a
 * caller clear them again before reuse, so results from an earlier reply are not taken for new
 * ones.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CALVAVO.GaldeNo
{
    public class CommandUpdateFW : CommandBase
    {
        public static readonly byte COMMAND_ID = 0x25;

        public static readonly ushort EXPECTED_DATA_SIZE = 7;

        public static readonly ushort TX_DATA_SIZE = 1;

		//there are some rules about the number the WhichMicro maps to. Device side defines this number.
        public static readonly byte _WhichMicro = 0x3;//update the bootloader

		private readonly byte[] _TXData = new byte[TX_DATA_SIZE];

        public uint Signature { get; private set; }

        public byte Version { get; private set; }

        public void ResetSignatureAndVersion()
        {
            Signature = 0;
            Version = 0;
        }

        public CommandUpdateFW()
            : base(COMMAND_ID,
                    EXPECTED_DATA_SIZE,
                    CommandBase.SuccessCodeOption.INCLUDED)
        {
            ResetSignatureAndVersion();
        }

        /// <summary>
        /// This private overload also passes a list of success code exemptions to the base class,
        /// and it can only be called from inside this class.
        /// </summary>
        private CommandUpdateFW(byte commandID,
                                   ushort rxExpectedDataSize,
                                   CommandBase.SuccessCodeOption successCodeOption,
                                   List<SuccessCodeType> successCodeExemptions = null)
            : base(commandID, 
                    rxExpectedDataSize, 
                    successCodeOption, 
                    successCodeExemptions)
        {
            ResetSignatureAndVersion();
        }

        public override void CreateCommand(byte txAddress)
        {
            _TXData[0] = _WhichMicro;
            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
        }

        public override string ErrorDetails()
        {
            return (string.Empty);
        }

        /// <summary>
        ///  signature is 4 bytes, version is 1 byte
        ///  </summary>
        ///  <param name="rxByteReader"></param>
        /// <returns></returns>
        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            // Signature is read as a little-endian 32-bit value before the version byte. The reply
            // must hold at least these five bytes, or BinaryReader throws EndOfStreamException.
            this.Signature = rxByteReader.ReadUInt32();
            this.Version = rxByteReader.ReadByte();

            return ResultCode.OK;
        }
    }
}
