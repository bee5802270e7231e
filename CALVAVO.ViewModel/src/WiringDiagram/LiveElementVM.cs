using CALVAVO.Model.Element;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel.WiringDiagram
{
    /// <summary>
    /// Base of the wiring bindings of one element: while a monitor runs, DeviceState is the
    /// element's state ("ON", "OFF", "FAULT"…); it is empty when monitoring is off.
    /// </summary>
    public abstract class LiveElementVM : ViewModelBase
    {
        protected readonly Base _element;
        private string _deviceState = string.Empty;

        protected LiveElementVM(object element)
        {
            // Throws InvalidCastException if element is not a Base.
            _element = (Base)element;
            // Messages for every element arrive here. The handler keeps only those for this
            // element, matched by reference.
            MessengerInstance.Register<DeviceStateChangedMessage>(this, DeviceStateChanged);
        }

        public Base Element
        {
            get { return _element; }
        }

        public string DeviceState
        {
            get { return _deviceState; }
            protected set { Set(() => DeviceState, ref _deviceState, value); }
        }

        private void DeviceStateChanged(DeviceStateChangedMessage message)
        {
            // Monitoring off clears the state of every element, whatever element the message
            // names.
            if (!message.MonitoringOn)
            {
                DeviceState = string.Empty;
            }
            else if (ReferenceEquals(message.Element, _element))
            {
                switch (message.State)
                {
                    case OperatingStateType.ON:
                        DeviceState = "ON";
                        break;
                    case OperatingStateType.OFF:
                        DeviceState = "OFF";
                        break;
                    case OperatingStateType.FAULT:
                        DeviceState = "FAULT";
                        break;
                    default:
                        // Other states show their enum name in upper case.
                        DeviceState = message.State.ToString().ToUpperInvariant();
                        break;
                }
            }
        }
    }
}
