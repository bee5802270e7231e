using System;
using System.IO;

namespace CALVAVO.Model.MemoryCore
{
    /// <summary>
    /// Header written in front of an exported binary payload: seven 32-bit fields, padded with
    /// zero bytes up to the announced header size.
    /// </summary>
    public class StandardExportHeader
    {
        /// <summary>
        /// Payload type of the scope table of contents.
        /// </summary>
        public const uint PAYLOAD_TYPE_SCOPE_TOC = 1;

        private const int FIELDS_SIZE = 7 * sizeof(uint);

        private readonly uint _Version;
        private readonly uint _HeaderSize;
        private readonly uint _PayloadVersion;
        private readonly uint _PayloadType;
        private readonly uint _PayloadParameter;
        private readonly uint _Reserved;
        private readonly uint _PayloadSize;

        public StandardExportHeader(uint version, uint headerSize, uint payloadVersion, uint payloadType, uint payloadParameter, uint reserved, uint payloadSize)
        {
            if (headerSize < FIELDS_SIZE) { throw new ArgumentOutOfRangeException("headerSize"); }
            _Version = version;
            _HeaderSize = headerSize;
            _PayloadVersion = payloadVersion;
            _PayloadType = payloadType;
            _PayloadParameter = payloadParameter;
            _Reserved = reserved;
            _PayloadSize = payloadSize;
        }

        public void ToStream(BinaryWriter writer)
        {
            if (writer == null) { throw new ArgumentNullException("writer"); }
            writer.Write(_Version);
            writer.Write(_HeaderSize);
            writer.Write(_PayloadVersion);
            writer.Write(_PayloadType);
            writer.Write(_PayloadParameter);
            writer.Write(_Reserved);
            writer.Write(_PayloadSize);
            writer.Write(new byte[_HeaderSize - FIELDS_SIZE]);
        }
    }
}
