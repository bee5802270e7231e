
namespace CALVAVO.Model
{
    /// <summary>
    /// Output control type enumerator
    /// </summary>
    public enum OutputControlType
    {
        /// <summary>
        /// PRIMARY is 0 and the default.
        /// </summary>
        PRIMARY,
        SECONDARY
    }
}
