/*
 * Holds an 8-byte block of network flags that round-trips through a fixed binary layout and is
 * checked against a CRC supplied by the caller. Parsing and serializing use the same field order.
 * crc is always computed over a fresh serialization, not over the bytes originally received.
 * apply_settings and get_settings move only the three enable flags to and from an owner's Ethernet
 * settings. The four NW flags and the pad byte travel only through the binary image.
 */
using System.IO;

namespace CALVAVO.Model.Services {
    public class AdditionalNWSettings {
        #region private data
        private bool _CVE_Enabled;
        private bool _LVE_Enabled;
        private bool _DDE_Enabled;
        private bool _NW_1000;
        private bool _NW_2000;
        private bool _NW_4000;
        private bool _NW_8000;
        private byte _pad;
        private bool _valid;
        #endregion

        #region constants
        /// <summary>
        /// Must equal what get_binaryImage writes: seven bools at one byte each plus the pad byte.
        /// </summary>
        const int SIZE = 8;
        #endregion

        #region public methods
        public AdditionalNWSettings() {
            _CVE_Enabled = false;
            _LVE_Enabled = false;
            _DDE_Enabled = false;
            _NW_1000 = false;
            _NW_2000 = false;
            _NW_4000 = false;
            _NW_8000 = false;
            _pad = 0;
            _valid = false;
        }
        /// <summary>
        /// parse runs before Validate because the CRC is taken over the re-serialized fields; input
        /// shorter than 8 bytes makes ReadByte throw EndOfStreamException.
        /// </summary>
        public AdditionalNWSettings(byte[] data, uint expectedCRC) {
            parse(data);
            Validate(expectedCRC);
        }
        #endregion
        #region public accessors
        public int size {
            get { return SIZE; }
        }
        public uint crc {
            get {
                return CrcOp.Whole_crc(BinaryImage);
            }
        }
        public bool valid {
            get { return _valid; }
        }
        public bool Validate(uint expectedCRC) {
            _valid = false;
            // parse maps any nonzero byte to true and BinaryWriter writes true as 1, so an input
            // byte 0x02 re-serializes as 0x01 and the CRC can differ from one taken over the
            // original bytes.
            if (expectedCRC == crc) { _valid = true; }
            return _valid;
        }
        /// <summary>
        /// Changes the passed owner in place and returns the same reference.
        /// </summary>
        public Property.Owner apply_settings(Property.Owner value) {
            value.EthernetSettings.CveEnabled = _CVE_Enabled;
            value.EthernetSettings.LveEnabled = _LVE_Enabled;
            value.EthernetSettings.ddEnabled = _DDE_Enabled;
            return value;
        }
        public void get_settings(Property.Owner value) {
            _CVE_Enabled = value.EthernetSettings.CveEnabled;
            _LVE_Enabled = value.EthernetSettings.LveEnabled;
            _DDE_Enabled = value.EthernetSettings.ddEnabled;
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
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            bw.Write(_CVE_Enabled);
            bw.Write(_LVE_Enabled);
            bw.Write(_DDE_Enabled);
            bw.Write(_NW_1000);
            bw.Write(_NW_2000);
            bw.Write(_NW_4000);
            bw.Write(_NW_8000);
            bw.Write(_pad);
            return ms.ToArray();
        }
        private void parse(byte[] data) {
            var br = new BinaryReader(new MemoryStream(data));
            _CVE_Enabled = br.ReadByte() != 0;
            _LVE_Enabled = br.ReadByte() != 0;
            _DDE_Enabled = br.ReadByte() != 0;
            _NW_1000 = br.ReadByte() != 0;
            _NW_2000 = br.ReadByte() != 0;
            _NW_4000 = br.ReadByte() != 0;
            _NW_8000 = br.ReadByte() != 0;
            _pad = br.ReadByte();
        }
        #endregion
    }
}
