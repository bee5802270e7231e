/*
 * Gates an editing command on application state. It is disabled while editing is turned off on the
 * root view model, while the root model is a wiring diagram project, and while the device manager
 * is missing or in live mode. Otherwise it defers to the base execute check. The constructor finds
 * the root view model through the messenger and subscribes weakly to the device manager's property
 * changes, so a change of IsLiveMode triggers a fresh can-execute query.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.Common.WeakEvents;

namespace CALVAVO.ViewModel.Command
{
    public class EditModeCommand : StandardCommand
    {
        protected readonly IMessenger _messenger;

        protected readonly ViewModel.Communication.DeviceManagerVM _deviceManager;
        private readonly ViewModel.RootVM _rootVM;

        public EditModeCommand(IMessenger messenger, Action execute) : this(messenger, execute, null)
        {

        }

        public EditModeCommand(IMessenger messenger, Action execute, Func<bool> canExecute) : base(execute, canExecute)
        {
            _rootVM = ViewModel.RootVM.Find(messenger);
            // When no root view model is found, no device manager is stored or watched, so
            // CanExecute below always returns false.
            if (_rootVM != null)
            {
                _deviceManager = ViewModel.RootVM.Find(messenger).DeviceVM;
                // The weak subscription keeps the device manager from holding this command alive.
                _deviceManager.PropertyChangedWeakSubscribe(
                    this, (t, s, e) => t.ServiceManager_PropertyChanged(s, e));
            }
        }

        private void ServiceManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsLiveMode affects CanExecute here, so other property changes are ignored.
            if (e.PropertyName == "IsLiveMode")
            {
                RaiseCanExecuteChanged();
            }
        }

        public override bool CanExecute(object parameter)
        {
            if (_rootVM != null && !_rootVM.EditingEnabled)
            {
                return false;
            }

            if (_rootVM != null && _rootVM.Model is WiringDiagram.WiringDiagramProject)
            {
                return false;
            }

            if (_deviceManager == null || _deviceManager.IsLiveMode)
            {
                return false;
            }

            return base.CanExecute(parameter);
        }

        /// <summary>
        /// Handlers are attached to CommandManager.RequerySuggested, so WPF re-queries this command
        /// whenever it suggests a requery, not only when this class raises a change.
        /// </summary>
        public override event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
