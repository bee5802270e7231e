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
    }
}
