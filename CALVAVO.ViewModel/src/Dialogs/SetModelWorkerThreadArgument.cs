/*
 * Bundles a binary project with a flag for whether its password must be set.
 */
using System.Dynamic;
using CALVAVO.Model.Services;

namespace CALVAVO.ViewModel.Dialogs
{
    public class SetModelWorkerThreadArgument
    {
        public BinaryProject Project { get; set; }
        public bool NeedSetPassword { get; set; }
    }
}
