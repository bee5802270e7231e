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

        /// <summary>
        /// The text as the controller stores it: accents are dropped from letters and any other
        /// character outside ASCII becomes '?'; e.g. "Tür 2" gives "Tur 2".
        /// </summary>
        public static string ConvertToASCII(this string text)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var c in text.Normalize(System.Text.NormalizationForm.FormD))
            {
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark)
                    sb.Append(c < 128 ? c : '?');
            }
            return sb.ToString();
        }
    }
}
