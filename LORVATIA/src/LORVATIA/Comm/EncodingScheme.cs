using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace LORVATIA.Comm
{
    /// <summary>
    /// Encoding scheme is used to format requests and parse responses.
    /// </summary>
    public static class EncodingScheme
    {
        /// <summary>
        /// Escaping rules: the escape character doubles itself, and it goes in front of each record
        /// or data separator inside text, so that a ':' or ',' in a value is never read as a
        /// boundary.
        /// </summary>
        private const char ESCAPE = '\\';
        private const char RECORD_SEPARATOR = ':';
        private const char DATA_SEPARATOR = ',';

        /// <summary>
        /// Encode the passed value as a string.
        /// </summary>
        /// <param name="text">String to be encoded.</param>
        /// <returns>Encoded string value.</returns>
        public static string GetString(String text)
        {
            // Escape any special characters.
            return text.Replace(ESCAPE.ToString(), ESCAPE.ToString() + ESCAPE.ToString())
                .Replace(RECORD_SEPARATOR.ToString(), ESCAPE.ToString() + RECORD_SEPARATOR.ToString())
                .Replace(DATA_SEPARATOR.ToString(), ESCAPE.ToString() + DATA_SEPARATOR.ToString());
        }

        /// <summary>
        /// Encode the passed value as a string.
        /// </summary>
        /// <param name="number">Data to be encoded.</param>
        /// <returns>Encoded string value.</returns>
        public static string GetString(uint number)
        {
            // Numbers contain no separator or escape characters, so they are written without
            // escaping.
            return number.ToString();
        }

        /// <summary>
        /// Encode bytes as a string.
        /// </summary>
        /// <param name="bytes">Bytes to be encoded.</param>
        /// <returns>Encoded string value.</returns>
        public static string GetString(byte[] bytes)
        {
            // Example: { 0x0A, 0xFF } encodes as "0a ff", which is two lowercase hex digits per
            // byte separated by single spaces; an empty array gives an empty string.
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                if (i > 0)
                {
                    // Put a separator between bytes;
                    result.Append(" ");
                }

                // The "x2" format pads to two digits, so a byte below 0x10 still takes two
                // characters, for example 0x05 becomes "05".
                result.Append(bytes[i].ToString("x2"));
            }

            return result.ToString();
        }

        /// <summary>
        /// Get the packed string value for the bytes passed.
        /// </summary>
        /// <param name="bytes">bytes/chars to get the packed string for.</param>
        /// <returns>Packed string.</returns>
        public static string GetPackedString(byte[] bytes)
        {
            // Same hex form as GetString(byte[]) but without spaces, for example { 0x0A, 0xFF }
            // becomes "0aff", so each byte always takes exactly two characters.
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                result.Append(bytes[i].ToString("x2"));
            }

            return result.ToString();
        }

        /// <summary>
        /// Convert a capture sequence of string values to a a byte array.
        /// </summary>
        /// <param name="data">data to be converted.</param>
        /// <returns>byte array.</returns>
        public static byte[] GetBytes(CaptureCollection data)
        {
            // The array holds one byte for each capture, in capture order; an empty collection
            // gives an empty array.
            byte[] result = new byte[data.Count];
            int i = 0;
            foreach (Capture character in data)
            {
                // Each capture must be a hex value that fits in a byte, or byte.Parse throws
                // FormatException or OverflowException.
                result[i++] = byte.Parse(character.ToString(), NumberStyles.HexNumber);
            }

            return result;
        }

        /// <summary>
        /// Convert to a text from capture.
        /// </summary>
        /// <param name="data">data to be converted.</param>
        /// <returns>Converted text.</returns>
        public static string GetText(Capture data)
        {
            // Reverses GetString(string): the escaped separators are restored first and the
            // doubled escape is collapsed last.
            return data.ToString()
                .Replace((ESCAPE.ToString() + RECORD_SEPARATOR.ToString()), RECORD_SEPARATOR.ToString())
                .Replace((ESCAPE.ToString() + DATA_SEPARATOR.ToString()), DATA_SEPARATOR.ToString())
                .Replace((ESCAPE.ToString() + ESCAPE.ToString()), ESCAPE.ToString());
        }
    }
}
