/*
 * Three states of a discovered connection: available, connected or unavailable.
 */
namespace CALVAVO.ViewModel.Discovery
{
    public enum ConnectionStatus
    {
        Available,
        Connected,
        Unavailable
    }
}
