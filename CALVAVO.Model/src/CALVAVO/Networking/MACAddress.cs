/*
 * Holds a six-byte hardware address, zero by default, with per-byte access and colon-separated hex
 * text.
 */
using System;
using System.Linq;


namespace CALVAVO.Networking
{
    public class MACAddress
    {
        public static readonly UInt32 ADDRESS_SIZE_BYTES = 6;
        private readonly byte[] _AddressBytes = new byte[MACAddress.ADDRESS_SIZE_BYTES];

        public MACAddress()
        {
            _AddressBytes[0] = 0;
            _AddressBytes[1] = 0;
            _AddressBytes[2] = 0;
            _AddressBytes[3] = 0;
            _AddressBytes[4] = 0;
            _AddressBytes[5] = 0;
        }

        public byte Byte0 { get { return _AddressBytes[0]; } set { _AddressBytes[0] = value; } }
        public byte Byte1 { get { return _AddressBytes[1]; } set { _AddressBytes[1] = value; } }
        public byte Byte2 { get { return _AddressBytes[2]; } set { _AddressBytes[2] = value; } }
        public byte Byte3 { get { return _AddressBytes[3]; } set { _AddressBytes[3] = value; } }
        public byte Byte4 { get { return _AddressBytes[4]; } set { _AddressBytes[4] = value; } }
        public byte Byte5 { get { return _AddressBytes[5]; } set { _AddressBytes[5] = value; } }
        /// <summary>
        /// Returns the internal array, so writes through it change this address.
        /// </summary>
        public byte[] AddressBytes => _AddressBytes;

        public override string ToString()
        {
            // Each byte becomes two lower-case hex digits. Example: bytes 0, 26, 43, 60, 77, 94
            // give "00:1a:2b:3c:4d:5e".
            return string.Join(":", _AddressBytes.Select(x => Convert.ToInt32(x).ToString("x2")).ToArray());
        }
    }
}
