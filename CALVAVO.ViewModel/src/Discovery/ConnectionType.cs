/*
 * Distinguishes the two kinds of connection: USB or network.
 */
namespace CALVAVO.ViewModel.Discovery
{
    public enum ConnectionType
    {
        USB,
        Network
    }
}
