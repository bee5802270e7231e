/*
 * Stores an IPv4 address as four bytes, most significant first, and converts between that form, a
 * big-endian UInt32 and dotted decimal text. Equals, == and the hash code all compare by value.
 * Static helpers check a host address, check a gateway against a mask and a host address, and
 * check that a subnet mask is contiguous; IsGateAddressValid reuses IsIPAddressValid.
 */
using System;

namespace CALVAVO.Networking
{
    [Serializable]
    public class IPv4Address
    {
        public static readonly UInt32 ADDRESS_SIZE_BYTES = 4;
        private readonly byte[] _bytes = new byte[IPv4Address.ADDRESS_SIZE_BYTES];

        public byte Byte0 { get { return _bytes[0]; } set { _bytes[0] = value; } }
        public byte Byte1 { get { return _bytes[1]; } set { _bytes[1] = value; } }
        public byte Byte2 { get { return _bytes[2]; } set { _bytes[2] = value; } }
        public byte Byte3 { get { return _bytes[3]; } set { _bytes[3] = value; } }

        public UInt32 AsUINT { get { return (UInt32)Byte0 << 24 | (UInt32)Byte1 << 16 | (UInt32)Byte2 << 8 | (UInt32)Byte3; } }
        /// <summary>
        /// Returns the internal array, so writes through it change this address.
        /// </summary>
        public byte[] AddressBytes => _bytes;

        public IPv4Address()
        {
            _bytes[0] = 0;
            _bytes[1] = 0;
            _bytes[2] = 0;
            _bytes[3] = 0;
        }

        /// <summary>
        /// Copies only the first four bytes, so later changes to the source array do not affect
        /// this address. A shorter array throws IndexOutOfRangeException, and extra bytes are
        /// ignored.
        /// </summary>
        public IPv4Address(byte[] bytes) 
        {
            _bytes[0] = bytes[0];
            _bytes[1] = bytes[1];
            _bytes[2] = bytes[2];
            _bytes[3] = bytes[3];
        }

        public IPv4Address(byte byte0, byte byte1, byte byte2, byte byte3)
        {
            _bytes[0] = byte0;
            _bytes[1] = byte1;
            _bytes[2] = byte2;
            _bytes[3] = byte3;
        }

        /// <summary>
        /// Inverse of AsUINT: 0xC0A8010A gives 192, 168, 1, 10.
        /// </summary>
        public IPv4Address(UInt32 integerVal)
        {
            _bytes[0] = (byte)((integerVal >> 24) & 0xff);
            _bytes[1] = (byte)((integerVal >> 16) & 0xff);
            _bytes[2] = (byte)((integerVal >> 8)  & 0xff);
            _bytes[3] = (byte)((integerVal) & 0xff);
        }

        public override bool Equals(Object obj)
        {
            var comparison = obj as IPv4Address;

            if (comparison == null)
                return false;

            return (((Byte0 == comparison.Byte0) &&
                    (Byte1 == comparison.Byte1) &&
                    (Byte2 == comparison.Byte2) &&
                    (Byte3 == comparison.Byte3))
            );
        }

        public override int GetHashCode()
        {
            return (int)AsUINT;
        }

        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// ReferenceEquals covers the case where both are null. The casts to object make the null
        /// checks skip this operator and avoid recursion.
        /// </summary>
        public static bool operator ==(IPv4Address a, IPv4Address b)
        {
            if (Object.ReferenceEquals(a, b))
                return true;

            if (((object)a == null) != ((object)b == null))
                return false;

            return a.Byte0 == b.Byte0 &&
                   a.Byte1 == b.Byte1 &&
                   a.Byte2 == b.Byte2 &&
                   a.Byte3 == b.Byte3;
        }

