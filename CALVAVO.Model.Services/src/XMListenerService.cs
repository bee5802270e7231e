/*
 * Serial port listener that keeps ports whose name contains the XM programmer text, or whose PnP
 * id holds the base class's fixed id.
 */
namespace CALVAVO.Model.Services
{
    public class XMListenerService : SerialPortListenerService
    {
        #region Public Constructors
        private static string XM_PROGRAMMER_DEVICE_ID = "Expandable Safety Controller XM Programmer";

        public XMListenerService() : base(XM_PROGRAMMER_DEVICE_ID)
        {
        }

        #endregion Public Constructors
    }
}
