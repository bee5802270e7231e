using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Command
{
    /// <summary>
    /// StandardCommand whose action takes the command parameter as T.
    /// </summary>
    public class StandardCommand<T> : ObservableObject, ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;
        private EventHandler _canExecuteChanged;
        private ITextVM _label;

        public StandardCommand(Action<T> execute) : this(execute, null)
        {
        }

        public StandardCommand(Action<T> execute, Func<T, bool> canExecute)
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

        /// <summary>
        /// A null parameter becomes default(T); a parameter of another type can't run the command.
        /// </summary>
        private static bool TryGetParameter(object parameter, out T value)
        {
            // For a value type T, null becomes the default value (0 or false), and the command can
            // still run.
            if (parameter == null)
            {
                value = default(T);
                return true;
            }
            // An exact type test with no conversion: a boxed int is refused when T is long.
            if (parameter is T)
            {
                value = (T)parameter;
                return true;
            }
            value = default(T);
            return false;
        }

        public virtual bool CanExecute(object parameter)
        {
            T value;
            if (!TryGetParameter(parameter, out value))
                return false;
            return _canExecute == null || _canExecute(value);
        }

        public virtual void Execute(object parameter)
        {
            T value;
            // The parameter is read again to get the value. CanExecute has already refused
            // parameters of the wrong type.
            if (CanExecute(parameter) && TryGetParameter(parameter, out value))
            {
                _execute(value);
            }
        }

        public virtual event EventHandler CanExecuteChanged
        {
            // The handlers are kept in this instance, so only RaiseCanExecuteChanged raises them.
            add { _canExecuteChanged += value; }
            remove { _canExecuteChanged -= value; }
        }

        public void RaiseCanExecuteChanged()
        {
            var handler = _canExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            // This also asks WPF to requery every command, not just this one.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
