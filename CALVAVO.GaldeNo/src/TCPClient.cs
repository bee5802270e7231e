/*
 * Opens a TCP link to a device described by TCPClientInstance, checks it with a PNG command, and
 * then sends commands whose replies arrive through socket events. Open creates the socket,
 * connects, sends the ping and polls for its reply. The reply supplies the address that
 * SendCommand stamps into every later command. SendCommand records the command as pending and
 * returns once the frame is sent. EventHandlerResponseReceived later fills the pending command
 * from the receive buffer and marks it complete. Close unbinds the events and drops the socket, so
 * Open must succeed again before further sends.
 */
using System;
using System.Threading;

using CALVAVO.Networking;

using CALVAVO.Networking2;
using CALVAVO.Common;

namespace CALVAVO.GaldeNo
{
    public class TCPClient : Client
    {
        /// <summary>
        /// Returns OK only after connect, ping send and ping reply all succeed. Each failure stores
        /// a code and description and returns; the ping failures also log the buffers and close the
        /// link.
        /// </summary>
        public override ResultCode Open(IProgress<ProgressReportArg> progress = null)
        {
            CommandPNG CommandTest = new CommandPNG();
            // Counts only the summed sleep steps, not measured wall time.
            UInt32 ElapsedTime = 0;

            // Any instance that is not a TCPClientInstance, including null, ends up here and is
            // rejected with an exception.
            TCPClientInstance deviceEntry = Instance as TCPClientInstance;

            if (deviceEntry == null)
            {
                throw new ArgumentNullException("deviceEntry");
            }

            ProgressReportArg.SendProgress(progress, -1, "Creating TCP Interface.");
            _tcpClientSocket = new TCPClientSocket(deviceEntry.IPAddress, deviceEntry.PortID,
                                                    MAXIMUM_TX_BUFFER_SIZE,
                                                    MAXIMUM_RX_BUFFER_SIZE);

            // Clears result and pending-command state left by an earlier session before any new
            // traffic.
            _SendCommandResultDescription = "";
            _SendCommandResultCode = ResultCode.OK;
            _SendCommandCompleted = false;
            _PendingCommand = null;

            // Try connecting
            ProgressReportArg.SendProgress(progress, -1, "Requst TCP Connection.");
            _SendCommandResultCode = _tcpClientSocket.Connect();
            if (ResultCode.OK != _SendCommandResultCode)
            {
                _SendCommandResultDescription = _tcpClientSocket.ResultDescription;

                if (DeviceLog != null) DeviceLog.LogPortError(_SendCommandResultCode);
                ProgressReportArg.SendProgress(progress, -1, "TCP Connect Failed.");
                return _SendCommandResultCode;
            }

            if (DeviceLog != null) DeviceLog.LogPortOpened();

            ProgressReportArg.SendProgress(progress, -1, "Sending PNG Command.");
            CommandTest.CreateCommand(CommandPNG.TX_ADDRESS_PNG);
            // The send is given twice the polling limit used for the reply loop below.
            _SendCommandResultCode = _tcpClientSocket.SendCommand(CommandTest.TXBuffer, CommandTest.TXBufferSize, 2 * MAXIMUM_PING_YIELD_MILLISECONDS);
            if (ResultCode.OK != _SendCommandResultCode)
            {
                _SendCommandResultDescription = _tcpClientSocket.ResultDescription;

                if (DeviceLog != null) DeviceLog.LogPortData(_tcpClientSocket.TXBuffer, _tcpClientSocket.TXBufferSize, _tcpClientSocket.RXBuffer, _tcpClientSocket.RXBufferSize, _SendCommandResultCode);
                if (DeviceLog != null) DeviceLog.LogPortClosed();
                Close();
                ProgressReportArg.SendProgress(progress, -1, "PNG Command Failed.");
                return _SendCommandResultCode;
            }

            // Polls in fixed steps. With a 50 ms step and a 200 ms limit, there are at most four
            // sleeps. The do-while always sleeps at least once, even if a reply is already
            // waiting.
            ElapsedTime = 0;
            do
            {
                Thread.Sleep(Convert.ToInt32(PING_YIELD_MILLISECONDS));
                ElapsedTime += PING_YIELD_MILLISECONDS;
            } while ((false == _tcpClientSocket.IsResponseReady) && (ElapsedTime < MAXIMUM_PING_YIELD_MILLISECONDS));

            // Only the elapsed count is tested, so a reply that sets the flag on the step that
            // reaches the limit still takes this timeout path.
            if (ElapsedTime >= MAXIMUM_PING_YIELD_MILLISECONDS)
            {
                _SendCommandResultDescription = "Ping receive timeout";
                _SendCommandResultCode = ResultCode.CLIENT_CONNECT_TIMEOUT;
                if (DeviceLog != null) DeviceLog.LogPortData(_tcpClientSocket.TXBuffer, _tcpClientSocket.TXBufferSize, _tcpClientSocket.RXBuffer, _tcpClientSocket.RXBufferSize, _SendCommandResultCode);
                if (DeviceLog != null) DeviceLog.LogPortClosed();
                Close();
                ProgressReportArg.SendProgress(progress, -1, "Ping receive timeout Failed.");
                return _SendCommandResultCode;
            }

            // Re-reads the ready flag after the loop. This branch is reached only if the flag is
            // false despite the loop having ended before the limit.
            if (!_tcpClientSocket.IsResponseReady)
            {
                _SendCommandResultDescription = "Initial connection response not received";
                _SendCommandResultCode = ResultCode.CLIENT_CONNECT_INITIAL_RESPONSE_NOT_RECEIVED;

                if (DeviceLog != null) DeviceLog.LogPortData(_tcpClientSocket.TXBuffer, _tcpClientSocket.TXBufferSize, _tcpClientSocket.RXBuffer, _tcpClientSocket.RXBufferSize, _SendCommandResultCode);
                if (DeviceLog != null) DeviceLog.LogPortClosed();
                Close();
                ProgressReportArg.SendProgress(progress, -1, "Initial Connect Response not received.");
                return _SendCommandResultCode;
            }

            // Parses the ping reply. Its response address becomes _TXAddress, which SendCommand
            // passes to CreateCommand for every later command.
            CommandTest.SetRXFrame(_tcpClientSocket.RXBuffer, Convert.ToUInt16(_tcpClientSocket.RXBufferSize));
            _TXAddress = CommandTest.ResponseAddress;

            if (DeviceLog != null) DeviceLog.LogPortData(_tcpClientSocket.TXBuffer, _tcpClientSocket.TXBufferSize, _tcpClientSocket.RXBuffer, _tcpClientSocket.RXBufferSize, ResultCode.OK);
            // Events are bound only after the handshake succeeds, so the response handler never
            // runs for the ping itself.
            BindSocketEvents();

            return ResultCode.OK;
        }

