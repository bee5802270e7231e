/*
 * Holds a 32-byte controller name buffer, converts it to and from a string, and checks it against
 * an expected CRC computed over the raw bytes.
 */
using System;
using System.Text;

namespace CALVAVO.Model.Services {
    public class ControllerName {
        #region private data
        private const int CONTROLLER_NAME_SIZE = 32;
        private byte[] _rawData;
        private bool _valid;
        #endregion
        #region public accessors
        public bool valid { get { return _valid; } }
        public byte[] BinaryImage {
            get { return _rawData; }
            set { _rawData = value; }
        }
        public int size {
            get { return CONTROLLER_NAME_SIZE; }
        }
        /// <summary>
        /// The getter decodes every byte, so trailing zero bytes come back as '\0' characters. The
        /// setter encodes as ASCII, where non-ASCII characters become '?', and Array.Copy throws if
        /// the name is longer than 32 characters.
        /// </summary>
        public string Value {
            get { return Encoding.UTF8.GetString(_rawData); }
            set {
                _rawData = new byte[CONTROLLER_NAME_SIZE];
                string name = value;
                var byteData = Encoding.ASCII.GetBytes(name);
                Array.Copy(byteData, _rawData, name.Length);
            }
        }
        public uint crc {
            get {
                return CrcOp.Whole_crc(BinaryImage);
            }
        }
        public bool Validate(uint expectedCRC) {
            _valid = false;
            if (expectedCRC == crc) {_valid = true; }
            return _valid;
        }
        #endregion
        #region public methods
        public ControllerName() {
            _rawData = new byte[CONTROLLER_NAME_SIZE];
            string name = @"BannerController";
            var byteData = Encoding.ASCII.GetBytes(name);
            Array.Copy(byteData, _rawData, name.Length);
            _valid = false;
        }
        /// <summary>
        /// Stores the given array by reference, without copying it or checking its length; size
        /// still reports 32.
        /// </summary>
        public ControllerName(byte[] data, uint expectedCRC) {
            BinaryImage = data;
            Validate(expectedCRC);
        }
        #endregion
    }
}
