// Stand-in for the maker's lock-recovery key system and its internet time source, which can't
// be had. The time is this machine's clock. A seed is shown for the controller's serial number
// and date, but no key is ever accepted: every key is refused as invalid.
using System;
using System.Globalization;

namespace LockRecoveryTool
{
    public static class TimeRetrievalSystem
    {
        public static DateTime GetTimeFromInternet()
        {
            return DateTime.Now;
        }
    }

    public static class SecuritySeedKeySystem
    {
        /// <summary>
        /// The serial number and date the seed stands for, as hex digits.
        /// </summary>
        public static string GetSeed(uint serialNumber, ushort mm, ushort dd, ushort yy)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:X8}{1:X4}{2:X2}{3:X2}", serialNumber, yy, mm, dd);
        }

        /// <summary>
        /// Hex digits to bytes; null when the text is empty or not hex.
        /// </summary>
        public static byte[] AsciiHexStringToByteArray(string hex)
        {
            if (string.IsNullOrEmpty(hex) || hex.Length % 2 != 0)
                return null;
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                if (!byte.TryParse(hex.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bytes[i]))
                    return null;
            }
            return bytes;
        }

        /// <summary>
        /// No key can be decoded here: every key is refused.
        /// </summary>
        public static void GetDataFromEncryptedKey(ref uint serial, ref ushort mm, ref ushort dd, ref ushort yy, ref byte[] key)
        {
            throw new InvalidOperationException("key refused: the lock-recovery key system is not available");
        }

        /// <summary>
        /// Days left of a validity period that starts on the first date, counted from today.
        /// </summary>
        public static long GetNumDays(ushort mm, ushort dd, ushort yy, ushort todayMM, ushort todayDD, ushort todayYY, int validDays)
        {
            var start = new DateTime(yy, mm, dd);
            var today = new DateTime(todayYY, todayMM, todayDD);
            return (long)(start.AddDays(validDays) - today).TotalDays;
        }
    }
}
