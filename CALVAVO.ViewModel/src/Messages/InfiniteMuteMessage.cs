/*
 * Carries no data, so receivers react only to its type.
 */
namespace CALVAVO.ViewModel.Messages
{
    public class InfiniteMuteMessage
    {
        public InfiniteMuteMessage()
        {
        }
    }
}
