/*
 * Represents a 16-byte record descriptor: the ASCII marker "XCCR", one type byte, three zero
 * bytes, then an int size and a uint CRC, both little-endian as BinaryWriter writes them. A record
 * is built either from fields or parsed from bytes. Type reports XCC_RECORD_ZERO whenever the
 * stored marker isn't "XCCR".
 */
using System;
using System.IO;
using System.Text;

namespace CALVAVO.Model.Services
{
    public class XCC_records{
        #region constants
        /// <summary>
        /// Layout of 4 + 1 + 3 + 4 + 4 bytes, matching get_binaryImage and parse.
        /// </summary>
        public static readonly int RECORD_SIZE = 16;
        #endregion
        #region private data
        private byte[] _sentinal;
        private RecordType_t _recordType;
        private byte[] _padding;
        private int _recordSize;
        private uint _recordCRC;
        private readonly string XCCR = "XCCR";
        #endregion
        #region public methods
        /// <summary>
        /// Sets the "XCCR" sentinel, so reading Type on a record built this way returns the given type.
        /// </summary>
        public XCC_records(RecordType_t type, int size, uint crc){
            _sentinal = Encoding.ASCII.GetBytes(XCCR);
            _recordType = type;
            _recordSize = size;
            _recordCRC = crc;
        }
        /// <summary>
        /// parse needs at least 16 bytes; the marker is kept as read, so Type falls back to
        /// XCC_RECORD_ZERO if it doesn't match.
        /// </summary>
        public XCC_records(byte[] data) {
            BinaryImage = data;
        }
        #endregion
        #region public accessors
        public RecordType_t Type{
            get{
                var s = Encoding.UTF8.GetString(_sentinal, 0, _sentinal.Length);
                if (s != XCCR) return RecordType_t.XCC_RECORD_ZERO;
                return _recordType;
            }
            set {
                _recordType = value;
            }
        }
        public int Size{
            get{
                return _recordSize;
            }
            set {
                _recordSize = value;
            }
        }
        public uint CRC {
            get {
                return _recordCRC;
            }
            set {
                _recordCRC = value;
            }
        }
        public byte[] BinaryImage {
            get {
                return get_binaryImage();
            }
            set {
                parse(value);
            }
        }
        #endregion
        #region private methods
        private byte[] get_binaryImage() {
            var ms = new MemoryStream(RECORD_SIZE);
            var bw = new BinaryWriter(ms);
            // The marker and padding are always written fresh, so a record parsed with a wrong
            // marker or nonzero padding serializes with "XCCR" and zero bytes.
            bw.Write(Encoding.ASCII.GetBytes(XCCR));
            bw.Write((byte)_recordType);
            bw.Write(new byte[3]);
            bw.Write(_recordSize);
            bw.Write(_recordCRC);

            return ms.ToArray();
        }
        private void parse(byte[] data) {
            BinaryReader _binaryData = new BinaryReader(new MemoryStream(data));
            // With shorter input, ReadBytes returns fewer bytes and a later ReadByte, ReadInt32 or
            // ReadUInt32 throws EndOfStreamException.
            _sentinal = _binaryData.ReadBytes(4);
            _recordType = (RecordType_t)_binaryData.ReadByte();
            _padding = _binaryData.ReadBytes(3);
            _recordSize = _binaryData.ReadInt32();
            _recordCRC = _binaryData.ReadUInt32();
        }
        #endregion
    }

}