        public static bool operator !=(IPv4Address a, IPv4Address b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Copies the four values into this instance's own array; the two objects stay separate.
        /// </summary>
        public void Copy(IPv4Address otherIPAddress)
        {
            _bytes[0] = otherIPAddress._bytes[0];
            _bytes[1] = otherIPAddress._bytes[1];
            _bytes[2] = otherIPAddress._bytes[2];
            _bytes[3] = otherIPAddress._bytes[3];
        }

        public string Text
        {
            get
            {
                return String.Format("{0}.{1}.{2}.{3}",
                    _bytes[0],
                    _bytes[1],
                    _bytes[2],
                    _bytes[3]);
            }

            // Each octet is parsed and stored in turn. A bad third octet therefore leaves the
            // first two already changed. Non-numeric text throws FormatException from
            // Convert.ToInt32.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                var octets = value.Split(new char[] { '.' });
                if (octets.Length != 4)
                {
                    throw new Exception("Expecting standard numerical ip address string");
                }

                int i;
                for (var index = 0; index < 4; ++index)
                {
                    i = Convert.ToInt32(octets[index]);
                    if (i < 0 || i > 255)
                    {
                        throw new ArgumentOutOfRangeException("invalid IP address octet value");
                    }
                    _bytes[index] = Convert.ToByte(i);
                }
            }
        }

        public static bool IsIPAddressValid(IPv4Address ipAddress, IPv4Address subnetMask)
        {
            if (ipAddress == null)
            {
                throw new ArgumentNullException("ipAddress");
            }

            //Make sure the ipAddress is a valid host address
            //223.255.255.255 yes; 224.0.0.0 no;
            if(ipAddress.Byte0 > 223)
            {
                return false;
            }
            //0.0.0.0 no
            if (ipAddress.AsUINT == 0x00000000)
            {
                return false;
            }
            //127.0.0.0 no
            if (ipAddress.Byte0 == 127 && ipAddress.Byte1 == 0 && ipAddress.Byte2 == 0)
            {
                return false;
            }

            // Now validate if the ipAddress is a valid for the subNet mask
            if (subnetMask != null)
            {
                UInt32 convertedIpAddress = ipAddress.AsUINT;
                UInt32 convertedSubnet = subnetMask.AsUINT;

                // The Host portion MUST NOT be all ZEROS.
                if ((convertedIpAddress & convertedSubnet) == convertedIpAddress &&
                    convertedSubnet != 0xFFFFFFFE)
                {
                    return false;
                }
                // Or all ONES.
                if ((convertedIpAddress | convertedSubnet) == 0xFFFFFFFF &&
                    convertedSubnet != 0xFFFFFFFE)
                {
                    return false;
                }
            }

            return true;
        }

        public static bool IsGateAddressValid(IPv4Address gatewayAddress, IPv4Address subnetMask, IPv4Address ipAddress)                                                                   
        {                          
            if(gatewayAddress.AsUINT == 0x00000000)
            {
                return true;
            }
            if (!IsIPAddressValid(gatewayAddress, subnetMask))
            {
                return false;
            }
            if (subnetMask != null && ipAddress != null &&
                (gatewayAddress.AsUINT & subnetMask.AsUINT) != (ipAddress.AsUINT & subnetMask.AsUINT))
            {
                return false;
            }
            return true;
        }

        public static bool IsSubNetMaskValid(IPv4Address subnetMask)
        {
            if (subnetMask == null)
                throw new ArgumentNullException("subnetMask");

            //255.255.255.255 is not valid
            if (subnetMask.Byte0 == 255 && 
                subnetMask.Byte1 == 255 &&
                subnetMask.Byte2 == 255 &&
                subnetMask.Byte3 == 255)
            {
                return false;
            }

            var mask = subnetMask.AsUINT;
            var bits = 0U;

            // Mask must be contiguous...ie. it can not have a 0 bit in the 
            // middle of it somewhere and the low order bit can not be one
            if ((mask & 0x00000001) == (uint)0x00000001)
            {
                return false;
            }

            // Can't be 255.255.255.7 or 255.255.252.255 
            for (uint index = 1; index < 32; ++index)
            {
                mask >>= 1;

                if ((mask & 0x00000001) == (UInt32)0x00000000 && bits > 0)
                {
                    return false;
                }
                else if ((mask & 0x00000001) == (UInt32)0x00000001)
                {
                    ++bits;
                }
            }

            // All zeros are not valid
            if (bits == (UInt32)0x00000000)
            {
                return false;
            }

            return true;
        }
    }
}
