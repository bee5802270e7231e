using System;
using System.Diagnostics;
using System.Net;

namespace CALVAVO.Networking2
{
   /// <summary>
   /// IPv4Address
   /// </summary>
   [DebuggerDisplay("{Text}")]
   public class IPv4Address
   {
      /// <summary>
      /// Octets are stored in dotted order: index 0 is the leftmost octet and the most significant
      /// byte in AddressInt.
      /// </summary>
      public static readonly uint ADDRESS_SIZE_BYTES = 4;
      private readonly byte[] _AddressBytes = new byte[ADDRESS_SIZE_BYTES];

      /// <summary>
      /// These are shared static instances, so writing their bytes through a setter, Text, Copy or
      /// AddressBytes changes them for every caller.
      /// </summary>
      public static readonly IPv4Address DefaultIPAddress = new IPv4Address(192, 168, 0, 254);
      public static readonly IPv4Address DefaultSubnetMask = new IPv4Address(255, 255, 255, 0);

      /// <summary>
      /// Ctor
      /// </summary>
      /// <param name="netIPAddress">The System.Net.IPAddress to convert</param>
      public IPv4Address(IPAddress netIPAddress)
      {
         // MapToIPv4 always gives a four-byte form, so b has exactly four entries here. A null
         // argument throws NullReferenceException.
         byte[] b = netIPAddress.MapToIPv4().GetAddressBytes();
         this._AddressBytes[0] = b[0];
         this._AddressBytes[1] = b[1];
         this._AddressBytes[2] = b[2];
         this._AddressBytes[3] = b[3];
      }

      /// <summary>
      /// Ctor
      /// </summary>
      public IPv4Address()
      {
         this._AddressBytes[0] = 0;
         this._AddressBytes[1] = 0;
         this._AddressBytes[2] = 0;
         this._AddressBytes[3] = 0;
      }

      /// <summary>
      /// Ctor
      /// </summary>
      /// <param name="byte0">Address octet</param>
      /// <param name="byte1">Address octet</param>
      /// <param name="byte2">Address octet</param>
      /// <param name="byte3">Address octet</param>
      public IPv4Address(byte byte0, byte byte1, byte byte2, byte byte3)
      {
         this._AddressBytes[0] = byte0;
         this._AddressBytes[1] = byte1;
         this._AddressBytes[2] = byte2;
         this._AddressBytes[3] = byte3;
      }

      /// <summary>
      /// Ctor
      /// </summary>
      /// <param name="packetBytes">Packet address</param>
      public IPv4Address(uint packetBytes)
      {
         // Big-endian unpacking, the inverse of AddressInt: 0xC0A800FE gives 192.168.0.254.
         this._AddressBytes[3] = (byte)((packetBytes >> 0) & 0xFF);
         this._AddressBytes[2] = (byte)((packetBytes >> 8) & 0xFF);
         this._AddressBytes[1] = (byte)((packetBytes >> 16) & 0xFF);
         this._AddressBytes[0] = (byte)((packetBytes >> 24) & 0xFF);
      }

      /// <summary>
      /// Determine if the specified IP address matches this one.
      /// </summary>
      /// <param name="otherIPAddress">Other IP address to test for match</param>
      /// <returns>True for match, else false</returns>
      public bool DoesMatch(IPv4Address otherIPAddress)
      {
         // Unlike Equals, a null argument throws here rather than returning false.
         if (otherIPAddress == null)
            throw new ArgumentNullException("otherIPAddress");

         for (int i = 0; i < ADDRESS_SIZE_BYTES; ++i)
         {
            if (this._AddressBytes[i] != otherIPAddress._AddressBytes[i])
               return false;
         }
         return true;
      }

      /// <summary>
      /// Copy values from the specified address
      /// </summary>
      /// <param name="otherIPAddress">other address</param>
      public void Copy(IPv4Address otherIPAddress)
      {
         // Copies the values, not the array, so later changes to either instance do not affect the
         // other.
         this._AddressBytes[0] = otherIPAddress._AddressBytes[0];
         this._AddressBytes[1] = otherIPAddress._AddressBytes[1];
         this._AddressBytes[2] = otherIPAddress._AddressBytes[2];
         this._AddressBytes[3] = otherIPAddress._AddressBytes[3];
      }

