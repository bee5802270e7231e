
namespace CALVAVO.Model
{
    /// <summary>
    /// Manual reset type enumerator
    /// </summary>
    public enum ManualResetType
    {
        /// <summary>
        /// MANUAL is 0 and the default.
        /// </summary>
        MANUAL,
        AUTOMATIC
    }
}
