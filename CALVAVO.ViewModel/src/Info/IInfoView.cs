/*
 * Exposes a delete command that an info view can bind to.
 */
using System.Windows.Input;

namespace CALVAVO.ViewModel.Info
{
    public interface IInfoView
    {
        ICommand DeleteCommand { get; }
    }
}
