using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Command
{
    /// <summary>
    /// ICommand over an action and an optional CanExecute test, with a label for the view.
    /// CanExecute and CanExecuteChanged are virtual so EditModeCommand can add its own gates.
    /// </summary>
    public class StandardCommand : ObservableObject, ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;
        private EventHandler _canExecuteChanged;
        private ITextVM _label;

        public StandardCommand(Action execute) : this(execute, null)
        {
        }

        public StandardCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        public ITextVM Label
        {
            get { return _label; }
            set { Set(() => Label, ref _label, value); }
        }

        public virtual bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public virtual void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _execute();
            }
        }

        public virtual event EventHandler CanExecuteChanged
        {
            add { _canExecuteChanged += value; }
            remove { _canExecuteChanged -= value; }
        }

        /// <summary>
        /// Tells the own subscribers, and asks WPF to requery the commands whose CanExecuteChanged
        /// is routed to CommandManager (EditModeCommand).
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            var handler = _canExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
