namespace CALVAVO.ViewModel
{
    /// <summary>
    /// Helpers shared by the ISD pages.
    /// </summary>
    public static class IsdPageVM
    {
        /// <summary>
        /// True when bit index (0 = least significant) of value is set.
        /// </summary>
        public static bool IsBitSet(uint value, int index)
        {
            return (value & (1u << index)) != 0;
        }

        /// <summary>
        /// The distance byte of a door switch in millimetres; the device reports it in whole
        /// millimetres (guess from the " mm" the caller appends).
        /// </summary>
        public static string ConvertDistance(uint raw)
        {
            return raw.ToString();
        }

        /// <summary>
        /// A 10-bit temperature reading in degrees Celsius, for a sensor giving 10 mV per degree
        /// with 500 mV at 0 degrees on a 3.3 V reference (guess); e.g. 233 gives "25".
        /// </summary>
        public static string ConvertTemp(uint adc)
        {
            return string.Format("{0:0}", (adc * 3300.0 / 1023 - 500) / 10);
        }
    }
}
