/*
 * Runs a request/response exchange over a serial port with fixed line settings. Open checks that
 * the named port exists, opens it and hooks the driver events. SendCommand flushes the port,
 * copies and writes a request, then arms a one-shot receive timer. Incoming chunks are appended to
 * a fixed receive buffer until a complete length-prefixed frame is present, which raises
 * ResponseReceived; expiry of the timer raises ReceiveTimedOut instead. Read, overflow and driver
 * failures close the port through Abort and raise ConnectionAborted. One lock object guards the
 * port, both buffers and the result fields, which are shared by caller threads, driver callbacks
 * and timer callbacks.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.ComponentModel;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace CALVAVO.GaldeNo
{
    #region GaldeNo.Port Class

    /// <summary>
    /// Only one exchange is tracked at a time: every SendCommand clears both buffers, so a caller
    /// must copy a reply out of RXBuffer before sending again.
    /// </summary>
    public class Port : INotifyPropertyChanged
    {

        /// <summary>
        /// Sets the length of the internal transmit array; SendCommand rejects larger requests and
        /// Open passes it to the driver as WriteBufferSize.
        /// </summary>
        private readonly uint _TXBufferSizeMaximum;
        /// <summary>
        /// Sets the length of the receive array; the receive path aborts if a reply would exceed
        /// it, and Open passes it to the driver as ReadBufferSize.
        /// </summary>
        private readonly uint _RXBufferSizeMaximum;
        private SerialPort _SerialPort = null;
        private Byte[] _TXBuffer;
        private Byte[] _RXBuffer;
        /// <summary>
        /// Number of valid request bytes in _TXBuffer, set by SendCommand and zeroed by Reset.
        /// </summary>
        private uint _TXBufferSize = 0;
        /// <summary>
        /// Grows by each chunk read, then is trimmed to the exact frame length once a frame is
        /// complete.
        /// </summary>
        private uint _RXBufferSize = 0;
        /// <summary>
        /// Set only when a full frame has arrived; cleared by Reset at Open and at each
        /// SendCommand.
        /// </summary>
        private Boolean _IsResponseReady = false;
        /// <summary>
        /// Set only by the receive timer handler; cleared by Reset.
        /// </summary>
        private Boolean _DidReceiveTimeout = false;
        private ResultCode _ResultCode;

        /// <summary>
        /// SendCommand accepts timeouts from 1 up to this value: 30000 passes, 30001 throws.
        /// </summary>
        public static readonly int MAXIMUM_TIMEOUT_MILLISECONDS = 30000; // 30 seconds
        /// <summary>
        /// Only the interval used before the first SendCommand, which always sets its own.
        /// </summary>
        public static readonly int DEFAULT_TIMEOUT_MILLISECONDS = 6000; // 6 seconds

        private static readonly string EXCEPTION_MESSAGE_DEVICE_NOT_FUNCTIONING = "A device attached to the system is not functioning.";

        public event EventHandler<ResultEventArgs> ResponseReceived;
        public event EventHandler<EventArgs> ReceiveTimedOut;
        public event EventHandler<ResultEventArgs> ConnectionAborted;

        #region Exception Handling

        private Boolean IsExceptionForDeviceNotFunctioning(Exception ex)
        {
            // Matches the exception text ignoring letter case; any other difference in the text
            // yields false, and Open then reports PORT_OPEN_FAILED.
            if (ex.Message.ToUpper() == EXCEPTION_MESSAGE_DEVICE_NOT_FUNCTIONING.ToUpper())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion Exception Handling

        #region Receive timer

        /// <summary>
        /// One-shot (AutoReset false), so it fires at most once for each armed command.
        /// </summary>
        private Timer _ReceiveTimer = new Timer();

        /// <summary>
        /// Ticks every 10 ms; Open enables it only on Mono, and Close and Abort disable it.
        /// </summary>
        private readonly Timer _PollTimer = new Timer(10);
        /// <summary>
        /// Detects the Mono runtime by whether the type Mono.Runtime can be loaded.
        /// </summary>
        private static readonly bool IS_MONO = Type.GetType("Mono.Runtime") != null;

        #endregion Receive timer

        public static readonly uint MAXIMUM_TX_BUFFER_SIZE = 1000;
        public static readonly uint MAXIMUM_RX_BUFFER_SIZE = 1000;

        /// <summary>
        /// Both maximums are fixed for the object's lifetime; with a maximum of 0, SendCommand
        /// rejects every size, since it needs 1 to the maximum.
        /// </summary>
        public Port(uint txBufferSizeMaximum, uint rxBufferSizeMaximum)
        {
            _TXBufferSizeMaximum = txBufferSizeMaximum;
            _RXBufferSizeMaximum = rxBufferSizeMaximum;
            _TXBuffer = new byte[_TXBufferSizeMaximum];
            _RXBuffer = new byte[_RXBufferSizeMaximum];

            // receive timer
            _ReceiveTimer.Enabled = false;
            _ReceiveTimer.Interval = DEFAULT_TIMEOUT_MILLISECONDS;
            _ReceiveTimer.AutoReset = false;
            _ReceiveTimer.Elapsed += new System.Timers.ElapsedEventHandler(EventHandlerReceiveTimerElapsed);
            _PollTimer.Elapsed += EventHandlerPollTimerElapsed;
        }

        /// <summary>
        /// Null or empty names throw. Unknown or already-open ports and open failures return a
        /// code and set the description.
        /// </summary>
        public ResultCode Open(string serialPortID)
        {
            // The same lock is taken by the timer and receive handlers; Monitor locks are
            // reentrant, so the nested lock in Reset does not block.
            lock (_portLock)
            {
                #region Open Validation

                if (serialPortID == null)
                {
                    throw new ArgumentNullException("deviceEntry");
                }

                if (serialPortID.Length < 1)
                {
                    throw new ArgumentOutOfRangeException("empty string detected");
                }

                _ResultDescription = "";
                _ResultCode = ResultCode.OK;

                #region Port Existence Verification

                // The name is matched ignoring case against the system's current list, but the
                // caller's spelling is what gets assigned to PortName.
                string[] ArrayComPortsNames = SerialPort.GetPortNames();
                bool PortFound = false;

                foreach (string PortName in ArrayComPortsNames)
                {
                    if (PortName.ToUpper() == serialPortID.ToUpper())
                    {
                        PortFound = true;
                        break;
                    }

                }

                if (PortFound == false)
                {
                    _ResultDescription = "Port Not Found: " + serialPortID;
                    _ResultCode = ResultCode.PORT_NOT_FOUND;
                    return _ResultCode;
                }

                #endregion Port Existence Verification

                #region Port Status Verification

                // This runs after the existence check, so calling Open on an already-open port
                // whose name has left the system list returns PORT_NOT_FOUND instead.
                if (_SerialPort != null)
                {
                    _ResultDescription = "Attempt to open port when already open";
                    _ResultCode = ResultCode.PORT_ALREADY_OPEN;
                    return _ResultCode;
                }

                #endregion Port Status Verification

                #endregion Open Validation

                #region Port Parameters

                // create and open the port
                _SerialPort = new SerialPort();

                // configure port..
                _SerialPort.PortName = serialPortID;
                // Fixed framing of 115200 baud, 8 data bits, no parity, one stop bit, no flow
                // control.
                _SerialPort.BaudRate = 115200;
                _SerialPort.DataBits = 8;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.Parity = Parity.None;
                _SerialPort.DtrEnable = false;
                // DiscardNull keeps its default, false; Mono does not implement its setter.
                _SerialPort.ReadTimeout = 10; // milliseconds

                _SerialPort.Handshake = Handshake.None; // no Hardware RTS/CTS or Software Xon/Xoff
                _SerialPort.Encoding = Encoding.UTF8;
                // Convert.ToInt32 throws OverflowException for a maximum above int.MaxValue, and
                // this happens outside the try block, so that exception leaves Open.
                _SerialPort.WriteBufferSize = Convert.ToInt32(_TXBufferSizeMaximum);
                _SerialPort.ReadBufferSize = Convert.ToInt32(_RXBufferSizeMaximum);
                #endregion Port Parameters

                // reset state
                Reset();

                // open connection
                try
                {
                    // Open failures are not thrown to the caller; they become a result code and
                    // description.
                    _SerialPort.Open();
                }
                catch (Exception ex)
                {
                    _ResultDescription = ex.Message;
                    if (IsExceptionForDeviceNotFunctioning(ex))
                    {
                        _ResultCode = ResultCode.DEVICE_UNPLUGGED;
                    }
                    else
                    {
                        _ResultCode = ResultCode.PORT_OPEN_FAILED;
                    }
                    // The port object is discarded after a failed open, so the next Open call
                    // builds a fresh one rather than hitting PORT_ALREADY_OPEN.
                    _SerialPort.Close();
                    _SerialPort = null;
                    return _ResultCode;
                }


                // setup event handlers..
                _SerialPort.ErrorReceived += new SerialErrorReceivedEventHandler(EventHandlerSerialErrorReceived);
                // Handlers are attached only after a successful open; Close and Abort detach them.
                _SerialPort.DataReceived += new SerialDataReceivedEventHandler(EventHandlerSerialDataReceived);
                // Elsewhere the DataReceived handler alone drives reception and the poll timer
                // stays off.
                _PollTimer.Enabled = IS_MONO;

                // announce..
                if (PropertyChanged != null)
                {
                    // IsConnected change is announced only here; Close and Abort raise no
                    // PropertyChanged.
                    this.PropertyChanged(this, new PropertyChangedEventArgs("IsConnected"));
                }

                // Still the OK stored during validation, because every failure path above returns
                // early.
                return _ResultCode;
            }
        }

        /// <summary>
        /// Stopping the timers first prevents a timeout event for a command cut off by the close.
        /// With no port open, the call only disables the timers. No event is raised, and exceptions
        /// while closing are swallowed.
        /// </summary>
        public void Close()
        {
            lock (_portLock)
            {
                // termiate command pending
                _ReceiveTimer.Enabled = false;
                _PollTimer.Enabled = false;

                if (_SerialPort != null)
                {
                    // remove event handlers...
                    _SerialPort.ErrorReceived -= new SerialErrorReceivedEventHandler(EventHandlerSerialErrorReceived);
                    _SerialPort.DataReceived -= new SerialDataReceivedEventHandler(EventHandlerSerialDataReceived);

                    // close port..
                    try
                    {
                        // perform hardware reset..
                        _SerialPort.RtsEnable = false;
                        _SerialPort.DtrEnable = false;
                        // RTS and DTR are driven low and held for 10 ms before the port is closed.
                        Thread.Sleep(10);

                        // close port..
                        _SerialPort.Close();
                    }
                    catch (Exception)
                    {
                    }
                    _SerialPort = null;
                }
            }
        }

        /// <summary>
        /// Returns OK once the bytes are written, without waiting; the reply is reported later
        /// through ResponseReceived, ReceiveTimedOut or ConnectionAborted, possibly on another
        /// thread. Argument errors throw, while state and I/O errors return a code.
        /// </summary>
        public ResultCode SendCommand(Byte[] txBuffer, uint txBufferSize, uint timeoutMilliseconds)
        {
            lock (_portLock)
            {
                #region prerequisites

                #region validate parameters

                if (txBuffer == null)
                {
                    throw new ArgumentNullException("txBuffer");
                }
                if ((txBufferSize <= 0) || (txBufferSize > _TXBufferSizeMaximum))
                {
                    throw new ArgumentOutOfRangeException("txBufferSize");
                }
                if ((timeoutMilliseconds <= 0) || (timeoutMilliseconds > MAXIMUM_TIMEOUT_MILLISECONDS))
                {
                    throw new ArgumentOutOfRangeException("timeoutMilliseconds");
                }

                #endregion validate parameters

                #region validate state

                // A closed port yields a result code instead of an exception, unlike invalid
                // arguments.
                if (_SerialPort == null)
                {
                    _ResultDescription = "Attempt to send command when closed";
                    _ResultCode = ResultCode.PORT_SEND_WHEN_CLOSED;
                    return _ResultCode;
                }
                #endregion validate state
                #endregion prerequisites

                // stop timer
                _ReceiveTimer.Enabled = false;

                // reset data members
                Reset();

                // save send buffer size
                _TXBufferSize = txBufferSize;

                #region Flush

                try
                {
                    // Discarding pending input ensures leftover bytes from an earlier reply are
                    // not read as the start of this command's frame.
                    _SerialPort.DiscardInBuffer();
                    _SerialPort.DiscardOutBuffer();
                }
                catch (System.IO.IOException ioException)
                {
                    _ResultDescription = ioException.Message;
                    // Failures on the send path return a code but do not call Abort, so the port
                    // stays assigned and no ConnectionAborted is raised.
                    _ResultCode = ResultCode.DEVICE_UNPLUGGED;
                    return _ResultCode;
                }
                catch (Exception ex)
                {
                    _ResultDescription = ex.Message;
                    _ResultCode = ResultCode.PORT_INTERNAL_ERROR_FLUSHING_BUFFERS;
                    return _ResultCode;
                }
                #endregion Flush
                // copy the message to the transmit buffer
                for (uint i = 0; i < _TXBufferSize; i++)
                {
                    // The request is copied into the internal array, so the caller may reuse its
                    // own array right after the call; TXBuffer exposes this copy.
                    _TXBuffer[i] = txBuffer[i];
                }
                _RXBufferSize = 0;

                // send data..
                try
                {
                    // The count was range-checked above, so Convert.ToInt32 cannot overflow here.
                    _SerialPort.Write(_TXBuffer, 0, Convert.ToInt32(_TXBufferSize));
                }
                catch (System.IO.IOException ioException)
                {
                    _ResultDescription = ioException.Message;
                    _ResultCode = ResultCode.DEVICE_UNPLUGGED;
                    return _ResultCode;
                }
                catch (Exception ex)
                {
                    _ResultDescription = ex.Message;
                    _ResultCode = ResultCode.PORT_WRITE_FAILED;
                    return _ResultCode;
                }

                // restart timer
                _ReceiveTimer.Interval = Convert.ToDouble(timeoutMilliseconds);
                // The timer is armed only after a successful write, so the timeout measures the
                // wait for the reply, not the write.
                _ReceiveTimer.AutoReset = false;
                // Enabling restarts the countdown from the full interval.
                _ReceiveTimer.Enabled = true;
                // return immediately
                return ResultCode.OK;
            }
        }

        /// <summary>
        /// Called on a driver thread; Eof notifications are skipped, and every other notification
        /// reads what is waiting.
        /// </summary>
        private void EventHandlerSerialDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (e.EventType != SerialData.Eof)
            {
                ReadReceivedBytes();
            }
        }

        /// <summary>
        /// Mono never raises DataReceived, so there this polls for reply bytes while one is awaited.
        /// </summary>
        private void EventHandlerPollTimerElapsed(object sender, ElapsedEventArgs e)
        {
            lock (_portLock)
            {
                // Polling reads only while a reply is awaited; bytes that arrive after completion
                // or timeout stay unread until the next SendCommand discards them.
                if (_ReceiveTimer.Enabled && IsOpen && _SerialPort.BytesToRead > 0)
                {
                    ReadReceivedBytes();
                }
            }
        }

        /// <summary>
        /// Appends each chunk at offset _RXBufferSize and checks for a full frame. Bytes 3 and 4
        /// hold the content length, low byte first, and a frame is 7 bytes plus that length. For
        /// example, byte 3 = 0x2C and byte 4 = 0x01 give 44 + 256 = 300, so the frame is complete
        /// at 307 bytes.
        /// </summary>
        private void ReadReceivedBytes()
        {
            lock (_portLock)
            {
                // The port can be nulled by Close or Abort between a driver notification and this
                // method taking the lock.
                if (_SerialPort == null)
                {
                    return;
                }

                if (!_SerialPort.IsOpen)
                {
                    return;
                }

                int ReceiveByteCount;
                int ReadByteCount;
                int DeviceResponseContentLength;

                // determine number of bytes available for reading and append to end of array
                try
                {
                    ReceiveByteCount = _SerialPort.BytesToRead;
                }
                catch (System.IO.IOException ioException)
                {
                    _ResultDescription = ioException.Message;
                    _ResultCode = ResultCode.DEVICE_UNPLUGGED;
                    Abort(_ResultCode);
                    return;
                }
                catch (Exception ex)
                {
                    _ResultDescription = ex.Message;
                    _ResultCode = ResultCode.PORT_QUERY_UNREAD_BYTES_FAILED;
                    Abort(_ResultCode);
                    return;
                }

                // A notification with nothing to read is treated as a failure and closes the port.
                if (ReceiveByteCount <= 0)
                {
                    _ResultDescription = "Received detected with zero byte count";
                    _ResultCode = ResultCode.PORT_UNREAD_BYTES_EMPTY;
                    Abort(_ResultCode);
                    return;
                }

                // Checked before reading, so Read never writes past the array. With a maximum of
                // 1000, 990 bytes held and 20 arriving, the read is refused and the port closed.
                if (_RXBufferSize + ReceiveByteCount > _RXBufferSizeMaximum)
                {
                    _ResultDescription = "Receiver buffer overflow";
                    _ResultCode = ResultCode.PORT_RECEIVE_BUFFER_OVERFLOW;
                    Abort(_ResultCode);
                    return;
                }
                try
                {
                    ReadByteCount = _SerialPort.Read(_RXBuffer, Convert.ToInt32(_RXBufferSize), ReceiveByteCount);
                }
                catch (System.IO.IOException ioException)
                {
                    _ResultDescription = ioException.Message;
                    _ResultCode = ResultCode.DEVICE_UNPLUGGED;
                    Abort(_ResultCode);
                    return;
                }
                catch (Exception ex)
                {
                    _ResultDescription = ex.Message;
                    _ResultCode = ResultCode.PORT_READ_FAILED;
                    Abort(_ResultCode);
                    return;
                }
                // A short read closes the port instead of being retried.
                if (ReadByteCount != ReceiveByteCount)
                {
                    _ResultDescription = "Byte Read Count Mismatch";
                    _ResultCode = ResultCode.PORT_READ_BYTE_COUNT_MISMATCH;
                    Abort(_ResultCode);
                    return;
                }
                _RXBufferSize += Convert.ToUInt32(ReadByteCount);
                // Fewer than 5 bytes means the length field at bytes 3 and 4 is not yet complete;
                // the next chunk retries the check.
                if (_RXBufferSize < 5)
                {
                    return;
                }
                DeviceResponseContentLength = _RXBuffer[3];
                DeviceResponseContentLength += (_RXBuffer[4] * 256);

                // A frame still missing bytes waits for the next chunk.
                if (_RXBufferSize < 7 + DeviceResponseContentLength)
                {
                    return;
                }
                // The count is trimmed to the frame length. Bytes read beyond the frame are no
                // longer counted, though they remain in the array.
                _RXBufferSize = Convert.ToUInt32(7 + DeviceResponseContentLength);

                // Stopping the timer here ensures ReceiveTimedOut does not also fire for this
                // command.
                _ReceiveTimer.Enabled = false;
                _ReceiveTimer.AutoReset = false;

                _IsResponseReady = true;

                EventHandler<ResultEventArgs> localEventHandlerResponseReceived = this.ResponseReceived;
                if (localEventHandlerResponseReceived != null)
                {
                    // Handlers run while the lock is still held. A handler may call SendCommand on
                    // the same thread because the lock is reentrant, but other threads block until
                    // it returns.
                    localEventHandlerResponseReceived.Invoke(this, new ResultEventArgs(ResultCode.OK));
                }
            }
        }

        /// <summary>
        /// Any driver error report closes the port and raises ConnectionAborted carrying
        /// PORT_DRIVER_ERROR.
        /// </summary>
        private void EventHandlerSerialErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            _ResultDescription = "Serial Port Error: " + e.EventType.ToString();
            _ResultCode = ResultCode.PORT_DRIVER_ERROR;
            Abort(_ResultCode);
        }

        /// <summary>
        /// Only flags the timeout; the port stays open, and the caller may send again.
        /// </summary>
        private void EventHandlerReceiveTimerElapsed(object sender, EventArgs e)
        {
            lock (_portLock)
            {
                // disable further events..
                _ReceiveTimer.Enabled = false;
                _ReceiveTimer.AutoReset = false;
                _DidReceiveTimeout = true;
            }
            EventHandler<EventArgs> localEventHandlerResponseTimedOut = this.ReceiveTimedOut;
            if (localEventHandlerResponseTimedOut != null)
            {
                // Raised after the lock is released, so handlers do not hold up other port
                // activity.
                localEventHandlerResponseTimedOut.Invoke(this, new EventArgs());
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Unlike Close, it skips the RTS/DTR sequence and raises ConnectionAborted. When called
        /// from ReadReceivedBytes, the caller's lock is still held while the event runs.
        /// </summary>
        private void Abort(ResultCode resultCode)
        {
            lock (_portLock)
            {
                // abort command pending
                _ReceiveTimer.Enabled = false;
                _PollTimer.Enabled = false;
                if (_SerialPort != null)
                {
                    // remove event handlers...
                    _SerialPort.ErrorReceived -= new SerialErrorReceivedEventHandler(EventHandlerSerialErrorReceived);
                    _SerialPort.DataReceived -= new SerialDataReceivedEventHandler(EventHandlerSerialDataReceived);

                    // close port..
                    try
                    {
                        _SerialPort.Close();
                    }
                    catch (Exception)
                    {
                    }
                    _SerialPort = null;
                }
            }
            EventHandler<ResultEventArgs> localEventHandlerConnectionAborted = this.ConnectionAborted;
            if (localEventHandlerConnectionAborted != null)
            {
                localEventHandlerConnectionAborted.Invoke(this, new ResultEventArgs(resultCode));
            }
        }

        /// <summary>
        /// Zeroes the whole of both arrays, not just the used part, so RXBuffer never shows bytes
        /// from an earlier exchange.
        /// </summary>
        private void Reset()
        {
            lock (_portLock)
            {
                // reset state
                _TXBufferSize = 0;
                _RXBufferSize = 0;

                _IsResponseReady = false;
                _DidReceiveTimeout = false;

                // clear buffers
                for (uint i = 0; i < _TXBufferSizeMaximum; i++)
                {
                    _TXBuffer[i] = 0;
                }
                for (uint i = 0; i < _RXBufferSizeMaximum; i++)
                {
                    _RXBuffer[i] = 0;
                }
            }
        }


        #region properties

        /// <summary>
        /// Same test as IsOpen.
        /// </summary>
        public Boolean IsConnected
        {
            get
            {
                if ((_SerialPort != null) && (_SerialPort.IsOpen))
                {
                    return true;
                }
                return false;
            }
        }

        public Boolean IsOpen
        {
            get
            {
                return (_SerialPort != null) && _SerialPort.IsOpen;

            }
        }

        /// <summary>
        /// True from a successful SendCommand until the frame completes, the timeout fires, or the
        /// port is closed or aborted.
        /// </summary>
        public Boolean IsReceiving
        {
            get
            {
                return _ReceiveTimer.Enabled;
            }
        }


        public Boolean IsResponseReady
        {
            get
            {
                return _IsResponseReady;
            }
        }
        public Boolean DidReceiveTimeout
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

        /// <summary>
        /// Returns the internal array itself, not a copy; only the first TXBufferSize bytes are the
        /// current request.
        /// </summary>
        public Byte[] TXBuffer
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

        /// <summary>
        /// The live internal array; only the first RXBufferSize bytes are valid, and the next Open
        /// or SendCommand zeroes it.
        /// </summary>
        public Byte[] RXBuffer
        {
            get
            {
                return _RXBuffer;
            }
        }

        /// <summary>
        /// Open stores every outcome here, while SendCommand and the receive path store only
        /// failures, so a successful send leaves the previous value in place.
        /// </summary>
        public ResultCode ResultCode
        {
            get
            {
                return _ResultCode;
            }
        }

        /// <summary>
        /// Shared by every method that touches the port, buffers or result fields.
        /// </summary>
        private readonly object _portLock = new object();
        private string _ResultDescription = "";

        public string ResultDescription
        {
            get
            {
                return _ResultDescription;
            }
        }
        #endregion properties

    }

    #endregion GaldeNo.Port Class
}
