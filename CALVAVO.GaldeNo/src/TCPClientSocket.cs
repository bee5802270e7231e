using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Timer = System.Timers.Timer;

namespace CALVAVO.GaldeNo
{
    public class TCPClientSocket : System.ComponentModel.INotifyPropertyChanged
    {
        public static readonly int MAXIMUM_TIMEOUT_MILLISECONDS = 30000;
        public static readonly int DEFAULT_TIMEOUT_MILLISECONDS = 3500;
        public static readonly uint MAXIMUM_PING_YIELD_MILLISECONDS = 8000;
        const uint KEEPALIVE_WAIT_TIME_MSEC = 3500;
        /// <summary>
        /// Integer arithmetic: 3500 - 3500/2 = 3500 - 1750 = 1750 ms of idle time before a tick may
        /// send a ping.
        /// </summary>
        const uint IDLE_CLOCK_TRIP_TIME_MSEC = KEEPALIVE_WAIT_TIME_MSEC - KEEPALIVE_WAIT_TIME_MSEC/2;


        private TcpClient _tcpClient;
        private NetworkStream _stream;
        private Networking2.IPv4Address _IPAddress;
        private int _controllerPort;
        private System.Net.IPAddress _controllerIPAddress;
        private readonly uint _TXBufferSizeMaximum;
        private readonly uint _RXBufferSizeMaximum;
        private byte[] _TXBuffer;
        private byte[] _RXBuffer;
        private uint _TXBufferSize;
        private uint _RXBufferSize;
        private bool _IsResponseReady;
        private bool _DidReceiveTimeout;
        private ResultCode _ResultCode;
        private string _ResultDescription = "";
        private Semaphore _SemaphoreObject;
        private Timer _KeepAliveTimer;
        private readonly Timer _ReceiveTimer = new Timer { AutoReset = false };
        private CommandPNG _pingCommand;
        private int _keepAliveSkip;
        int hostPort = 63752;
        private bool _KeepAliveStarted;
        public event EventHandler<ResultEventArgs> ResponseReceived;
        public event EventHandler<EventArgs> ReceiveTimedOut;

        public event EventHandler<ResultEventArgs> ConnectionAborted;

        System.Diagnostics.Stopwatch _idleClock = new System.Diagnostics.Stopwatch();

        public TCPClientSocket(Networking2.IPv4Address IPAddress, int controllerPort,
            uint txBufferSizeMaximum, uint rxBufferSizeMaximum)
        {
            _IPAddress = IPAddress;
            _controllerIPAddress = new System.Net.IPAddress(_IPAddress.AddressBytes);
            _controllerPort = controllerPort;
            _TXBufferSizeMaximum = txBufferSizeMaximum;
            _RXBufferSizeMaximum = rxBufferSizeMaximum;
            _TXBuffer = new byte[_TXBufferSizeMaximum];
            _RXBuffer = new byte[_RXBufferSizeMaximum];
            _ReceiveTimer.Elapsed += OnReceiveTimerElapsed;
        }

        /// <summary>
        /// A command whose reply has not come within its timeout is reported and the link closed,
        /// so a late reply cannot be taken for the next command's.
        /// </summary>
        void OnReceiveTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (_IsResponseReady || _tcpClient == null) return;

            _DidReceiveTimeout = true;
            _ResultCode = ResultCode.PORT_RECEIVE_TIMEOUT;
            _ResultDescription = "Response receive timeout";
            FireEvent_ReceiveTimeOut();
            Close();
        }

        void OnKeepAliveTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

            if (_tcpClient != null && _tcpClient.Connected==false)
            {
                // This is bad news.
                _KeepAliveTimer.Stop();
                return;
            }

            // A tick pings only once the idle clock shows at least 1750 ms; otherwise it just
            // counts a skip.
            if (_idleClock.ElapsedMilliseconds < IDLE_CLOCK_TRIP_TIME_MSEC)
            {
                // If there is traffic, we just don't do the keep alive.
                _keepAliveSkip++;

                // After StartKeepAlive or a ping the clock is stopped at zero, so this tick only
                // starts it. With a 3500 ms timer, the first ping goes out on the second tick,
                // about 7000 ms after connecting.
                if (!_idleClock.IsRunning)
                {
                    // Will run once because you respond immediately to sending
                    _idleClock.Start();
                }

                return;
            }


