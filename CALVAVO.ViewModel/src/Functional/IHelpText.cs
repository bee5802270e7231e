/*
 * Internal contract for objects that expose a help text as a TextVM.
 */
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Functional
{
    interface IHelpText
    {
        TextVM HelpText { get; }
    }
}
