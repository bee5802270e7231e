/*
 * Lists the two signal conventions; VDC_0 is zero, so it is the default.
 */
namespace CALVAVO.Model
{
    public enum SignalConventionType : int
    {
        VDC_0  = 0,
        VDC_24 = 1,
    }
}
