/*
 * Gates a typed editing command on the root view model's EditingEnabled flag, then defers to the
 * base check. Construction requires a messenger and a root view model reachable through it. It
 * registers for editing-enabled messages so that each one triggers a fresh can-execute query.
 * Unlike the untyped command, it checks neither live mode nor the project type.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel.Command
{
    public class EditModeCommand<T> : StandardCommand<T>
    {
        protected readonly IMessenger _messenger;

        protected readonly RootVM _rootVM;

        public EditModeCommand(IMessenger messenger, Action<T> execute) : this(messenger, execute, null)
        {
            _rootVM = RootVM.Find(messenger);
        }

        /// <summary>
        /// Throws ArgumentNullException for a null messenger and a plain Exception when no root
        /// view model is found, so _rootVM is never null in CanExecute.
        /// </summary>
        public EditModeCommand(IMessenger messenger, Action<T> execute, Func<T, bool> canExecute) : base(execute, canExecute)
        {
            if (messenger == null)
                throw new ArgumentNullException("messenger");

            _messenger = messenger;
            _rootVM = RootVM.Find(messenger);

            if (_rootVM == null)
                throw new Exception("could not locate rootVM");

            messenger.Register<EditingEnabledChangedMessage>(this, m =>
            {
                this.RaiseCanExecuteChanged();
            });
        }

        public override bool CanExecute(object parameter)
        {
            if (!_rootVM.EditingEnabled)
            {
                return false;
            }

            return base.CanExecute(parameter);
        }

        /// <summary>
        /// As in the untyped command, change notifications come from
        /// CommandManager.RequerySuggested.
        /// </summary>
        public override event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
