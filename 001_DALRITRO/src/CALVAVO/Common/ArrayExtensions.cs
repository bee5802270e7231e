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
    }
}
