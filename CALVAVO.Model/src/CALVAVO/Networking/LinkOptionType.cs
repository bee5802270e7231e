/*
 * Ethernet link settings: zero selects auto-negotiation, which is also the default.
 */
namespace CALVAVO.Networking
{
    public enum LinkOptionType
    {
        AUTO_NEGOTIATE = 0,
        FULL_DUPLEX_10_MBPS = 1,
        FULL_DUPLEX_100_MBPS = 2,
        HALF_DUPLEX_10_MBPS = 3,
        HALF_DUPLEX_100_MBPS = 4
    }
}
