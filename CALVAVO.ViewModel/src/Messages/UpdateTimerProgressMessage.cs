/*
 * Carries the ElementTimer whose progress should be refreshed; it is fixed at construction.
 */
using CALVAVO.Model;

namespace CALVAVO.ViewModel.Messages
{
    public class UpdateTimerProgressMessage
    {
        public UpdateTimerProgressMessage(ElementTimer elementTimer)
        {
            ElementTimer = elementTimer;
        }

        public ElementTimer ElementTimer { get; private set; }
    }
}
