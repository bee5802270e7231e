/*
 * Event data carrying the controller up time in milliseconds.
 */
using System;

namespace CALVAVO.Model.Services
{
    public class StateChangedUpTimeEventArgs : EventArgs
    {
        #region private members

        private readonly ulong _ControllerUpTimeMsec;

        #endregion


        #region public methods

        public StateChangedUpTimeEventArgs(ulong controllerUpTimeMsec)
        {
            _ControllerUpTimeMsec = controllerUpTimeMsec;
        }

        public TimeSpan UpTime {
            // A TimeSpan tick is 100 ns, so 1 ms is 10,000 ticks; 1500 ms gives 15,000,000 ticks,
            // which is 1.5 seconds.
            get { return new TimeSpan((long)_ControllerUpTimeMsec * 10000L); }
        }

        #endregion
    }
}
