/*
 * Event data carrying one element timer, exposed as a property whose setter is private, so it is
 * set only in the constructor.
 */
using System;
using CALVAVO.Model.Element;

namespace CALVAVO.Model.Services
{

    public class StateChangedTimerEventArgs : EventArgs
    {
        #region public methods

        public ElementTimer ElementTimer { get; private set; }

        public StateChangedTimerEventArgs(ElementTimer elementTimer)
        {
            ElementTimer = elementTimer;
        }        

        #endregion

    }

}
