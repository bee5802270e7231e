/*
 * Opens and runs a command link to a controller over a TLS socket, built on the Client base
 * class's shared state (_PendingCommand, _SendCommandResultCode, _SendCommandResultDescription,
 * _SendCommandCompleted, _TXAddress). Open builds the socket from TCPClientInstance settings and
 * connects. It then sends a ping and polls for the reply, and only after that reply supplies the
 * address for later commands does it subscribe to socket events. From then on SendCommand only
 * records the command as pending and sends it; the reply comes back through ResponseReceived,
 * whose handler parses it into the pending command and passes the result to the base class. Close
 * unsubscribes and drops the socket, so IsOpen reports false until Open runs again.
 */
using System;
using System.Threading;
using CALVAVO.Common;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Encapsulates a wrapper to a secure ethernet/tcp/ip connection using TLS
    /// </summary>
    public class TLSClient :
        Client
    {
        #region Public Methods
        /// <summary>
        /// Open must succeed before SendCommand can work. Every failure records a result code and
        /// description; failures after the connect step also call Close. Each progress report
        /// passes -1 rather than a percentage.
        /// </summary>
        public override ResultCode Open(IProgress<ProgressReportArg> progress = null)
        {
            // Create a ping request command as a dummy message to test the connection
            var commandPing = new CommandPNG();
            // Counts the time spent waiting for the ping reply, in whole sleep steps.
            UInt32 yieldMilliseconds = 0;

            // Instance must be a TCPClientInstance; a null or any other kind of instance throws
            // before a socket is created.
            if (Instance as TCPClientInstance == null)
            {
                throw new ArgumentNullException("deviceEntry");
            }
            TCPClientInstance tcpDeviceEntry = Instance as TCPClientInstance;
            if (tcpDeviceEntry == null)
            {
                throw new ArgumentOutOfRangeException("port id string empty");
            }

            ProgressReportArg.SendProgress(progress, -1, "Creating TLS Interface.");
            // Buffer sizes come from the Client constants; address, port and stream type come
            // straight from the instance settings.
            _tlsClientSocket = new WolfSSLTLSClientSocket(tcpDeviceEntry.IPAddress, tcpDeviceEntry.PortID, Client.MAXIMUM_TX_BUFFER_SIZE, Client.MAXIMUM_RX_BUFFER_SIZE, tcpDeviceEntry.StreamType);

            // Clear the diagnostic strings.
            _SendCommandResultDescription = "";
            // The shared result state is reset so a previous session's error or pending command
            // does not carry into this one.
            _SendCommandResultCode = ResultCode.OK;
            _SendCommandCompleted = false;
            _PendingCommand = null;

            // Connect to the controller
            ProgressReportArg.SendProgress(progress, -1, "Request TLS Connection.");
            _SendCommandResultCode = _tlsClientSocket.Connect();
            if (_SendCommandResultCode != ResultCode.OK)
            {
                _SendCommandResultDescription = _tlsClientSocket.ResultDescription;
                if (DeviceLog != null)
                {
                    DeviceLog.LogPortError(_SendCommandResultCode);
                }
                ProgressReportArg.SendProgress(progress, -1, "TLS Connect Failed.");
                return _SendCommandResultCode;
            }
            if (DeviceLog != null)
            {
                DeviceLog.LogPortOpened();
            }

            // Make sure that the connection is really working - send a ping message and confirm the response.
            ProgressReportArg.SendProgress(progress, -1, "Sending PNG Command.");
            // The ping is built with the fixed CommandPNG address, because the device's own
            // address is only learned from the ping reply.
            commandPing.CreateCommand(CommandPNG.TX_ADDRESS_PNG);
            // The send timeout is twice the longest time the loop below waits for the reply.
            _SendCommandResultCode = _tlsClientSocket.SendCommand(commandPing.TXBuffer, commandPing.TXBufferSize, Convert.ToUInt32(MAXIMUM_PING_YIELD_MILLISECONDS * 2));
            if (_SendCommandResultCode != ResultCode.OK)
            {
                _SendCommandResultDescription = _tlsClientSocket.ResultDescription;
                if (DeviceLog != null)
                {
                    DeviceLog.LogPortData(_tlsClientSocket.TXBuffer, _tlsClientSocket.TXBufferSize, _tlsClientSocket.RXBuffer, _tlsClientSocket.RXBufferSize, _SendCommandResultCode);
                }
                if (DeviceLog != null)
                {
                    DeviceLog.LogPortClosed();
                }
                Close();
                ProgressReportArg.SendProgress(progress, -1, "PNG Command Failed.");
                return _SendCommandResultCode;
            }

            // The reply is polled here because the event handlers are bound only at the end of
            // Open. The loop always sleeps at least once. For example, with a 10 ms step and a 100
            // ms limit it runs at most ten sleeps.
            yieldMilliseconds = 0;
            do
            {
                Thread.Sleep(Convert.ToInt32(PING_YIELD_MILLISECONDS));
                yieldMilliseconds += PING_YIELD_MILLISECONDS;
            }
            while ((!_tlsClientSocket.IsResponseReady) && (yieldMilliseconds < MAXIMUM_PING_YIELD_MILLISECONDS));
            // The counter is compared after it has been increased. If the reply becomes ready on
            // the step that reaches the limit, this still counts as a timeout.
            if (yieldMilliseconds >= (MAXIMUM_PING_YIELD_MILLISECONDS))
            {
                _SendCommandResultDescription = "Ping receive timeout";
                _SendCommandResultCode = ResultCode.CLIENT_CONNECT_TIMEOUT;
                if (DeviceLog != null)
                {
                    DeviceLog.LogPortData(_tlsClientSocket.TXBuffer, _tlsClientSocket.TXBufferSize, _tlsClientSocket.RXBuffer, _tlsClientSocket.RXBufferSize, _SendCommandResultCode);
                }
                if (DeviceLog != null)
                {
                    DeviceLog.LogPortClosed();
                }
                Close();
                ProgressReportArg.SendProgress(progress, -1, "Ping receive timeout Failed.");
                return _SendCommandResultCode;
            }
            // Reached only when the loop stopped before the limit. That means the ready flag was
            // seen, and this rechecks it before the buffer is read.
            if (!_tlsClientSocket.IsResponseReady)
            {
                _SendCommandResultDescription = "Initial connection response not received";
                _SendCommandResultCode = ResultCode.CLIENT_CONNECT_INITIAL_RESPONSE_NOT_RECEIVED;
                if (DeviceLog != null)
                {
                    DeviceLog.LogPortData(_tlsClientSocket.TXBuffer, _tlsClientSocket.TXBufferSize, _tlsClientSocket.RXBuffer, _tlsClientSocket.RXBufferSize, _SendCommandResultCode);
                }
                if (DeviceLog != null)
                {
                    DeviceLog.LogPortClosed();
                }
                Close();
                ProgressReportArg.SendProgress(progress, -1, "Initial Connect Response not received.");
                return _SendCommandResultCode;
            }
            // The parsed reply's ResponseAddress becomes _TXAddress, which SendCommand passes to
            // every later command's CreateCommand.
            commandPing.SetRXFrame(_tlsClientSocket.RXBuffer, Convert.ToUInt16(_tlsClientSocket.RXBufferSize));
            _TXAddress = commandPing.ResponseAddress;

            if (DeviceLog != null)
            {
                DeviceLog.LogPortData(_tlsClientSocket.TXBuffer, _tlsClientSocket.TXBufferSize, _tlsClientSocket.RXBuffer, _tlsClientSocket.RXBufferSize, ResultCode.OK);
            }
            // The handlers are bound last, so the ping reply is consumed only by the polling above
            // and not also by EventHandlerResponseReceived.
            BindSocketEvents();
            return ResultCode.OK;
        }

        /// <summary>
        /// When already closed the socket reference is null, so a repeated call does nothing.
        /// </summary>
        public override void Close()
        {
            if (_tlsClientSocket != null)
            {
                // The handlers are removed first, so later events from this socket no longer reach
                // this client.
                UnBindSocketEvents();
                _tlsClientSocket.Close();
                _tlsClientSocket = null;
            }
        }

        /// <summary>
        /// Returning OK only means the bytes went to the socket. The reply, and any error parsing
        /// it, arrive later through the ResponseReceived handler, which sets _SendCommandCompleted.
        /// The command is built with _TXAddress even when the client is not open; in that case
        /// nothing is sent.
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
                if (_DeviceLog != null)
                {
                    _DeviceLog.LogPortError(_SendCommandResultCode);
                }
                return _SendCommandResultCode;
            }
            // The command is stored as pending before sending, so a reply event that fires
            // straight away can find it. _SendCommandCompleted stays false until that reply has been
            // read.
            _PendingCommand = command;
            _SendCommandCompleted = false;
            // The socket timeout for this command is the receive timeout constant.
            _SendCommandResultCode = _tlsClientSocket.SendCommand(command.TXBuffer, command.TXBufferSize, MAXIMUM_RX_TIMEOUT_MILLISECONDS);
            if (_SendCommandResultCode != ResultCode.OK)
            {
                // The socket can be null here if Close ran after the send; the code then throws
                // instead of reading a description.
                if (_tlsClientSocket != null)
                {
                    _SendCommandResultDescription = _tlsClientSocket.ResultDescription;
                    if (_DeviceLog != null)
                    {
                        _DeviceLog.LogPortData(_tlsClientSocket.TXBuffer, _tlsClientSocket.TXBufferSize, _tlsClientSocket.RXBuffer,
                                               _tlsClientSocket.RXBufferSize, _SendCommandResultCode);
                    }
                }
                else
                {
                    throw new Exception("Controller disconnected while reading for result description");
                }

                return _SendCommandResultCode;
            }
            return ResultCode.OK;
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// This is null whenever the client is closed; IsOpen and Close both depend on that.
        /// </summary>
        private WolfSSLTLSClientSocket _tlsClientSocket;
        #endregion

        #region Private Methods
        private void BindSocketEvents()
        {
            _tlsClientSocket.ConnectionAborted += new EventHandler<ResultEventArgs>(this.EventHandlerConnectionAborted);
            _tlsClientSocket.ResponseReceived += new EventHandler<ResultEventArgs>(this.EventHandlerResponseReceived);
            _tlsClientSocket.ReceiveTimedOut += new EventHandler<EventArgs>(this.EventHandlerReceiveTimedOut);
        }

        /// <summary>
        /// Removing newly built delegates works because delegate equality compares the target
        /// object and the method.
        /// </summary>
        private void UnBindSocketEvents()
        {
            _tlsClientSocket.ConnectionAborted -= new EventHandler<ResultEventArgs>(this.EventHandlerConnectionAborted);
            _tlsClientSocket.ResponseReceived -= new EventHandler<ResultEventArgs>(this.EventHandlerResponseReceived);
            _tlsClientSocket.ReceiveTimedOut -= new EventHandler<EventArgs>(this.EventHandlerReceiveTimedOut);
        }

        /// <summary>
        /// These adapters drop the sender and forward to the base class handlers, which take only
        /// the result code.
        /// </summary>
        private void EventHandlerConnectionAborted(object sender, ResultEventArgs e)
        {
            EventHandlerConnectionAborted(e.ResultCode);
        }
        private void EventHandlerReceiveTimedOut(Object sender, EventArgs e)
        {
            EventHandlerReceiveTimedOut();
        }
        /// <summary>
        /// Checks run in order: connected socket, pending command, then ready flag. If the first
        /// fails it throws; if either of the others fails it records a code, logs it and calls
        /// Abort without completing the command. Otherwise the reply is parsed into the pending
        /// command and the outcome goes to the base handler.
        /// </summary>
        private void EventHandlerResponseReceived(object sender, EventArgs e)
        {
            if (_tlsClientSocket == null || !_tlsClientSocket.IsConnected)
            {
                throw new Exception("Responsed received when not open");
            }
            if (_PendingCommand == null)	// This is an error - no command is pending.
            {
                _SendCommandResultCode = ResultCode.CLIENT_PENDING_COMMAND_NULL;
                _SendCommandResultDescription = "Response received event handler called with no pending command";
                if (DeviceLog != null)
                {
                    DeviceLog.LogPortError(_SendCommandResultCode);
                }
                Abort(_SendCommandResultCode);
                return;
            }
            if (!_tlsClientSocket.IsResponseReady)
            {
                _SendCommandResultCode = ResultCode.CLIENT_RESPONSE_RECEIVED_NOT_READY;
                _SendCommandResultDescription = "Response received with read flag not set";
                if (DeviceLog != null)
                {
                    DeviceLog.LogPortError(_SendCommandResultCode);
                }
                Abort(_SendCommandResultCode);
                return;
            }
            ResultCode ErrorCode = ResultCode.OK;
            // SetRXFrame returns the parse result; any value other than OK is reported as the
            // command's result.
            ErrorCode = _PendingCommand.SetRXFrame(_tlsClientSocket.RXBuffer, Convert.ToUInt16(_tlsClientSocket.RXBufferSize));
            // Completion is set before the parse result is checked. Anything waiting on the flag
            // then finds the error code already in _SendCommandResultCode.
            _SendCommandCompleted = true;
            if (ErrorCode != ResultCode.OK)
            {
                _SendCommandResultCode = ErrorCode;
                _SendCommandResultDescription = ErrorCode.ToString();
                if (DeviceLog != null)
                {
                    DeviceLog.LogPortData(_tlsClientSocket.TXBuffer, _tlsClientSocket.TXBufferSize, _tlsClientSocket.RXBuffer,
                                          _tlsClientSocket.RXBufferSize, _SendCommandResultCode);
                }
            }
            // This entry is written whether or not parsing failed and is always tagged OK. The
            // entry above carries the error code.
            if (DeviceLog != null)
            {
                DeviceLog.LogPortData(_tlsClientSocket.TXBuffer, _tlsClientSocket.TXBufferSize, _tlsClientSocket.RXBuffer,
                                      _tlsClientSocket.RXBufferSize, ResultCode.OK);
            }
            // _PendingCommand is not cleared here; it stays set until the next SendCommand or Open
            // replaces it.
            EventHandlerResponseReceived(ErrorCode);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// True only when a socket exists and reports connected. After a failed connect in Open the
        /// socket stays assigned, so it is the connected check that makes this false.
        /// </summary>
        public override bool IsOpen
        {
            get
            {
                return (_tlsClientSocket != null && _tlsClientSocket.IsConnected);
            }
        }

        /// <summary>
        /// Reports ClientType.TCP, matching the TCPClientInstance settings that Open requires.
        /// </summary>
        public override ClientType Type
        {
            get
            {
                return ClientType.TCP;
            }
        }
        #endregion
    }
}
