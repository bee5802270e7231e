/*
 * Base class for a device client. Open, SendCommand, Close and IsOpen are placeholders that return
 * INVALID_CALL, false or nothing, so a working transport must override them. Derived types record
 * the outcome of a send in the protected pending-command fields. Callers read that outcome back
 * through PendingCommand, IsCommandFinished, ResultCode and ResultDescription. Completion, receive
 * timeout and connection abort are reported through three events, raised by the protected
 * EventHandler helpers and by Abort. The constructor creates a Log that derived types and callers
 * share through DeviceLog.
 */
using System;
using System.Timers;
using CALVAVO.Common;

namespace CALVAVO.GaldeNo
{   
    public class Client
    {
        #region Namespace Constants
        // These constants are available to all inheritors and the outside world
        public static readonly uint PROTOCOL_ID_MINIMUM = 6;
        public static readonly uint PROTOCOL_ID_MAXIMUM = 10;
        public static readonly uint MAXIMUM_TX_BUFFER_SIZE = 1000;        // Maximum BB frame size is 64. The backup flash data is 574.
        public static readonly uint MAXIMUM_RX_BUFFER_SIZE = 1000;        // Maximum BB frame size is 64. The backup flash data is 574.
        public static readonly uint PING_YIELD_MILLISECONDS = 20;
        public static readonly uint MAXIMUM_PING_YIELD_MILLISECONDS = 8000;
        public static readonly uint MAXIMUM_RX_TIMEOUT_MILLISECONDS = 5000;     // milliseconds
        #endregion

        #region Constants

        /// <summary>
        /// Defaults to 0, and nothing in this class assigns it, so DeviceAddress reports whatever a
        /// derived type stores here.
        /// </summary>
        protected byte _TXAddress;        // For derived types that support multiple addresses, etc.

        protected CommandBase _PendingCommand;               // If SendCommandCompleted is true, no special handling, otherwise pull ResultCode, TXBuffer, etc.
        /// <summary>
        /// IsCommandFinished reports this unchanged, so it reads false until a derived type sets
        /// it.
        /// </summary>
        protected bool _SendCommandCompleted;
        protected ResultCode _SendCommandResultCode;

        private ConnectionInfo _clientConnectionInfo;

        #endregion

        #region Member Data

        /// <summary>
        /// Starts empty rather than null, so ResultDescription returns an empty string until a
        /// derived type assigns something else.
        /// </summary>
        protected string _SendCommandResultDescription = "";
        #endregion

        #region Constructor
        protected Log _DeviceLog;
        public Client()
        { 
            _DeviceLog = new Log();
        }
        #endregion

        #region Properties
        public ClientInstance Instance { get; set; }
        public ConnectionInfo ClientConnectionInfo
        {
            get { return _clientConnectionInfo; }
            set { _clientConnectionInfo = value; }

        }

        /// <summary>
        /// The base reports USB; derived transports override this to report their own type.
        /// </summary>
        public virtual ClientType Type
        {
            get
            {
                return ClientType.USB;
            }
        }


        /// <summary>
        /// The base implementation opens nothing and ignores progress, so callers get INVALID_CALL
        /// unless a derived type overrides it.
        /// </summary>
        public virtual ResultCode Open(IProgress<ProgressReportArg> progress = null)
        {
            return ResultCode.INVALID_CALL;
        }

        public virtual void Close()
        {

        }

        public virtual ResultCode SendCommand(CommandBase command)
        {
            return ResultCode.INVALID_CALL;
        }


        /// <summary>
        /// The base version only notifies ConnectionAborted subscribers with the given code. It
        /// does not close the connection, and with no subscribers it does nothing.
        /// </summary>
        public virtual void Abort(ResultCode resultCode)
        {
            if (null != ConnectionAborted)
                ConnectionAborted(this, new ResultEventArgs(resultCode));
        }

        protected void EventHandlerConnectionAborted(ResultCode rxResultCode)
        {
            if (ConnectionAborted != null)
                ConnectionAborted(this, new ResultEventArgs(rxResultCode));
        }

        /// <summary>
        /// The event carries empty EventArgs rather than a result code, so subscribers learn only
        /// that a receive timed out.
        /// </summary>
        protected void EventHandlerReceiveTimedOut()
        {
            if (CommandTimedOut != null)
                CommandTimedOut(this, new EventArgs());
        }

        protected void EventHandlerResponseReceived(ResultCode rxResultCode)
        {
            if (null != CommandCompleted)
            {
                CommandCompleted(this, new ResultEventArgs(rxResultCode));
            }
        }

        public virtual bool IsOpen
        {
            get { return false; }
        }

        public byte DeviceAddress
        {
            get { return _TXAddress; }
        }

        public virtual event EventHandler<ResultEventArgs> CommandCompleted;
        public virtual event EventHandler<EventArgs> CommandTimedOut;
        public virtual event EventHandler<ResultEventArgs> ConnectionAborted;

        #endregion


        #region Temp/TBD 
        public CommandBase PendingCommand
        {
            get
            {
                return _PendingCommand;
            }
        }

        public bool IsCommandFinished
        {
            get
            {
                return _SendCommandCompleted;
            }
        }

        public ResultCode ResultCode
        {
            get
            {
                return _SendCommandResultCode;
            }
        }

        public string ResultDescription
        {
            get
            {
                return _SendCommandResultDescription;
            }
        }

        /// <summary>
        /// Assigning a new Log here also changes what derived types write to through _DeviceLog,
        /// since both use the same field.
        /// </summary>
        public Log DeviceLog
        {
            get { return _DeviceLog; }
            set { _DeviceLog = value; }
        }

        #endregion
    }
}
