using System;
using System.Globalization;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// Time spans as they stand in the XML configuration: whole milliseconds as text.
    /// </summary>
    public static class TimeSpanTextExtensions
    {
        public static string TimeToTextMsec(this TimeSpan value)
        {
            return Math.Round(value.TotalMilliseconds).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Text that is no number throws FormatException.
        /// </summary>
        public static TimeSpan TextMsecToTime(this TimeSpan value, string text)
        {
            return TimeSpan.FromMilliseconds(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
        }
    }
}
