/*
 * Serial-port listener whose only behavior is handing its fixed controller device ID string to the
 * SerialPortListenerService base constructor.
 */
using CALVAVO.Networking;

namespace CALVAVO.Model.Services
{
    public class XS26ListenerService : SerialPortListenerService
    {
     #region private members

        static string XIO_CONTROLLER_DEVICE_ID = "CALVAVO-2 Expandable Safety Controller";

        #endregion

        #region public methods

        public XS26ListenerService() : base(XIO_CONTROLLER_DEVICE_ID) {}

        #endregion

    }

}
