/*
 * Builds one 514-byte external-flash write: a ushort sector number followed by 512 bytes copied
 * from a firmware array starting at a caller-given index. SetCommandParameters must supply the
 * index before CreateCommand, because the -1 default makes CreateCommand throw. Because the
 * instance can be reused, each chunk can be sent by calling SetCommandParameters again and then
 * CreateCommand. ProcessResponsePayload returns OK without reading.
 */
using System;
using System.IO;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// A bus transaction enabling the writing of an ext flash sector
    /// </summary>
	public class CommandWriteExtFlash : CommandBase
	{
		public static readonly byte COMMAND_ID = 0xA6;
        public static readonly ushort EXPECTED_DATA_SIZE = 2;
        public static readonly ushort TX_DATA_SIZE = 514;

        /// <summary>
        /// Held by reference: the caller's array is read when CreateCommand runs, so changes made
        /// to it before then show up in the frame.
        /// </summary>
        private byte[] _FirmwarePage;
        private ushort _SectorNumber;
        readonly byte[] _TXData = new byte[TX_DATA_SIZE];
        /// <summary>
        /// The value -1 means unset. Only SetCommandParameters changes it, so neither constructor
        /// alone lets CreateCommand succeed.
        /// </summary>
        private int _bufferIndex = -1; // is used when assembling the device firmware in chunks
        private const int PAGE_SIZE = 512;

        /// <summary>
        /// Example: bufferIndex 1024 makes the next frame carry firmwarePage[1024] through
        /// firmwarePage[1535].
        /// </summary>
        public void SetCommandParameters(ushort sectorNum, byte[] firmwarePage, int bufferIndex)
        {
            _SectorNumber = sectorNum;
            _FirmwarePage = firmwarePage;
            _bufferIndex = bufferIndex;
        }

        public CommandWriteExtFlash(ushort sectorNum, Byte[] firmwarePage) : base(COMMAND_ID, EXPECTED_DATA_SIZE)
        {
            _SectorNumber = sectorNum;
            _FirmwarePage = firmwarePage;
        }

        public CommandWriteExtFlash() : base(COMMAND_ID, EXPECTED_DATA_SIZE) { }

        protected override ResultCode ProcessResponsePayload(BinaryReader rxByteReader) =>
            ResultCode.OK;

        public override void CreateCommand(byte txAddress)
        {
            var stream = new MemoryStream(_TXData, 0, TX_DATA_SIZE);
            var txDataWriter = new BinaryWriter(stream);
            // The sector number fills bytes 0 and 1, little-endian, and it is written before the
            // index check runs.
            txDataWriter.Write(_SectorNumber);
            if (_bufferIndex < 0)
            {
                throw new ApplicationException("_bufferIndex not set");
            }
            // Copies exactly PAGE_SIZE bytes, so 2 + 512 fills TX_DATA_SIZE. A null array, or one
            // shorter than bufferIndex + 512, makes BinaryWriter throw.
            txDataWriter.Write(_FirmwarePage, _bufferIndex, PAGE_SIZE);

            SetTXFrame(txAddress, _TXData, TX_DATA_SIZE);
        }

        public override string ErrorDetails() =>
            string.Empty;
    }
}
