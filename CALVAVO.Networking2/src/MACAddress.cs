using System;
using System.Linq;

namespace CALVAVO.Networking2
{
   /// <summary>
   /// MACAddress
   /// </summary>
   public class MACAddress
   {
      /// <summary>
      /// Six octets stored in the order they appear in text, index 0 first.
      /// </summary>
      public static readonly uint ADDRESS_SIZE_BYTES = 6;
      private readonly byte[] _AddressBytes = new byte[ADDRESS_SIZE_BYTES];

      /// <summary>
      /// Ctor
      /// </summary>
      public MACAddress()
      {
         for (int i = 0; i < ADDRESS_SIZE_BYTES; ++i)
         {
            this._AddressBytes[i] = 0x00;
         }
      }

      /// <summary>
      /// Ctor
      /// </summary>
      /// <param name="bytes">Source mac address</param>
      public MACAddress(byte[] bytes)
      {
         // Copies only the first six bytes. A shorter array throws IndexOutOfRangeException, and
         // null throws NullReferenceException.
         for (int i = 0; i < ADDRESS_SIZE_BYTES; ++i)
         {
            this._AddressBytes[i] = bytes[i];
         }
      }

      /// <summary>
      /// Determine if the specified address matches this one
      /// </summary>
      /// <param name="other">MACAddress to test for match</param>
      /// <returns>True for match, else false</returns>
      public bool DoesMatch(MACAddress other)
      {
         // Null throws here, while == handles null without throwing.
         if (other == null)
            throw new ArgumentNullException("other");
         
         for (int i = 0; i < ADDRESS_SIZE_BYTES; ++i)
         {
            if (this._AddressBytes[i] != other._AddressBytes[i])
               return false;
         }
         return true;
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
      /// Get or set byte[4]
      /// </summary>
      public byte Byte4
      {
         get
         {
            return this._AddressBytes[4];
         }
         set
         {
            this._AddressBytes[4] = value;
         }
      }

      /// <summary>
      /// Get or set byte[5]
      /// </summary>
      public byte Byte5
      {
         get
         {
            return this._AddressBytes[5];
         }
         set
         {
            this._AddressBytes[5] = value;
         }
      }

      /// <summary>
      /// Access to internal byte[] array
      /// </summary>
      public byte[] AddressBytes
      {
         get
         {
            // Returns the live array, not a copy, so writing through it changes this address.
            return this._AddressBytes;
         }
      }

      /// <summary>
      /// Get formatted Text string
      /// </summary>
      public string Text
      {
         get
         {
            return this.ToString();
         }
      }

      /// <summary>
      /// Text equivalent of this instance
      /// </summary>
      /// <returns>Text string</returns>
      public override string ToString()
      {
         // Lower-case two-digit hex joined by colons, e.g. "00:1a:2b:3c:4d:5e", which FromString
         // accepts back.
         return string.Join(":", this._AddressBytes.Select(x => Convert.ToInt32(x).ToString("x2")).ToArray());
      }

      /// <summary>
      /// Create mac address from text
      /// </summary>
      /// <param name="macAddressText">string representation of mac address</param>
      /// <returns>MACAddress instance</returns>
      public static MACAddress FromString(string macAddressText)
      {
         MACAddress macAddress = new MACAddress();
         if (macAddressText == null)
            return null;

         // Requires exactly 17 characters: six hex pairs with a colon at offsets 2, 5, 8, 11 and
         // 14. Any other separator, such as '-', returns null.
         if (macAddressText.Length != 17) // xx:xx:xx:xx:xx:xx
            return null;

         if (macAddressText[2] != ':' || macAddressText[5] != ':' || macAddressText[8] != ':' || macAddressText[11] != ':' || macAddressText[14] != ':')
            return null;

         // Bad hex digits end in null rather than an exception, so callers must check the result
         // for null.
         try
         {
            // Hex digits are case-insensitive, so "00:1A:2B:3C:4D:5E" parses and formats back as
            // "00:1a:2b:3c:4d:5e".
            macAddress.Byte0 = Convert.ToByte(macAddressText.Substring(0, 2), 16);
            macAddress.Byte1 = Convert.ToByte(macAddressText.Substring(3, 2), 16);
            macAddress.Byte2 = Convert.ToByte(macAddressText.Substring(6, 2), 16);
            macAddress.Byte3 = Convert.ToByte(macAddressText.Substring(9, 2), 16);
            macAddress.Byte4 = Convert.ToByte(macAddressText.Substring(12, 2), 16);
            macAddress.Byte5 = Convert.ToByte(macAddressText.Substring(15, 2), 16);
         }
         catch (ArgumentException)
         {
            return null;
         }
         catch (FormatException)
         {
            return null;
         }

         return macAddress;
      }

      // Overloading equality operators...

      public static bool operator == (MACAddress a, MACAddress b)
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

      /// <summary>
      /// Negates ==, which compares all six bytes and treats two nulls as equal.
      /// </summary>
      public static bool operator != (MACAddress a, MACAddress b)
      {
         return !(a==b);
      }
   }
}