            try
            {
                // Waits only 10 ms so a timer thread does not block while a command holds the
                // semaphore; the tick is counted as skipped instead.
                if (_SemaphoreObject.WaitOne(TimeSpan.FromMilliseconds(10)))
                {
                    _idleClock.Stop();
                    _idleClock.Reset();

                    if (_tcpClient == null)
                    {
                        return;
                    }

                    // The timer stays stopped while the ping is outstanding; Receive starts it
                    // again when the reply arrives.
                    _KeepAliveTimer.Stop();

                    // The semaphore stays taken until the ping reply is handled in Receive.
                    SendKeepAlive();

                    // No semaphore release because we'll do that in the ping response handler.
                }
                else
                {
                    // If we are here, it means that we are at the timeout we waiting and we have not gotten
                    // access to the control. Don't flip out this will occur when we are sending commands, as we will have locked
                    // the semaphore.
                    _keepAliveSkip++;
                }
            }
            catch (Exception exc)
            {
                // We'll skip the ping and try again later.
            }
        }

        /// The ping command is actually too long to actually be a ping, so we may have to make a simplified
        /// version of the command for the keep alive purposes.
        bool SendKeepAlive()
        {
            // We are going to issue a ping, expecting a ping-back this is similar to the _sendCommand.
            _pingCommand.CreateCommand(CommandPNG.TX_ADDRESS_PNG);

            // This only writes the ping and starts the asynchronous read.
            _ResultCode = SendCommandInternal(_pingCommand.TXBuffer, (int)_pingCommand.TXBufferSize, true);

            // We have to wait until we get a response - and it isn't going to be quick.


            return true; // We will always return true before we get a response. The semaphore is released by the response handler.
        }

        public ResultCode Connect()
        {
            try
            {
                _tcpClient = new TcpClient();
                // These timeouts bound the synchronous Write in SendCommandInternal; they do not
                // apply to the BeginRead used for replies.
                _tcpClient.SendTimeout = DEFAULT_TIMEOUT_MILLISECONDS;
                _tcpClient.ReceiveTimeout = DEFAULT_TIMEOUT_MILLISECONDS;
                
                // Bounds the connect to DEFAULT_TIMEOUT_MILLISECONDS. On timeout the client is
                // closed and TCP_OPEN_FAILED is returned.
                if (_tcpClient.ConnectAsync(_controllerIPAddress, _controllerPort).Wait(TimeSpan.FromMilliseconds(DEFAULT_TIMEOUT_MILLISECONDS)))
                {
                    _stream = _tcpClient.GetStream();

                    StartKeepAlive();
                }
                else
                {
                    var builder = new StringBuilder();
                    builder.AppendFormat("Cannot Connect - closing the connection.");
                    _ResultDescription = builder.ToString();
                    Close();
                    return ResultCode.TCP_OPEN_FAILED;
                }
                
            }
            catch (Exception exc)
            {
                var builder = new StringBuilder();
                builder.AppendFormat("Exception: {0}", exc.Message);
                if (exc.InnerException != null)
                {
                    builder.AppendFormat(
                        "Inner exception: {0}",
                        exc.InnerException.Message);
                }
                builder.AppendFormat("Connect failed - closing the connection.");
                _ResultDescription = builder.ToString();
                Close();
                return ResultCode.TCP_OPEN_FAILED;
            }
            

            return ResultCode.OK;
        }

        public void StartKeepAlive()
        {
            if (!_KeepAliveStarted)
            {
                _pingCommand = new CommandPNG();

                // A count of 1: only one command or ping can be outstanding at a time on this
                // connection. Whoever takes it does not release it; the reply handler in Receive
                // does.
                _SemaphoreObject = new Semaphore(1, 1);

                _KeepAliveTimer = new Timer(KEEPALIVE_WAIT_TIME_MSEC);
                _KeepAliveTimer.Elapsed += OnKeepAliveTimerElapsed;
                _KeepAliveTimer.Start();
                _keepAliveSkip = 0;


                // A fresh stopwatch starts stopped at zero, which the first timer tick relies on.
                _idleClock = new System.Diagnostics.Stopwatch();
                _idleClock.Stop();

                _KeepAliveStarted = true;
            }
        }

        public ResultCode SendCommand(
            byte[] txBuffer,
            uint txBufferSize,
            uint timeoutMilliseconds)
        {
            if (txBuffer == null)
            {
                throw new ArgumentNullException("txBuffer");
            }

            // txBufferSize is unsigned, so this rejects only zero and sizes above the transmit
            // maximum.
            if ((txBufferSize <= 0) || (txBufferSize > _TXBufferSizeMaximum))
            {
                throw new ArgumentOutOfRangeException("txBufferSize");
            }

            if ((timeoutMilliseconds <= 0) || (timeoutMilliseconds > MAXIMUM_TIMEOUT_MILLISECONDS))
            {
                throw new ArgumentOutOfRangeException("timeoutMilliseconds");
            }

            if (_tcpClient != null && _tcpClient.Connected==false)
            {
                _ResultDescription = "Attempt to send command when closed";
                _ResultCode = ResultCode.PORT_SEND_WHEN_CLOSED;
                return _ResultCode;
            }

            Buffer.BlockCopy(txBuffer, 0, _TXBuffer, 0, Convert.ToInt32(txBufferSize));
            _TXBufferSize = txBufferSize;
            _ReceiveTimer.Interval = timeoutMilliseconds;
            ResultCode result;
            try
            {
                result = SendCommandSafe(txBuffer, Convert.ToInt32(txBufferSize));
            }
            catch (System.IO.IOException exc)
            {
                _ResultDescription = exc.Message;
                _ResultCode = ResultCode.CONNECTION_LOST_FROM_CONTROLLER;
                Close();
                return _ResultCode;
            }
            catch (System.Exception exc)
            {
                _ResultDescription = exc.Message;
                _ResultCode = ResultCode.PORT_WRITE_FAILED;
              Close();
                return _ResultCode;
            }

            if (PropertyChanged != null)
            {
                // Raised after every send that did not throw, with the name "Controller
                // Connected".
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Controller Connected"));
            }

            return result;
        }

        // PropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private ResultCode SendCommandSafe(byte[] data, int txBufferSize)
        {
            // Returned unchanged if the semaphore is not obtained within 5 s or the client has
            // gone.
            ResultCode result = ResultCode.COMMAND_RESPONSE_PROCESSING_TIMEOUT;

            // Here is where we need to wait until the ping has finished, that would be the expected response unless the client
            // has cleared it. We may need to extend this wait time eventually to accommodate cases when the control is doing other, heavy
            // tasks.
            if (_SemaphoreObject.WaitOne(TimeSpan.FromSeconds(5)))
            {
                if (_tcpClient != null) 
                {
                    // No keep-alive ticks while a command is in flight; Receive restarts the
                    // timer.
                    _KeepAliveTimer.Stop();
                    result = SendCommandInternal(data, txBufferSize, false);
                }
            }

            return result;
        }

        private ResultCode SendCommandInternal(byte[] data, int txBufferSize, bool keepAlive)
        {
            try
            {
                _stream.Write(data, 0, txBufferSize);
                _stream.Flush();
                // The reply is assembled from offset 0 of _RXBuffer, so the count is cleared
                // before the read begins.
                _RXBufferSize = 0;
                _IsResponseReady = false;
                if (!keepAlive) _ReceiveTimer.Start();
                BeginReceive(keepAlive);
            }
            catch (System.SystemException exc)
            {
                _ResultDescription = exc.Message;
                _ResultCode = ResultCode.CONNECTION_LOST_FROM_CONTROLLER;
                Close();
                // Rethrown as IOException so SendCommand maps it to
                // CONNECTION_LOST_FROM_CONTROLLER. On the keep-alive path, the timer handler's
                // catch absorbs it.
                throw new System.IO.IOException(_ResultDescription);
            }
            return ResultCode.OK;
        }

        public void BeginReceive(bool keepAlive)
        {
            try
            {
               

                // The read carries its own client and stream references, so the callback does not
                // depend on the fields, which Close sets to null.
                StateObject state = new StateObject();
                  state.workSocket = _tcpClient;
                state.stream = _stream;
                if (keepAlive)
                {
                    _stream.BeginRead(state.buffer, 0, state.buffer.Length, new AsyncCallback(ReceiveCallbackKeepAlive), state);

                }
                else
                {
                    _stream.BeginRead(state.buffer, 0, state.buffer.Length, new AsyncCallback(ReceiveCallback), state);
                }
            }
            catch (Exception e)
            {
                _ResultDescription = e.Message;
                _ResultCode = ResultCode.CONNECTION_LOST_FROM_CONTROLLER;
                Close();
                throw new System.IO.IOException(_ResultDescription);
            }
        }

        void ReceiveCallbackKeepAlive(IAsyncResult ar)
        {
            Receive(ar, true);
        }

        void ReceiveCallback(IAsyncResult ar)
        {
            Receive(ar, false);
        }

        void Receive(IAsyncResult ar, bool keepAlive)
        {
            try
            {
                StateObject so = (StateObject)ar.AsyncState;
                int read = so.stream.EndRead(ar);

                if (read > 0)
                {
                    // Summed as long so a large read cannot wrap the unsigned count before the
                    // bounds check.
                    if ((long)_RXBufferSize + read > _RXBuffer.Length)
                    {
                        _ResultDescription = "Response exceeds receive buffer size";
                        _ResultCode = ResultCode.PORT_READ_FAILED;
                        // Released before Close so a sender waiting up to 5 s on the semaphore is
                        // not held for the full wait.
                        _SemaphoreObject.Release();
                        Close();
                        return;
                    }

                    System.Buffer.BlockCopy(so.buffer, 0, _RXBuffer, Convert.ToInt32(_RXBufferSize), read);
                    _RXBufferSize += Convert.ToUInt32(read);
                    // A frame is 7 bytes plus the length in bytes 3 and 4; a reply still missing
                    // bytes waits for the next read.
                    if (_RXBufferSize < 5 || _RXBufferSize < 7 + _RXBuffer[3] + _RXBuffer[4] * 256)
                    {
                        BeginReceive(keepAlive);
                        return;
                    }

                }

                else
                {
                    // A zero-byte read means the controller closed its end of the connection.
                    _ResultCode = ResultCode.CONNECTION_LOST_FROM_CONTROLLER;
                    _SemaphoreObject.Release();
                    Close();
                    return;
                }          

                _ReceiveTimer.Stop();
                _IsResponseReady = true;
                _SemaphoreObject.Release();
                _idleClock.Start();
                if (!_KeepAliveTimer.Enabled)
                {
                    _KeepAliveTimer.Start();
                }

                // Ping replies are consumed silently; only command replies raise ResponseReceived.
                if (!keepAlive)
                {
                    EventHandler<ResultEventArgs> handler = ResponseReceived;
                    if (handler != null)
                        handler(this, new ResultEventArgs(ResultCode.OK));
                }
            }
            catch (Exception exc)
            {
                // This runs on an I/O thread, where a rethrow would end the program. A read ended
                // by Close also lands here; Close then does nothing.
                _ResultCode = ResultCode.PORT_READ_FAILED;
                Close();
            }
        }


        public void Close()
        {
            _ReceiveTimer.Stop();
            // Taken in one step: closing the stream ends a pending read, whose callback calls
            // Close again on another thread and must then find no client.
            TcpClient tcpClient = Interlocked.Exchange(ref _tcpClient, null);
            if (tcpClient != null)
            {
                // Stops the timer and releases the semaphore before the stream is torn down.
                KeepAliveCleanup();

                if (_stream != null)
                {
                    _stream.Close();
                    _stream = null;
                }
                tcpClient.Close();

                // Raised on every Close that had a client, including a failed connect, and carries
                // the last _ResultCode.
                FireEvent_ConnectionAborted();
            }
        }

        void KeepAliveCleanup()
        {
            if (_KeepAliveTimer != null)
            {
                _KeepAliveTimer.Stop();
                _KeepAliveTimer.Enabled = false;
                _KeepAliveTimer.Elapsed -= OnKeepAliveTimerElapsed;
                _KeepAliveTimer = null;
                _KeepAliveStarted = false;
            }

            if (_idleClock != null)
            {
                _idleClock.Stop();
                // Set to null here; StartKeepAlive creates a new one on the next Connect.
                _idleClock = null;
            }
            if (_SemaphoreObject != null)
            {
                // Release throws SemaphoreFullException when the count is already 1; it is caught
                // so Close can finish.
                try
                {
                    _SemaphoreObject.Release();
                    _SemaphoreObject = null;
                }
                catch (Exception e)
                {
                    // Do nothing.
                }
            }
        }

        public bool IsConnected
        {
            get
            {
                // TcpClient.Connected reflects the last I/O operation, not a live check of the
                // link.
                return (_tcpClient != null && _tcpClient.Connected);
            }
        }

        public bool IsReceiving
        {
            get
            {
                return false;
            }
        }

        public bool IsResponseReady
        {
            get
            {
                return _IsResponseReady;
            }
        }

        public bool DidReceiveTimeout
        {
            get
            {
                return _DidReceiveTimeout;
            }
        }

        public uint TXBufferSize
        {
            get
            {
                return _TXBufferSize;
            }
        }

        public byte[] TXBuffer
        {
            get
            {
                return _TXBuffer;
            }
        }

        public uint RXBufferSize
        {
            get
            {
                return _RXBufferSize;
            }
        }

        public byte[] RXBuffer
        {
            get
            {
                return _RXBuffer;
            }
        }

        public ResultCode ResultCode
        {
            get
            {
                return _ResultCode;
            }
        }

        public string ResultDescription
        {
            get
            {
                return _ResultDescription;
            }
        }

        #region Event firing functions
        // Event firing functions
        protected void FireEvent_ConnectionAborted()
        {
            EventHandler<ResultEventArgs> handler = ConnectionAborted;

            if (handler != null)
            {
                handler(this, new ResultEventArgs(_ResultCode));
            }
        }

        protected void FireEvent_ReceiveTimeOut()
        {
            EventHandler<EventArgs> theevent = ReceiveTimedOut;
            // A ResultEventArgs is passed through the EventArgs-typed handler, so subscribers can
            // cast it to get the result code.
            if (theevent != null)
                theevent(this, new ResultEventArgs(_ResultCode));

        }

        protected void FireEvent_ResponseReceived()
        {
            EventHandler<ResultEventArgs> theevent = ResponseReceived;
            if (theevent != null)
                theevent(this, new ResultEventArgs(_ResultCode));
        }
        #endregion
    }
}
