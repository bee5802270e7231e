/*
 * Wraps a flex data block made of a 4-byte overall CRC, a 12-byte header and the block1 payload.
 * It either parses the block from bytes or builds a default one, and serializes it back. The
 * header records the whole block size and a structure count, and parse reads the payload only when
 * these and the derived data size are positive. The CRCs are layered: the header CRC covers header
 * bytes 4 to 11, block1 keeps its own, and the overall CRC is computed over the header and block1
 * CRCs together. After block1 changes, Update_CRCs must run before serializing so the stored CRCs
 * match the content.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CALVAVO.Device;

namespace CALVAVO.Model.Services {
    public class FlexBlockHandler {
        #region private data
        private uint _Overall_CRC;
        private FlexBlock1Header _header;
        public FlexBlock1 block1;
        private bool _valid;

        #endregion

        #region public methods
        public FlexBlockHandler() {
            _valid = false;
            _header = new FlexBlock1Header();
            block1 = new FlexBlock1();
            block1.MakeDefaultFlexBlock1Buffer();
            _Overall_CRC = calc_overall_crc();
            block1.WriteCrcOnly();
        }
        /// <summary>
        /// validate() runs only when the CRC of the re-serialized image equals expectedCRC;
        /// otherwise valid stays false and the inner CRCs are never checked.
        /// </summary>
        public FlexBlockHandler(byte[] data, uint expectedCRC) {
            _valid = false;
            parse(data);
            if (expectedCRC == whole_data_crc) validate();
        }
        #endregion
        #region public accessors
        public byte[] BinaryImage {
            get {
                return get_binaryImage();
            }
            set {
                parse(value);
            }
        }
        public void Update_CRCs() {
            // Writing the getter's result back through the setter stores the normalized count. For
            // example, a stored 0xFE01, whose upper byte is the complement of its lower byte,
            // becomes 0x0001 before the header CRC is recomputed.
            _header.NumberOfStructures = _header.NumberOfStructures;
            _header.Update_CRC();
            block1.Update_CRC();
            // Derived from _header.crc, which is recomputed from the header fields, and from
            // block1.Calc_crc, not from the stored CRC fields.
            _Overall_CRC = calc_overall_crc();
        }
        public int size {
            get { return _header.SizeOfWholeBlock; }
        }
        public bool valid { get { return _valid; } }
        #endregion
        #region private methods
        private byte[] get_binaryImage() {
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            bw.Write(_Overall_CRC);
            bw.Write(_header.BinaryImage);
            // Always writes exactly FLEX_BLOCK_1_SIZE bytes of block1, whatever the header's
            // SizeOfData says.
            bw.Write(block1.BinaryImage, 0, (int)FlexBlock1.FLEX_BLOCK_1_SIZE);
            return ms.ToArray();
        }
        private void parse(byte[] data) {
            var br = new BinaryReader(new MemoryStream(data));
            _Overall_CRC = br.ReadUInt32();
            _header = new FlexBlock1Header(br.ReadBytes(FlexBlock1Header.HEADER_SIZE));
            block1 = new FlexBlock1();
            block1.InitBlock1Buffer();
            // If any check fails, block1 keeps its InitBlock1Buffer contents. A whole size below
            // 16 gives a negative SizeOfData, which this check rejects.
            if (_header.SizeOfData > 0 && _header.SizeOfWholeBlock > 0 && _header.NumberOfStructures > 0) {
                block1.BinaryImage = br.ReadBytes(_header.SizeOfData);
            }
        }
        public uint whole_data_crc {
            get { return CrcOp.Whole_crc(BinaryImage); }
        }
        public uint calc_overall_crc() {
            // BitConverter uses machine byte order; the 8-byte CRC input is the header CRC
            // followed by the block CRC.
            byte[] h1 = BitConverter.GetBytes(_header.crc);
            byte[] d1 = BitConverter.GetBytes(block1.Calc_crc);
            byte[] temp = new byte[h1.Length + d1.Length];
            h1.CopyTo(temp, 0);
            d1.CopyTo(temp, h1.Length);
            return CrcOp.Whole_crc(temp);
        }
        public bool validate() {
            _valid = false;
            if (_header.Validate() && block1.Validate() && calc_overall_crc() == _Overall_CRC) _valid = true;
            return _valid;
        }
        private class FlexBlock1Header {
            #region private method
            public static readonly int HEADER_SIZE = 12;
            uint _headerCRC;
            uint _SizeOfWholeBlock;
            ushort _NumberOfStructures;
            byte _CID_current;
            byte _Pad3;
            bool _valid;
            #endregion

            #region public method
            public FlexBlock1Header() {
                // A 128-byte whole block leaves SizeOfData = 128 - 12 - 4 = 112 bytes for the
                // payload.
                _SizeOfWholeBlock = 128u;
                _NumberOfStructures = 1;
                _CID_current = FlexBlock1.MAX_SUPPORT_CID;
                _Pad3 = 0;
                _valid = false;
                // crc reads only the bytes after the CRC field, so the still-unset _headerCRC does
                // not affect the result.
                _headerCRC = crc;
            }
            public FlexBlock1Header(byte[] data) {
                _valid = false;
                parse(data);
            }
            #endregion

            #region public accessor
            public byte[] BinaryImage {
                get {
                    return get_binaryImage();
                }
                set {
                    parse(value);
                }
            }
            public int SizeOfWholeBlock {
                get { return (int)_SizeOfWholeBlock; }
            }
            public int SizeOfData {
                // Subtracts the 12-byte header and the 4-byte overall CRC that precedes it in the
                // image.
                get { return (int)(_SizeOfWholeBlock - HEADER_SIZE - 4); }
            }
            public ushort NumberOfStructures {
                get {
                    ushort val = _NumberOfStructures;
                    ushort upper = (ushort)((val >> 8) & 0x00FF);
                    // When the upper byte is the bitwise complement of the lower byte, only the
                    // lower byte is kept. A stored 0x0001 stays 0x0001, because its upper byte
                    // 0x00 differs from 0xFE.
                    ushort lower = (ushort)((~val) & 0x00FF);
                    if (upper == lower) val &= 0x00FF;
                    return val;
                }
                set { _NumberOfStructures = value; }
            }
            #endregion
            #region private accessor
            private byte[] get_binaryImage() {
                var ms = new MemoryStream();
                var bw = new BinaryWriter(ms);
                bw.Write(_headerCRC);
                bw.Write(_SizeOfWholeBlock);
                bw.Write(_NumberOfStructures);
                bw.Write(_CID_current);
                // The pad byte is always written as zero, whatever was parsed into _Pad3.
                bw.Write(new byte[1]);
                return ms.ToArray();
            }
            private void parse(byte[] data) {
                var br = new BinaryReader(new MemoryStream(data));
                _headerCRC = br.ReadUInt32();
                _SizeOfWholeBlock = br.ReadUInt32();
                _NumberOfStructures = br.ReadUInt16();
                _CID_current = br.ReadByte();
                _Pad3 = br.ReadByte();
                ValidateCid();
            }
            private void ValidateCid() {
                // Shows a modal warning while parsing but does not stop it; the higher CID is
                // kept.
                if (_CID_current > FlexBlock1.MAX_SUPPORT_CID) {
                    MessageBox.Show("The current flex data is at a higher version, which might cause undesired operation(s).\n\n" +
                                     "It is advised to download and install the latest version to ensure proper operation as intended.", "Warning");
                }
            }

            public uint crc {
                get {
                    byte[] data = new byte[HEADER_SIZE - 4];
                    Array.Copy(BinaryImage, 4, data, 0, (HEADER_SIZE - 4));
                    return CrcOp.Whole_crc(data);
                }
            }
            public void Update_CRC() {
                _headerCRC = crc;
            }
            public bool Validate() {
                _valid = false;
                // Rejects any whole size under 16, which makes SizeOfData negative, and any
                // mismatch between the stored and recomputed header CRC.
                if (SizeOfData > 0 && SizeOfWholeBlock > 0 && (_headerCRC == crc) ) _valid = true;
                return _valid;
            }
            #endregion
        }
        #endregion
    }
}