        /// <summary>
        /// Unbinding comes first because UnBindSocketEvents needs the socket to still be set.
        /// Nulling the field makes IsOpen false and lets Close be called repeatedly.
        /// </summary>
        public override void Close()
        {
            UnBindSocketEvents();

            if (_tcpClientSocket != null)
            {
                _tcpClientSocket.Close();
                _tcpClientSocket = null;
            }
        }

        /// <summary>
        /// The frame is built with the current _TXAddress even when the link is closed. OK here
        /// means only that the send started; completion is reported later by
        /// EventHandlerResponseReceived.
        /// </summary>
        public override ResultCode SendCommand(CommandBase command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            command.CreateCommand(_TXAddress);

            if (!IsOpen)
            {
                _SendCommandResultDescription = "Attempt to send command when not open";
                _SendCommandResultCode = ResultCode.CLIENT_SEND_WHEN_DISCONNECTED;
                if (_DeviceLog != null) _DeviceLog.LogPortError(_SendCommandResultCode);
                return _SendCommandResultCode;
            }

            // Stored before sending so the response handler can find the command the reply belongs
            // to.
            _PendingCommand = command;
            _SendCommandCompleted = false;
            _SendCommandResultCode = _tcpClientSocket.SendCommand(command.TXBuffer, command.TXBufferSize, MAXIMUM_RX_TIMEOUT_MILLISECONDS);
            if (ResultCode.OK != _SendCommandResultCode)
            {
                _SendCommandResultDescription = _tcpClientSocket.ResultDescription;

                if (_DeviceLog != null) _DeviceLog.LogPortData(_tcpClientSocket.TXBuffer, _tcpClientSocket.TXBufferSize, _tcpClientSocket.RXBuffer, _tcpClientSocket.RXBufferSize, _SendCommandResultCode);
                return _SendCommandResultCode;
            }

            return ResultCode.OK;
        }

        private void BindSocketEvents()
        {
            _tcpClientSocket.ConnectionAborted += new EventHandler<ResultEventArgs>(EventHandlerConnectionAborted);
            _tcpClientSocket.ResponseReceived += new EventHandler<ResultEventArgs>(EventHandlerResponseReceived);
            _tcpClientSocket.ReceiveTimedOut += new EventHandler<EventArgs>(EventHandlerReceiveTimedOut);
        }

        /// <summary>
        /// Removing newly created delegates still works, because delegate removal matches on target
        /// and method.
        /// </summary>
        private void UnBindSocketEvents()
        {
            if (_tcpClientSocket == null) return;

            _tcpClientSocket.ConnectionAborted -= new EventHandler<ResultEventArgs>(EventHandlerConnectionAborted);
            _tcpClientSocket.ResponseReceived -= new EventHandler<ResultEventArgs>(EventHandlerResponseReceived);
            _tcpClientSocket.ReceiveTimedOut -= new EventHandler<EventArgs>(EventHandlerReceiveTimedOut);
        }

