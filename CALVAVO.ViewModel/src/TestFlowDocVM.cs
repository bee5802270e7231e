/*
 * View model with no state or behaviour beyond what its base class provides.
 */
using GalaSoft.MvvmLight;

namespace CALVAVO.ViewModel
{
    public class TestFlowDocVM : ViewModelBase
    {
        public TestFlowDocVM()
        {
        }
    }
}
