/*
 * Extends CommandDSBEBase's snapshot reply with a sixth 32-byte array, which is read after the
 * base fields into _BitArrayAlternate3.
 */
using System.IO;

namespace CALVAVO.GaldeNo
{
    public class CommandDSBE2 : CommandDSBEBase
    {
        public static readonly byte COMMAND_ID = 0x83;

        public static readonly ushort EXPECTED_DATA_SIZE = 207;

        /// <summary>
        /// Min protocol ID it supports the command
        /// </summary>
        public const int MIN_PROTOCOL_ID_SUPPORTED = 9;

        public CommandDSBE2()
            :base(COMMAND_ID, EXPECTED_DATA_SIZE)
        { }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader)
        {
            // Base decoding must run first so the reader sits just past the four status bytes when
            // the extra array is read.
            base.ProcessResponsePayload(rxByteReader);

            rxByteReader.Read(_BitArrayAlternate3, 0, BIT_ARRAY_SIZE);

            return ResultCode.OK;
        }
    }
}
