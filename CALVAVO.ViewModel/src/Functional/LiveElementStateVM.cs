/*
 * Mirrors one model element's live device status for the view. It does this only when live-mode
 * extras are enabled at construction: the instance then subscribes to DeviceStateChangedMessage
 * broadcasts through the MvvmLight messenger. It copies the six bit flags only from messages
 * naming its own element, but every message updates whether monitoring is on. Each setter goes
 * through Set, so bindings are notified only when a value actually changes.
 */
using GalaSoft.MvvmLight;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel.Functional
{
    public class LiveElementStateVM : ViewModelBase
    {
        /// <summary>
        /// Compared by reference against each message's element; messages about other elements
        /// leave the bit flags untouched.
        /// </summary>
        private readonly Base _element;
        private bool _isLiveMode;

        private bool _bitStateControl;
        private bool _bitStateLive;
        private bool _bitStateFault;
        private bool _bitStateAlternate1;
        private bool _bitStateAlternate2;
        private bool _bitStateAlternate3;

        public LiveElementStateVM(Base element)
        {
            _element = element;

            // The flag is read once here; if it is off, no handler is registered and every
            // property stays false for the life of this instance.
            if (RootVM.LiveModeExtrasEnabled)
            {
                MessengerInstance.Register<DeviceStateChangedMessage>(this, DeviceStateChanged);
            }
        }

        private void DeviceStateChanged(DeviceStateChangedMessage message)
        {
            if (message.MonitoringOn)
            {
                // Casting both sides to object forces a reference comparison, bypassing any ==
                // overload on the element type. The null check stops element-less messages from
                // matching when _element is also null.
                if ((object)message.Element != null && (object)message.Element == _element)
                {
                    BitStateControl = message.BitStateControl;
                    BitStateLive = message.BitStateLive;
                    BitStateFault = message.BitStateFault;
                    BitStateAlternate1 = message.BitStateAlternate1;
                    BitStateAlternate2 = message.BitStateAlternate2;
                    BitStateAlternate3 = message.BitStateAlternate3;
                }
                // Set for any monitoring message, even one about another element, so all instances
                // enter live mode together.
                IsLiveMode = true;
            }
            else
            {
                // Turning monitoring off clears only IsLiveMode; the bit flags keep their last
                // received values.
                IsLiveMode = false;
            }
        }

        public bool IsLiveMode
        {
            get { return _isLiveMode; }

            set { Set(() => IsLiveMode, ref _isLiveMode, value); }
        }

        public bool BitStateControl
        {
            get { return _bitStateControl; }
            set { Set(() => BitStateControl, ref _bitStateControl, value); }
        }

        public bool BitStateLive
        {
            get { return _bitStateLive; }
            set { Set(() => BitStateLive, ref _bitStateLive, value); }
        }

        public bool BitStateFault
        {
            get { return _bitStateFault; }
            set { Set(() => BitStateFault, ref _bitStateFault, value); }
        }

        public bool BitStateAlternate1
        {
            get { return _bitStateAlternate1; }
            set { Set(() => BitStateAlternate1, ref _bitStateAlternate1, value); }
        }

        public bool BitStateAlternate2
        {
            get { return _bitStateAlternate2; }
            set { Set(() => BitStateAlternate2, ref _bitStateAlternate2, value); }
        }

        public bool BitStateAlternate3
        {
            get { return _bitStateAlternate3; }
            set { Set(() => BitStateAlternate3, ref _bitStateAlternate3, value); }
        }
    }
}
