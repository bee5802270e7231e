/*
 * Holds one fixed 112-byte flash block and converts it to and from its fields: a 4-byte CRC, three
 * 32-byte password hash slots and two trailing UInt32 values. Setting BinaryImage checks the
 * length and parses the CRC and the slots. Reading BinaryImage writes the slots back, recomputes
 * the CRC over bytes 4 onward and stamps it into the first four bytes, so the stored CRC matches
 * the bytes just written. The buffer, its size and the three slots are shared state that
 * ParseBuffer, WriteBuffer, MakeDefaultFlexBlock1Buffer and the CRC members all read or replace.
 * Static helpers hash passwords and test a slot against the default hash, all zeros or a fixed
 * text pattern.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

using CALVAVO.Model;

namespace CALVAVO.Device
{
    public class FlexBlock1
    {
        // block 1 definition
        public FlexBlock1()
        {
        }

        /// <summary>
        /// Layout: the CRC (4 bytes) and three slots of 32 bytes fill offsets 0 to 99, two UInt32
        /// values sit at offsets 100 and 104, and 4 trailing bytes bring the block to 112.
        /// SetBlock1Buffer and the BinaryImage setter accept no other length.
        /// </summary>
        public static readonly UInt16 FLEX_BLOCK_1_SIZE = 112;
        /// <summary>
        /// Two pages of 64 bytes give 128 bytes, which holds the 112-byte block.
        /// </summary>
        public static readonly UInt16 FLEX_BLOCK_1_PAGE_SIZE = 64;
        public static readonly UInt16 FLEX_BLOCK_1_PAGE_CNT = 2;

        public static readonly UInt16 BlockID = 0x0001;
        public static readonly byte MAX_SUPPORT_CID = 1;

        public static readonly byte MAX_PASSWORD_LENGTH = 32;

        // CRC                user1 pw            user2 pw                user3 pw                reserved    tmoActivity   tmoStorageIma tmoEthSetDis

        public static byte[] _DefaultMD5PasswordHash = new byte[] { 0x38, 0x42, 0x46, 0x32, 0x41, 0x44, 0x35, 0x38, 0x36, 0x36, 0x35, 0x45, 0x45, 0x36, 0x31, 0x42, 0x34, 0x32, 0x46, 0x42, 0x36, 0x30, 0x43, 0x31, 0x30, 0x45, 0x39, 0x41, 0x30, 0x39, 0x32, 0x41 };

        /// <summary>
        /// A 32-byte digest, the same length as a password slot. MakeDefaultFlexBlock1Buffer writes
        /// it into user1, and a slot equal to it counts as the default password.
        /// </summary>
        public static byte[] _DefaultPasswordHash =     new byte[] { 0x9f, 0x38, 0x11, 0x9f, 0xfc, 0x19, 0xdc, 0xb8, 0xed, 0x4e, 0x13, 0x88, 0x36, 0x53, 0x8d, 0x5c, 0x0b, 0xf4, 0xc5, 0xbd, 0x78, 0xdd, 0xb0, 0x19, 0x6f, 0xcc, 0x54, 0x5e, 0x16, 0xa6, 0x7c, 0x36 };

        // different versions need update
        private UInt32 _CRC;//                          sizeof 4
        /// <summary>
        /// Holds the result of the last Validate call; nothing else sets it.
        /// </summary>
        private bool _valid;
        /// <summary>
        /// WriteBuffer pads or cuts each slot to 32 bytes before writing it. Until then a slot may
        /// hold any length, and after construction it is null.
        /// </summary>
        private byte[] _password1bytes; // user1 pw      sizeof 32
        private byte[] _password2bytes; // user2 pw      sizeof 32
        private byte[] _password3bytes; // user3 pw      sizeof 32

        // end of block 1 structure definition
        private byte[] _block1Buffer;
        /// <summary>
        /// Stays 0 until a buffer is attached or allocated; MakeDefaultFlexBlock1Buffer uses this
        /// to decide whether to allocate one.
        /// </summary>
        private UInt32 _block1Size;

        /// <summary>
        /// Written as four zero bytes at offset 100.
        /// </summary>
        private const UInt32 zero = 0x00000000;
        /// <summary>
        /// 30 * 60 * 1000 = 1,800,000, written at offset 104 by WriteBuffer and
        /// MakeDefaultFlexBlock1Buffer and never read back by ParseBuffer.
        /// </summary>
        private const UInt32 NWNoActivityTimer = 30 * 60 * 1000;

        public byte[] BinaryImage
        {
            get
            {

                // The order matters. The slots are written first with the old CRC, then the CRC is
                // computed from bytes 4 to 111 of that fresh content, and then only the first four
                // bytes are overwritten. Computing the CRC before WriteBuffer would cover stale
                // slot bytes. The returned array is the internal buffer itself.
                WriteBuffer();
                Update_CRC();
                WriteCrcOnly();
                return _block1Buffer;
            }
            set
            {
                // value.Length is read first, so a null value throws NullReferenceException. A
                // 112-byte array is kept by reference, so later getter calls write into the
                // caller's array.
                if (SetBlock1Buffer(value, (UInt32)value.Length))
                {
                    ParseBuffer();
                }
                else
                {
                    throw new Exception("Error: Invalid FlexBlock1 Length Detected.");
                }
            }
        }

        public UInt32 CRC
        {
            get { return _CRC; }
            set { _CRC = value; }
        }

        // Need to be updated when new Block 2 structure is defined.
        private byte _ControllerFlexDataCurrentCid;
        private byte _ControllerMaxSupportedCid;
        /// <summary>
        /// Cid and MaxCid are not part of the 112-byte layout; WriteBuffer and ParseBuffer never
        /// touch them.
        /// </summary>
        public byte Cid { get { return _ControllerFlexDataCurrentCid; } set { _ControllerFlexDataCurrentCid = value; } }

        public byte MaxCid { get { return _ControllerMaxSupportedCid; } set { _ControllerMaxSupportedCid = value; } }

        public byte[] BlockData
        {
            get { return _block1Buffer; }
        }

        // Try to Set FLEX Block with specified buffer and size
        public bool SetBlock1Buffer(byte[] buf, UInt32 size)
        {
            // Only an exact size of 112 is accepted. The size argument is taken as given and is
            // not compared with buf.Length.
            if (size == FLEX_BLOCK_1_SIZE)
            {
                _block1Buffer = buf;
                _block1Size = size;
                return true;
            }
            return false;
        }

        // Init Block 1 Buffer with 0
        public void InitBlock1Buffer()
        {
            // The fresh array is zero-filled, so the 4 trailing bytes that WriteBuffer never
            // writes stay zero.
            _block1Buffer = new byte[FLEX_BLOCK_1_SIZE];
            _block1Size = FLEX_BLOCK_1_SIZE;
        }

        // Check flex Block 1 Validation. 
        // Check wether the CRC is correctly calculated.
        public bool Validate()
        {
            _valid = false;
            // _CRC holds whatever ParseBuffer read or Update_CRC set. Calc_crc recomputes from the
            // buffer's current bytes 4 onward, so slot edits made since the last WriteBuffer do
            // not count.
            if (_CRC == Calc_crc)
            {
                _valid = true;
            }
            return _valid;
        }

        // User password
        public byte[] PswdBytesUser1
        {
            get { return _password1bytes; }
            set { _password1bytes = value; }
        }

        public byte[] PswdBytesUser2
        {
            get { return _password2bytes; }
            set { _password2bytes = value; }
        }

        public byte[] PswdBytesUser3
        {
            get { return _password3bytes; }
            set { _password3bytes = value; }
        }

        // Determines whether device has password setting or default.
        public static bool HasPassword(byte[] pswdBytes)
        {
            // The default hash is checked first so that it reads as no password even though its
            // bytes are non-zero. Otherwise any non-zero byte means a password is set, and an
            // all-zero or empty array means none is.
            if (HasDefaultHashPassword(pswdBytes))
            {
                return false;
            }

            foreach (var b in pswdBytes)
            {
                if (b != 0)
                {
                    return true;
                }

            }
            return false;
        }

        // 1901 password is deprecated and has to be updated in next release.
        public static bool HasDefaultTextPassword(byte[] pswdBytes)
        {
            // Matches when the first four bytes equal the fixed sequence and byte 4 and every byte
            // after it are zero. An array shorter than the index being read throws
            // IndexOutOfRangeException.
            if (pswdBytes[0] == 0x31)
                if (pswdBytes[1] == 0x39)
                    if (pswdBytes[2] == 0x30)
                        if (pswdBytes[3] == 0x31)
                            if (pswdBytes[4] == 0x00)
                                if (pswdBytes.Skip(4).Any(x => x != 0))
                                    return false;
                                 else
                                    return true;
            return false;
        }

        // Determine whether tne device has a default or settings factory password.
        public bool IsNetworkPasswordSettingsSecured()
        {
            // These two methods are exact opposites, both decided only by whether user1 equals the
            // default hash; user2 and user3 are not examined.
            if (!HasDefaultHashPassword(_password1bytes))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // Determine whether the device has default or settings hashed factory password.
        public bool IsNetworkPasswordSettingsDefault()
        {
            if (HasDefaultHashPassword(_password1bytes))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // determine whether password user1 represents the device default hashed password
        public static bool HasDefaultHashPassword(byte[] pswdBytes)
        {
            // SequenceEqual requires equal length as well as equal bytes, so a slot shorter than
            // 32 bytes never matches.
            if (_DefaultPasswordHash.SequenceEqual(pswdBytes))
            {
                return true;
            }
            return false;
        }


        // determine whether user2 and user 3 empyty.
        // device not initialized as whole with the first time flash erase all.
        // Nothing is programmed should contain all 0s for user2 and user3
        public static bool HasDefaultHashUser2And3Password(byte[] pswdBytes)
        {
            // Returns true for an all-zero slot and also for an empty array.
            foreach (var b in pswdBytes)
            {
                if (b != 0)
                {
                    return false;
                }

            }
            return true;
        }

        public void ParseBuffer()
        {
            // BinaryReader reads in little-endian order. The CRC comes from bytes 0 to 3, and
            // user1, user2 and user3 come from offsets 4, 36 and 68. Bytes 100 to 111 are not
            // parsed.
            var ms = new MemoryStream(_block1Buffer, 0, (int)_block1Size);
            var reader = new BinaryReader(ms);

            _CRC = reader.ReadUInt32();
            _password1bytes = reader.ReadBytes(MAX_PASSWORD_LENGTH);        // user1
            _password2bytes = reader.ReadBytes(MAX_PASSWORD_LENGTH);        // user2
            _password3bytes = reader.ReadBytes(MAX_PASSWORD_LENGTH);        // user3
        }

        public void WriteBuffer()
        {
            // Writes into the existing buffer in place, so a buffer must be attached or allocated
            // first. The stream cannot grow past _block1Size bytes.
            var ms = new MemoryStream(_block1Buffer, 0, (int)_block1Size);
            var writer = new BinaryWriter(ms);
            // check password now
            _password1bytes = AddPaddingForPasswordByte(_password1bytes);
            _password2bytes = AddPaddingForPasswordByte(_password2bytes);
            _password3bytes = AddPaddingForPasswordByte(_password3bytes);

            // This writes the current _CRC, which may not match the new content. The BinaryImage
            // getter overwrites it after recomputing.
            writer.Write(_CRC);
            writer.Write(_password1bytes);
            writer.Write(_password2bytes);
            writer.Write(_password3bytes);

            writer.Write(zero);
            writer.Write(NWNoActivityTimer);
        }

        private byte[] AddPaddingForPasswordByte(byte[] passwordbytes)
        {
            // Example: a 40-byte input keeps its first 32 bytes, a 20-byte input gets 12 zero
            // bytes appended, and a 32-byte input is returned as the same array.
            if (passwordbytes.Length > MAX_PASSWORD_LENGTH)
            {
                byte[] newpasswordbytes = new byte[MAX_PASSWORD_LENGTH];
                Array.Copy(passwordbytes, 0, newpasswordbytes, 0, MAX_PASSWORD_LENGTH);

                return newpasswordbytes;
            }
            else if (passwordbytes.Length < MAX_PASSWORD_LENGTH)
            {
                byte[] newpasswordbytes = Enumerable.Repeat((byte)0x00, MAX_PASSWORD_LENGTH).ToArray();
                Array.Copy(passwordbytes, 0, newpasswordbytes, 0, (int)passwordbytes.Length);

                return newpasswordbytes;
            }
            else
            {
                return passwordbytes;
            }
        }

        public void MakeDefaultFlexBlock1Buffer()
        {
            // _block1Size is 0 only when no buffer has been set. An already attached buffer,
            // possibly the caller's own array, is overwritten in place.
            if (_block1Size == 0)
            {
                InitBlock1Buffer();
            }

            var ms = new MemoryStream(_block1Buffer, 0, (int)_block1Size);
            var writer = new BinaryWriter(ms);

            byte[] emptyPasswordByte = Enumerable.Repeat((byte)0x00, MAX_PASSWORD_LENGTH).ToArray();

            // user1 gets the default digest, and user2 and user3 get all zeros. This is the state
            // that HasDefaultHashPassword and HasDefaultHashUser2And3Password test for.
            _password1bytes = AddPaddingForPasswordByte(_DefaultPasswordHash);
            _password2bytes = AddPaddingForPasswordByte(emptyPasswordByte);
            _password3bytes = AddPaddingForPasswordByte(emptyPasswordByte);

            // _CRC is written as it stands, before it is recomputed at the end.
            writer.Write(_CRC);
            writer.Write(_password1bytes);
            writer.Write(_password2bytes);
            writer.Write(_password3bytes);

            writer.Write(zero);
            writer.Write(NWNoActivityTimer);
            // Trailing zeros
            int trailingZeros = (FLEX_BLOCK_1_SIZE - 4 - MAX_PASSWORD_LENGTH * 3 - 8);
            byte[] trailingEmptyPasswordByte = Enumerable.Repeat((byte)0x00, trailingZeros).ToArray();
            writer.Write(trailingEmptyPasswordByte);

            // The new value is kept only in CRC. The buffer's first four bytes keep the value
            // written above until WriteCrcOnly or the BinaryImage getter runs.
            CRC = Calc_crc;
        }

        public byte[] Get_DataBlockForCRC()
        {
            // The CRC excludes its own 4 bytes, so a 112-byte block yields 108 bytes, offsets 4 to
            // 111. The clamp keeps the array length from going negative.
            int size = (int)_block1Size - 4;
            if (size < 0)
            {
                size = 0;
            }
            byte[] CrCArray = new byte[size];
            Array.Copy(_block1Buffer, 4, CrCArray, 0, size);
            return CrCArray;
        }

        public UInt32 Calc_crc
        {
            get
            {
                var crcData = Get_DataBlockForCRC();
                // CrcOp.Whole_crc turns these 108 bytes into the 32-bit value that Validate
                // compares and Update_CRC stores.
                return CrcOp.Whole_crc(crcData);
            }
        }

        public void Update_CRC()
        {
            _CRC = Calc_crc;
        }

        public void WriteCrcOnly()
        {
            // Overwrites only bytes 0 to 3 with _CRC in little-endian order and leaves the rest of
            // the buffer unchanged.
            var ms = new MemoryStream(this._block1Buffer, 0, (int)_block1Size);
            var writer = new BinaryWriter(ms);

            writer.Write(_CRC);
        }

        // Calculates the SHA256 hash
        public static byte[] CalculateHashHex(string input)
        {
            // Returns the raw 32-byte SHA-256 digest, the form stored in the password slots and
            // compared by CheckDuplicatePassword.
            return CalculateSHA256HashHex(input);
        }

        public static byte[] CalculateMd5HashHex(string input)
        {
            // The result is the 16-byte MD5 digest written as 32 upper-case hex characters in
            // ASCII, one byte per character, so it also spans 32 bytes.
            var hashHexArray = new byte[32];
            using (MD5 md5Hash = MD5.Create())
            {
                string hashConstant = "<hash-salt>";

                // Convert the input string to a byte array and compute the hash with the MD5 constant.
                byte[] data = md5Hash.ComputeHash(Encoding.ASCII.GetBytes(hashConstant + input));

                // Create a new Stringbuilder to collect the bytes
                // and create a string.
                var sb = new StringBuilder();

                // Loop through each byte of the hashed data 
                // and format each one as a hexadecimal string.
                for (int i = 0; i < data.Length; i++)
                {
                    sb.Append(data[i].ToString("X2"));
                }

                // Return the hexadecimal string.
                var hashHexString = sb.ToString();
                hashHexArray = Encoding.ASCII.GetBytes(hashHexString);
            }

            return hashHexArray;
        }

        public static byte[] CalculateSHA256HashHex(string input)
        {
            var hashHexArray = new byte[32];
            using (SHA256 sha256Hash = SHA256.Create())
            {

                // Hash with SHA256 CS2
                string hashConstant = "<hash-salt>";
                // The constant is prepended to the input before hashing, so a stored slot matches
                // only a hash of the same constant-plus-input string. Encoding.ASCII turns any
                // non-ASCII character into '?'.
                byte[] data = sha256Hash.ComputeHash(Encoding.ASCII.GetBytes(hashConstant + input));
                // The digest replaces the placeholder array, so the result is always 32 bytes, the
                // exact slot length.
                hashHexArray = data; 
            }

            return hashHexArray;
        }

        // Used to check local password dynamically.
        // CS1 : user1 pwcannot have same pw on user2 and user3
        // CS2 : since all 3 different pw
        public bool CheckDuplicatePassword(string password, int userNum)
        {
            // Returns false when the hash of password equals one of the other two users' slots,
            // and true otherwise. A userNum other than 1, 2 or 3 skips every comparison and
            // returns true. Slots are compared as they are held in memory, so an unpadded slot
            // never counts as a duplicate.
            var hashHexArray = CalculateHashHex(password);
            if (hashHexArray.Length != FlexBlock1.MAX_PASSWORD_LENGTH)
            {
                throw new Exception("Error wrong size hash detected. Err Length = " + hashHexArray.Length);
            }
            if (userNum == 1)
            {
                if (hashHexArray.SequenceEqual(_password2bytes))
                {
                    return false;
                }
                else if (hashHexArray.SequenceEqual(_password3bytes))
                {
                    return false;
                }
            }
            else if (userNum == 2)
            {
                if (hashHexArray.SequenceEqual(_password1bytes))
                {
                    return false;
                }
                else if (hashHexArray.SequenceEqual(_password3bytes))
                {
                    return false;
                }
            }
            else if (userNum == 3)
            {
                if (hashHexArray.SequenceEqual(_password1bytes))
                {
                    return false;
                }
                else if (hashHexArray.SequenceEqual(_password2bytes))
                {
                    return false;
                }
            }

            return true;
        }

        public void SetBlockInfo(FlexBlockInfo fBlockInfo)
        {
            // Only the controller IDs are taken; the buffer and the slots are unchanged.
            Cid = fBlockInfo.Cid;
            MaxCid = fBlockInfo.MaxCid;
        }
    }
}
