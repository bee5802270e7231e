/*
 * Event data carrying a single control mode value, set once in the constructor and exposed as a
 * readonly field.
 */
using System;

namespace CALVAVO.Model.Services
{

    public class StateChangedControlModeEventArgs : EventArgs
    {
        #region public members

        public readonly CALVAVO.GaldeNo.ControlModeType ControlMode;

        #endregion


        #region public methods

        public StateChangedControlModeEventArgs(CALVAVO.GaldeNo.ControlModeType controlMode)
        {
            ControlMode = controlMode;
        }

        #endregion
    }
}