      /// <summary>
      /// Get formatted Text string
      /// </summary>
      public string Text
      {
         get
         {
            return this._AddressBytes[0].ToString() + "." + this._AddressBytes[1].ToString() + "." +
                   this._AddressBytes[2].ToString() + "." + this._AddressBytes[3].ToString();
         }
         set
         {
            if (value == null)
               throw new ArgumentNullException("value");

            string[] octets = value.Split('.');  // guaranteed non-null by test above
            if (octets.Length != ADDRESS_SIZE_BYTES)
               throw new Exception("Expecting standard numerical ip address string");

            // Each byte is written as soon as its octet passes, so a failure on a later octet
            // leaves the earlier ones already changed. An empty octet, as in "1..2.3", throws
            // FormatException from Convert.ToInt32.
            for (int i = 0; i < ADDRESS_SIZE_BYTES; i++)
            {
               int b = Convert.ToInt32(octets[i]); // may throw if value is not convertable
               if ((b < 00) || (b > 255))
                  throw new ArgumentOutOfRangeException("invalid IP address octet value");
               this._AddressBytes[i] = Convert.ToByte(b);
            }
         }
      }

      /// <summary>
      /// Get or set byte[0]
      /// </summary>
      public byte Byte0
      {
         get
         {
            return this._AddressBytes[0];
         }
         set
         {
            this._AddressBytes[0] = value;
         }
      }

      /// <summary>
      /// Get or set byte[1]
      /// </summary>
      public byte Byte1
      {
         get
         {
            return this._AddressBytes[1];
         }
         set
         {
            this._AddressBytes[1] = value;
         }
      }

      /// <summary>
      /// Get or set byte[2]
      /// </summary>
      public byte Byte2
      {
         get
         {
            return this._AddressBytes[2];
         }
         set
         {
            this._AddressBytes[2] = value;
         }
      }

      /// <summary>
      /// Get or set byte[3]
      /// </summary>
      public byte Byte3
      {
         get
         {
            return this._AddressBytes[3];
         }
         set
         {
            this._AddressBytes[3] = value;
         }
      }

      /// <summary>
      /// Access to internal byte[4] array
      /// </summary>
      public byte[] AddressBytes
      {
         get
         {
            // Returns the live array, not a copy, so writing through it changes this address, its
            // hash code and its equality.
            return this._AddressBytes;
         }
      }

      /// <summary>
      /// Return IP address as integer
      /// </summary>
      public uint AddressInt
      {
         get
         {
            return ((uint)this.Byte0) << 24 | ((uint)this.Byte1 << 16) | ((uint)this.Byte2 << 8) | this.Byte3;
         }
      }

      public override string ToString()
      {
         return this.Text;
      }

      /// <summary>
      /// Check if address in a valid IP client address
      /// </summary>
      /// <param name="ipAddress">IPv4Address to check</param>
      /// <returns>True if valid ip address, false if not</returns>
      public static bool IsIPAddressValid(IPv4Address ipAddress)
      {
         if (ipAddress == null)
            throw new ArgumentNullException("ipAddress");

         if (ipAddress.Byte0 > 223)
            return false;

         // Rejects only the 127.0.0.x block, e.g. 127.0.0.1.
         if (ipAddress.Byte0 == 127 && ipAddress.Byte1 == 0 && ipAddress.Byte2 == 0)
            return false;

         if (ipAddress.AddressInt == 0) // has to be final test
            return false;

         return true;
      }


