/*
 * Exposes one InputTracker's state and element to the view. It passes on the tracker's property
 * changes as an InputState change notice and offers a command that sends a selection message for
 * the tracked element.
 */
using System.ComponentModel;
using System.Windows.Input;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model.Element;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel
{
    public class OffCauseInputTrackerM : ViewModelBase
    {
        private readonly InputTracker _inputTracker;
        public OffCauseInputTrackerM(InputTracker inputTracker)
        {
            _inputTracker = inputTracker;
            // Weak subscription: the handler gets the wrapper as t instead of capturing this, so
            // the tracker's event does not hold this wrapper directly.
            _inputTracker.PropertyChangedWeakSubscribe(this, (t, s, e) => t.inputTracker_PropertyChanged(s, e));
        }

        private void inputTracker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Whatever property the tracker reports, only InputState is announced again; Element
            // bindings are not refreshed here.
            RaisePropertyChanged(() => this.InputState);
        }

        public TrackerStateType InputState => _inputTracker.InputState;

        public Base Element => _inputTracker.Element;

        private ICommand _selectElementCommand;
        /// <summary>
        /// Command to select the tracked input's element in the model.
        /// </summary>
        public ICommand SelectElementCommand
        {
            get
            {
                // Created on first read and reused after that.
                if (_selectElementCommand == null)
                {
                    _selectElementCommand = new StandardCommand(
                        () =>
                        {
                            // Element is read when the command runs, not when the command is
                            // created.
                            MessengerInstance.Send<SelectItemMessage>(new SelectItemMessage(this.Element));
                        });
                }
                return _selectElementCommand;
            }
        }
    }
}
