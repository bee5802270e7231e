/*
 * Connects to a device over a serial port and exchanges command frames with it on behalf of the
 * Client base class. Open opens the Port, sends a CommandPNG frame and polls until a reply
 * arrives, then keeps the reply's address as the address written into every later command.
 * SendCommand only starts a transfer; its outcome arrives later through one of three Port events,
 * whose handlers record the result, detach themselves and forward to the base class. The pending
 * command, the completion flag and the last result code and description are shared across these
 * paths, and Open, Close, Abort and each handler reset or set them. Open must succeed first, or
 * SendCommand refuses to send.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using CALVAVO.Common;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Each instance owns one Port, and Instance must already hold a SerialPortInstance when Open
    /// runs, since its PortID names the port to open.
    /// </summary>
    public class USBClient : Client
    {
        public static readonly uint PROTOCOL_ID_MINIMUM = 6;
        public static readonly uint PROTOCOL_ID_MAXIMUM = 10;
        /// <summary>
        /// Open polls every PING_YIELD_MILLISECONDS until MAXIMUM_PING_YIELD_MILLISECONDS has
        /// passed, so at most 6000 / 20 = 300 sleeps.
        /// </summary>
        public static readonly uint PING_YIELD_MILLISECONDS = 20;
        public static readonly uint MAXIMUM_PING_YIELD_MILLISECONDS = 6000;
        /// <summary>
        /// Receive timeout handed to the Port for every command sent through SendCommand.
        /// </summary>
        public static readonly uint MAXIMUM_RX_TIMEOUT_MILLISECONDS = 10000;
        public static readonly uint MAXIMUM_TX_BUFFER_SIZE = 1000;
        public static readonly uint MAXIMUM_RX_BUFFER_SIZE = 1000;

        private static string _usbIssueMsg = "";

        /// <summary>
        /// Frame buffer limits for sending and receiving are fixed here, at construction, from the
        /// constants above.
        /// </summary>
        private Port _DevicePort = new Port(MAXIMUM_TX_BUFFER_SIZE, MAXIMUM_RX_BUFFER_SIZE);
        private SerialPortInstance _serialPortInstance;
        public USBClient()
        {
            DeviceLog = new Log();
        }

        public override ResultCode Open(IProgress<ProgressReportArg> progress = null)
        {
            // The port ID is read before any validation, so the null and empty checks below apply
            // to the value taken from Instance.
            _serialPortInstance = Instance as SerialPortInstance;
            SerialPortID = _serialPortInstance.PortID;

            CommandPNG commandPNG = new CommandPNG();
            uint elapsedMilliseconds = 0;

            if (SerialPortID == null)
            {
                throw new ArgumentNullException("deviceEntry");
            }

            if (SerialPortID.Length <= 0)
            {
                throw new ArgumentOutOfRangeException("serial port id string empty");
            }

            // A second Open while already open leaves the existing connection untouched and only
            // reports PORT_ALREADY_OPEN.
            if (IsOpen)
            {
                _SendCommandResultDescription = "Attempt to open when already open";
                _SendCommandResultCode = ResultCode.PORT_ALREADY_OPEN;

                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortError(_SendCommandResultCode);
                }

                return _SendCommandResultCode;
            }

            // Resets per-command state so nothing from before this Open is reported as pending or
            // completed.
            _SendCommandResultDescription = "";
            _SendCommandResultCode = ResultCode.OK;
            _SendCommandCompleted = false;
            _PendingCommand = null;

            _SendCommandResultCode = _DevicePort.Open(SerialPortID);

            if (_SendCommandResultCode != ResultCode.OK)
            {
                _SendCommandResultDescription = _DevicePort.ResultDescription;

                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortError(_SendCommandResultCode);
                }

                return _SendCommandResultCode;
            }

            if (_DeviceLog != null)
            {
                _DeviceLog.LogPortOpened();
            }

            // No event in Port object for PNG No need to call BindPortEvents().

            commandPNG.CreateCommand(CommandPNG.TX_ADDRESS_PNG);

            // The send timeout is 2 × 6000 = 12000 ms, longer than the 6000 ms polling window
            // below. Every failure from this point closes the port again before returning, so a
            // failed Open does not leave the port held.
            _SendCommandResultCode = _DevicePort.SendCommand(commandPNG.TXBuffer, commandPNG.TXBufferSize, Convert.ToUInt32(2 * MAXIMUM_PING_YIELD_MILLISECONDS));

            if (_SendCommandResultCode != ResultCode.OK)
            {
                _SendCommandResultDescription = _DevicePort.ResultDescription;

                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortData(_DevicePort.TXBuffer, _DevicePort.TXBufferSize, _DevicePort.RXBuffer, _DevicePort.RXBufferSize, _SendCommandResultCode);
                }

                _DevicePort.Close();

                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortClosed();
                }

                return _SendCommandResultCode;
            }

            elapsedMilliseconds = 0;

            // The reply is found by polling because no events are bound during Open. The body runs
            // before the test, so at least one 20 ms sleep happens even if the reply is already
            // there.
            do
            {
                Thread.Sleep(Convert.ToInt32(PING_YIELD_MILLISECONDS));
                elapsedMilliseconds += PING_YIELD_MILLISECONDS;

            } while (!(_DevicePort.IsResponseReady) && (elapsedMilliseconds < MAXIMUM_PING_YIELD_MILLISECONDS));

            // Timeout is decided either by the elapsed counter reaching the window or by the
            // port's own receive-timeout flag, whichever is set.
            if ((elapsedMilliseconds >= MAXIMUM_PING_YIELD_MILLISECONDS) || (_DevicePort.DidReceiveTimeout))
            {
                _SendCommandResultDescription = "Ping receive timeout";
                _SendCommandResultCode = ResultCode.CLIENT_CONNECT_TIMEOUT;

                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortData(_DevicePort.TXBuffer, _DevicePort.TXBufferSize, _DevicePort.RXBuffer, _DevicePort.RXBufferSize, _SendCommandResultCode);
                }

                _DevicePort.Close();

                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortClosed();
                }

                return _SendCommandResultCode;
            }

            // Re-reads the ready flag after the timeout checks; reaching here without it gives a
            // result code distinct from a timeout.
            if (!_DevicePort.IsResponseReady)
            {
                _SendCommandResultDescription = "Initial connection response not received";
                _SendCommandResultCode = ResultCode.CLIENT_CONNECT_INITIAL_RESPONSE_NOT_RECEIVED;

                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortData(_DevicePort.TXBuffer, _DevicePort.TXBufferSize, _DevicePort.RXBuffer, _DevicePort.RXBufferSize, _SendCommandResultCode);
                }

                _DevicePort.Close();

                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortClosed();
                }

                return _SendCommandResultCode;
            }

            // The reply's ResponseAddress becomes _TXAddress, which SendCommand passes to
            // CreateCommand for every later command.
            commandPNG.SetRXFrame(_DevicePort.RXBuffer, Convert.ToUInt16(_DevicePort.RXBufferSize));
            _TXAddress = commandPNG.ResponseAddress;

            if (_DeviceLog != null)
            {
                _DeviceLog.LogPortData(_DevicePort.TXBuffer, _DevicePort.TXBufferSize, _DevicePort.RXBuffer, _DevicePort.RXBufferSize, ResultCode.OK);
            }

            return ResultCode.OK;
        }
        /// <summary>
        /// Exceptions from closing or logging are swallowed so callers never see one from Close,
        /// and the pending command and completion flag are cleared in every case.
        /// </summary>
        public override void Close()
        {
            try
            {
                _DevicePort.Close();

                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortClosed();
                }
            }
            catch (Exception)
            {
                // Do nothing
            }

            _SendCommandCompleted = false;
            _PendingCommand = null;
        }

        public override ResultCode SendCommand(CommandBase command)
        {
            // Note that we bind port events here in case they were unbound
            // after a prior response received or abort event.
            UnBindPortEvents();
            // Removing before adding means each handler ends up attached once rather than stacked
            // across repeated sends.
            BindPortEvents();

            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The frame is built with the address learned in Open before the open check, so a
            // refused send still leaves the command's TX buffer filled.
            command.CreateCommand(_TXAddress);

            if (!IsOpen)
            {
                _SendCommandResultDescription = "Attempt to send command when not open";
                _SendCommandResultCode = ResultCode.CLIENT_SEND_WHEN_DISCONNECTED;

                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortError(_SendCommandResultCode);
                }

                return _SendCommandResultCode;
            }

            // Set the pending command before sending in case the response event is
            // raised before SendCommand finishes.
            _PendingCommand = command;
            _SendCommandCompleted = false;

            // An OK return means only that the frame went out; the reply, abort or timeout is
            // delivered later through the bound handlers, and _SendCommandCompleted becomes true
            // only in the reply handler.
            _SendCommandResultCode = _DevicePort.SendCommand(command.TXBuffer, command.TXBufferSize, MAXIMUM_RX_TIMEOUT_MILLISECONDS);


            if (_SendCommandResultCode != ResultCode.OK)
            {
                _SendCommandResultDescription = _DevicePort.ResultDescription;

                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortData(_DevicePort.TXBuffer, _DevicePort.TXBufferSize, _DevicePort.RXBuffer, _DevicePort.RXBufferSize, _SendCommandResultCode);
                }

                return _SendCommandResultCode;
            }

            return ResultCode.OK;
        }

        /// <summary>
        /// Raised by the port: adopts the port's own result code and description, clears the
        /// pending command, detaches all three handlers and forwards the code to the base-class
        /// overload of the same name.
        /// </summary>
        protected void EventHandlerConnectionAborted(object sender, ResultEventArgs e)
        {
            _SendCommandCompleted = false;
            _PendingCommand = null;

            _SendCommandResultDescription = _DevicePort.ResultDescription;
            _SendCommandResultCode = _DevicePort.ResultCode;

            if (_DeviceLog != null)
            {
                _DeviceLog.LogPortError(_SendCommandResultCode);
            }

            UnBindPortEvents();
            EventHandlerConnectionAborted(_SendCommandResultCode);
        }

        /// <summary>
        /// Leaves _SendCommandResultCode unchanged. Only the log entry carries PORT_RECEIVE_TIMEOUT.
        /// </summary>
        protected void EventHandlerReceiveTimedOut(object sender, EventArgs e)
        {
            _SendCommandCompleted = false;
            _PendingCommand = null;

            if (_DeviceLog != null)
            {
                _DeviceLog.LogPortData(_DevicePort.TXBuffer, _DevicePort.TXBufferSize, _DevicePort.RXBuffer, _DevicePort.RXBufferSize, ResultCode.PORT_RECEIVE_TIMEOUT);
            }

            // Once unbound, a later reply for the timed-out command finds no handler until the
            // next SendCommand binds again.
            UnBindPortEvents();
            EventHandlerReceiveTimedOut();
        }

        /// <summary>
        /// Handles a finished reply. A missing pending command or an unset ready flag ends the
        /// connection through Abort instead of forwarding a result.
        /// </summary>
        protected void EventHandlerResponseReceived(object sender, EventArgs e)
        {
            if (!_DevicePort.IsConnected)
            {
                // A reply reported while the port is disconnected raises an exception rather than
                // a result code.
                throw new Exception("Responsed received when not open");
            }


            if (_PendingCommand == null)
            {
                _SendCommandResultCode = ResultCode.CLIENT_PENDING_COMMAND_NULL;
                _SendCommandResultDescription = "Response received event handler called with no pending command";

                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortError(_SendCommandResultCode);
                }

                Abort(_SendCommandResultCode);
                return;
            }

            if (!_DevicePort.IsResponseReady)
            {
                _SendCommandResultCode = ResultCode.CLIENT_RESPONSE_RECEIVED_NOT_READY;
                _SendCommandResultDescription = "Response received with read flag not set";

                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortError(_SendCommandResultCode);
                }

                Abort(_SendCommandResultCode);
                return;
            }

            // SetRXFrame parses the reply into the pending command; the command counts as
            // completed even when parsing returns an error, and that error becomes the result code
            // forwarded below.
            ResultCode responseCode = _PendingCommand.SetRXFrame(_DevicePort.RXBuffer, Convert.ToUInt16(_DevicePort.RXBufferSize));
            _SendCommandCompleted = true;

            if (responseCode != ResultCode.OK)
            {
                _SendCommandResultCode = responseCode;
                _SendCommandResultDescription = responseCode.ToString();

                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortData(_DevicePort.TXBuffer, _DevicePort.TXBufferSize, _DevicePort.RXBuffer, _DevicePort.RXBufferSize, _SendCommandResultCode);
                }
            }

            if (_DeviceLog != null)
            {
                _DeviceLog.LogPortData(_DevicePort.TXBuffer, _DevicePort.TXBufferSize, _DevicePort.RXBuffer, _DevicePort.RXBufferSize, ResultCode.OK);
            }

            // On a clean parse _SendCommandResultCode still holds the OK set by SendCommand, so OK
            // is what gets forwarded.
            UnBindPortEvents();
            EventHandlerResponseReceived(_SendCommandResultCode);
        }

        /// <summary>
        /// Detaches the handlers first so the closing port cannot re-enter them, then closes,
        /// clears pending state and reports resultCode through the aborted path.
        /// </summary>
        public override void Abort(ResultCode resultCode)
        {
            UnBindPortEvents();
            _DevicePort.Close();

            if (_DeviceLog != null)
            {
                _DeviceLog.LogPortClosed();
            }

            _SendCommandCompleted = false;
            _PendingCommand = null;

            EventHandlerConnectionAborted(resultCode);
        }

        private void BindPortEvents()
        {
            // EventHandlerResponseReceived is declared with EventArgs but subscribed as
            // EventHandler<ResultEventArgs>, which C# allows through delegate parameter
            // contravariance.
            _DevicePort.ConnectionAborted += new EventHandler<ResultEventArgs>(EventHandlerConnectionAborted);
            _DevicePort.ResponseReceived += new EventHandler<ResultEventArgs>(EventHandlerResponseReceived);
            _DevicePort.ReceiveTimedOut += new EventHandler<System.EventArgs>(EventHandlerReceiveTimedOut);
        }

        private void UnBindPortEvents()
        {
            // Removing a handler that is not attached has no effect, so repeated calls raise no
            // error.
            _DevicePort.ConnectionAborted -= new EventHandler<ResultEventArgs>(EventHandlerConnectionAborted);
            _DevicePort.ResponseReceived -= new EventHandler<ResultEventArgs>(EventHandlerResponseReceived);
            _DevicePort.ReceiveTimedOut -= new EventHandler<System.EventArgs>(EventHandlerReceiveTimedOut);
        }

        #region Properties

        public string SerialPortID { get; set; }

        public override ClientType Type
        {
            get
            {
                return ClientType.USB;
            }
        }
        /// <summary>
        /// Both the port's connection flag and its open flag must be set; Open and SendCommand
        /// decide whether to proceed from this value.
        /// </summary>
        public override bool IsOpen
        {
            get
            {
                return (_DevicePort.IsConnected) && (_DevicePort.IsOpen);
            }
        }

        #endregion
    }
}