      /// <summary>
      /// Determine if the specified address is a valid Gateway.
      /// </summary>
      /// <param name="gatewayAddress">The gateway address.</param>
      /// <returns>True if valid, else false.</returns>
      public static bool IsGateAddressValid(IPv4Address gatewayAddress)
      {
         // A gateway is held to the same rules as a host address.
         return IsIPAddressValid(gatewayAddress);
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
          if (ipAddress.AddressInt == 0x00000000)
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
              UInt32 convertedIpAddress = ipAddress.AddressInt;
              UInt32 convertedSubnet = subnetMask.AddressInt;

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
          if(gatewayAddress.AddressInt == 0x00000000)
          {
              return true;
          }
          if (!IsIPAddressValid(gatewayAddress, subnetMask))
          {
              return false;
          }
          if (subnetMask != null && ipAddress != null &&
              (gatewayAddress.AddressInt & subnetMask.AddressInt) != (ipAddress.AddressInt & subnetMask.AddressInt))
          {
              return false;
          }
          return true;
      }

      /// <summary>
      /// Determine if the specified address is a valid subnet mask
      /// </summary>
      /// <param name="subnetMask">Address to test</param>
      /// <returns>True if a valid subnet mask value, else false</returns>
      public static bool IsSubNetMaskValid(IPv4Address subnetMask)
      {
         if (subnetMask == null)
            throw new ArgumentNullException("subnetMask");

         // test easy fails first
         if (subnetMask.Byte0 == 255 && subnetMask.Byte1 == 255 && subnetMask.Byte2 == 255 && subnetMask.Byte3 == 255)
            return false;

         // now test non-compliant fails...
         bool ones = false;
         for (int i = 00; i < 32; ++i)
         {
            UInt32 t = 0x1U << i;
            if ((subnetMask.AddressInt & t) != 0)
               ones = true;
            else if (ones == true)
               return false;
         }
         return ones;
      }

      /// <summary>
      /// Parse the specified IPv4 string formatted value to create an IP address.
      /// </summary>
      /// <param name="value">The value to parse.</param>
      /// <returns>Parsed IP address result.</returns>
      public static IPv4Address Parse(string value)
      {
         // Throws on null, on a wrong octet count, and on non-numeric or out-of-range text.
         // TryParse applies the same checks without throwing.
         return new IPv4Address() { Text = value };
      }

      /// <summary>
      /// Uses the same checks as the Text setter but returns false instead of throwing, and address
      /// stays null on any failure.
      /// </summary>
      public static bool TryParse(string value, out IPv4Address address)
      {
         address = null;
         if (value == null)
         {
            return false;
         }

         string[] octets = value.Split('.');  // guaranteed non-null by test above
         if (octets.Length != ADDRESS_SIZE_BYTES)
         {
            return false;
         }

         // Octets are gathered locally, so no instance is built until all four are valid.
         byte[] octet = new byte[ADDRESS_SIZE_BYTES];
         for (int i = 0; i < ADDRESS_SIZE_BYTES; i++)
         {
            int b;
            if (!Int32.TryParse(octets[i], out b))
            {
               return false;
            }
            if ((b < 00) || (b > 255))
            {
               return false;
            }
            octet[i] = Convert.ToByte(b);
         }

         address = new IPv4Address(octet[0], octet[1], octet[2], octet[3]);
         return true;
      }

      /// <summary>
      /// Computed from the bytes, so equal addresses hash equal. The hash changes whenever the
      /// bytes change, so an instance altered while it is a set member or dictionary key can no
      /// longer be found.
      /// </summary>
      public override int GetHashCode()
      {
         int hash = 13;
         foreach (var item in _AddressBytes)
         {
            hash = (hash * 23) + item.GetHashCode();
         }
         return hash;
      }

      public override bool Equals(object obj)
      {
         IPv4Address other = obj as IPv4Address;
         if (other == null)
         {
            return false;
         }
         return this.DoesMatch(other);
      }

      public static bool operator == (IPv4Address a, IPv4Address b)
      {
         // If both are null, or both are same instance, return true.
         if ((object)a == (object)b)
         {
            return true;
         }

         // If one is null, but not both, return false.
         if (((object)a == null) != (b == null))
         {
            return false;
         }

         // Return true if the fields match:
         return a.DoesMatch(b);
      }

      public static bool operator != (IPv4Address a, IPv4Address b)
      {
         return !(a == b);
      }
   }
}
