namespace CALVAVO.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// Appends postfix, first shortening text so the result is at most maxLength characters;
        /// e.g. "OUTPUT" + "_2" within 7 gives "OUTPU_2".
        /// </summary>
        public static string PostfixWithinBounds(this string text, string postfix, int maxLength)
        {
            var room = System.Math.Max(0, maxLength - postfix.Length);
            return (text.Length > room ? text.Substring(0, room) : text) + postfix;
        }
    }
}
