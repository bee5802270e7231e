using System;

namespace CALVAVO.Common
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// A new array holding count bytes from start, in reverse order; e.g. {1,2,3,4,5} from 1
        /// for 3 gives {4,3,2}.
        /// </summary>
        public static byte[] CopyToWithReversed(this byte[] source, int start, int count)
        {
            var result = new byte[count];
            Array.Copy(source, start, result, 0, count);
            Array.Reverse(result);
            return result;
        }

        /// <summary>
        /// The first length bytes as hex pairs separated by spaces; positions past the end of the
        /// buffer show "--". E.g. {0x0A, 0xFF} with length 3 gives "0A FF --".
        /// </summary>
        public static string ToDisplayString(this byte[] buffer, int length)
        {
            var parts = new string[Math.Max(0, length)];
            for (int i = 0; i < parts.Length; i++)
                parts[i] = buffer != null && i < buffer.Length ? buffer[i].ToString("X2") : "--";
            return string.Join(" ", parts);
        }
    }
}