        /// <summary>
        /// Passes only the result code on to the overload of the same name.
        /// </summary>
        private void EventHandlerConnectionAborted(object sender, ResultEventArgs e)
        {
            EventHandlerConnectionAborted(e.ResultCode);
        }

        /// <summary>
        /// Drops the sender and arguments and calls the parameterless overload.
        /// </summary>
        private void EventHandlerReceiveTimedOut(object sender, EventArgs e)
        {
            EventHandlerReceiveTimedOut();
        }

        /// <summary>
        /// Runs on each socket response. It checks that the link is connected, a command is pending
        /// and the ready flag is set, then parses the reply into the pending command.
        /// </summary>
        private void EventHandlerResponseReceived(object sender, EventArgs e)
        {
            ResultCode CommandRxStatus;

            if (_tcpClientSocket.IsConnected == false)
            {
                throw new Exception("Responsed received when not open");
            }

            // A reply with nothing pending cannot be matched, so the link is aborted with a
            // dedicated code.
            if (_PendingCommand == null)
            {
                _SendCommandResultCode = ResultCode.CLIENT_PENDING_COMMAND_NULL;
                _SendCommandResultDescription = "Response received event handler called with no pending command";
                if (DeviceLog != null) DeviceLog.LogPortError(_SendCommandResultCode);

                Abort(_SendCommandResultCode);
                return;
            }

            // The socket raised the event but does not report a ready reply; this is treated as
            // fatal and aborts.
            if (false == _tcpClientSocket.IsResponseReady)
            {
                _SendCommandResultCode = ResultCode.CLIENT_RESPONSE_RECEIVED_NOT_READY;
                _SendCommandResultDescription = "Response received with read flag not set";
                if (DeviceLog != null) DeviceLog.LogPortError(_SendCommandResultCode);

                Abort(_SendCommandResultCode);
                return;
            }

            /* Note: we still alert the system being something went wrong in the Rx frame even if it is 
             * still considered done */
            CommandRxStatus = _PendingCommand.SetRXFrame(_tcpClientSocket.RXBuffer, Convert.ToUInt16(_tcpClientSocket.RXBufferSize));

            // The command counts as finished even when parsing reported an error, so waiters stop
            // waiting either way.
            _SendCommandCompleted = true;

            // A parse error overwrites the stored result and is logged with that code. The same
            // exchange is then logged again below with OK.
            if (CommandRxStatus != ResultCode.OK)
            {
                _SendCommandResultCode = CommandRxStatus;
                _SendCommandResultDescription = CommandRxStatus.ToString();

                if (DeviceLog != null) DeviceLog.LogPortData(_tcpClientSocket.TXBuffer, _tcpClientSocket.TXBufferSize, _tcpClientSocket.RXBuffer, _tcpClientSocket.RXBufferSize, _SendCommandResultCode);
            }

            if (DeviceLog != null)
                DeviceLog.LogPortData(_tcpClientSocket.TXBuffer, _tcpClientSocket.TXBufferSize, _tcpClientSocket.RXBuffer, _tcpClientSocket.RXBufferSize, ResultCode.OK);

            // The parse status, OK or not, goes to the overload of the same name.
            EventHandlerResponseReceived(CommandRxStatus);
        }

        public override bool IsOpen
        {
            get
            {
                // A null socket means Open never succeeded or Close has run.
                if (_tcpClientSocket == null) return false;

                return _tcpClientSocket.IsConnected;
            }
        }

        public override ClientType Type { get { return ClientType.TCP; } }

        private TCPClientSocket _tcpClientSocket;
    }

    /// <summary>
    /// Describes a TCP endpoint: address, port and stream type. TCPClient.Open reads the address
    /// and port to connect.
    /// </summary>
    public class TCPClientInstance : ClientInstance
    {
        private readonly int _PortID = 0;
        private readonly IPv4Address _IPAddress;

        private readonly TCPStreamType _StreamType = TCPStreamType.PlainText;

        public TCPClientInstance (string IPAddress, int portID, TCPStreamType streamType)
        {
            _IPAddress = new IPv4Address();
            // The address is set through its Text property from the given string.
            _IPAddress.Text = IPAddress;
            _PortID = portID;
            _StreamType = streamType;
        }

        /// <summary>
        /// Compares only address and port; stream type is ignored. A null argument throws when its
        /// fields are read.
        /// </summary>
        public bool DoesMatch(TCPClientInstance other)
        {
            if (_IPAddress.Equals(other._IPAddress) && (_PortID == other._PortID)) return true;

            return false;
        }

        public IPv4Address IPAddress
        {
            get
            {
                return _IPAddress;
            }
        }

        public int PortID
        {
            get
            {
                return _PortID;
            }
        }

        public override ClientType Type { get { return ClientType.TCP; } }

        /// <summary>
        /// Set once in the constructor, replacing the PlainText default.
        /// </summary>
        public override TCPStreamType StreamType { get { return _StreamType; } }
    }
}
