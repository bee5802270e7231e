/*
 * Obscures a string by XOR-ing each UTF-16 char with a fixed key char. Because XOR with the same
 * key undoes itself, Encrypt and Dencrypt run the same loop and invert each other.
 */
using System;
using DALRITRO.Common.SCHelper;

namespace DALRITRO.Common
{
    public class SimpleEncrypt
    {
        private const char XOR = 's';

        public static string Encrypt(string sourceString)
        {
            var charArray = sourceString.ToCharArray();
            var builder = new System.Text.StringBuilder();

            for (int i = 0; i < charArray.Length; i++)
            {
                // Example: 'a' (0x61) XOR 's' (0x73) gives 0x12, and 0x12 XOR 's' gives 0x61 back;
                // the output length always equals the input length.
                charArray[i] = (char)(charArray[i] ^ XOR);
                builder.Append(charArray[i]);

            }

            return builder.ToString();
        }

        public static string Dencrypt(string ciphertext)
        {
            var charArray = ciphertext.ToCharArray();
            var builder = new System.Text.StringBuilder();

            for (int i = 0; i < charArray.Length; i++)
            {
                charArray[i] = (char)(charArray[i] ^ XOR);
                builder.Append(charArray[i]);

            }

            return builder.ToString();
        }
    }

    public class DataIntegrityException : Exception
    {
        public DataIntegrityException(string message) : base(message)
        { }
    }
}
