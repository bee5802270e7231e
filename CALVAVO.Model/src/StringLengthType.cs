/*
 * Two string length choices; LENGTH_16_BIT is zero, so it is the default.
 */
namespace CALVAVO.Model
{
    public enum StringLengthType : int
    {
        LENGTH_16_BIT = 0,
        LENGTH_32_BIT = 1
    }
}
