// Stand-in for the wolfSSL-based TLS client socket that TLSClient uses, which is outside code
// that cannot be had. It carries the same frames as TCPClientSocket, but inside TLS through
// SslStream over a TcpClient, on the port the connection settings name. The server certificate
// is validated only for the _VALIDATE_ONLY stream types; the others accept any certificate.
using System;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using CALVAVO.Networking;
using CALVAVO.Networking2;
using Timer = System.Timers.Timer;

namespace CALVAVO.GaldeNo
{
    public class WolfSSLTLSClientSocket
    {
        public static readonly int MAXIMUM_TIMEOUT_MILLISECONDS = 30000;
        public static readonly int DEFAULT_TIMEOUT_MILLISECONDS = 3500;

        private readonly System.Net.IPAddress _controllerIPAddress;
        private readonly int _controllerPort;
        private readonly TCPStreamType _streamType;
        private readonly byte[] _TXBuffer;
        private readonly byte[] _RXBuffer;
        private readonly byte[] _readBuffer = new byte[500];
        private readonly Timer _ReceiveTimer = new Timer { AutoReset = false };
        private uint _TXBufferSize;
        private uint _RXBufferSize;
        private volatile bool _IsResponseReady;
        private TcpClient _tcpClient;
        private SslStream _stream;

        public event EventHandler<ResultEventArgs> ResponseReceived;
        public event EventHandler<EventArgs> ReceiveTimedOut;
        public event EventHandler<ResultEventArgs> ConnectionAborted;

        public WolfSSLTLSClientSocket(IPv4Address IPAddress, int controllerPort,
            uint txBufferSizeMaximum, uint rxBufferSizeMaximum, TCPStreamType streamType)
        {
            _controllerIPAddress = new System.Net.IPAddress(IPAddress.AddressBytes);
            _controllerPort = controllerPort;
            _streamType = streamType;
            _TXBuffer = new byte[txBufferSizeMaximum];
            _RXBuffer = new byte[rxBufferSizeMaximum];
            _ReceiveTimer.Elapsed += OnReceiveTimerElapsed;
        }

        public ResultCode Connect()
        {
            try
            {
                _tcpClient = new TcpClient();
                // These bound the handshake and the writes.
                _tcpClient.SendTimeout = DEFAULT_TIMEOUT_MILLISECONDS;
                _tcpClient.ReceiveTimeout = DEFAULT_TIMEOUT_MILLISECONDS;
                if (!_tcpClient.ConnectAsync(_controllerIPAddress, _controllerPort).Wait(TimeSpan.FromMilliseconds(DEFAULT_TIMEOUT_MILLISECONDS)))
                {
                    ResultDescription = "Cannot Connect - closing the connection.";
                    Close();
                    return ResultCode.TCP_OPEN_FAILED;
                }

                var stream = new SslStream(_tcpClient.GetStream(), false, ValidateServerCertificate);
                stream.AuthenticateAsClient(_controllerIPAddress.ToString(), null, SslProtocols.Tls12, false);
                // From here the receive timer bounds each reply.
                _tcpClient.ReceiveTimeout = 0;
                _stream = stream;
            }
            catch (Exception exc)
            {
                ResultDescription = "TLS connect failed: " + (exc.InnerException ?? exc).Message;
                Close();
                return ResultCode.TCP_OPEN_FAILED;
            }

            return ResultCode.OK;
        }

        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (_streamType == TCPStreamType.LOWER_ENCRYPT_VALIDATE_ONLY || _streamType == TCPStreamType.LOWER_SERVER_VALIDATE_ONLY)
            {
                return sslPolicyErrors == SslPolicyErrors.None;
            }
            return true;
        }

        /// <summary>
        /// Writes the frame and returns at once; the reply, a timeout or an abort arrives later
        /// through the events.
        /// </summary>
        public ResultCode SendCommand(byte[] txBuffer, uint txBufferSize, uint timeoutMilliseconds)
        {
            if (txBuffer == null)
            {
                throw new ArgumentNullException("txBuffer");
            }
            if ((txBufferSize == 0) || (txBufferSize > _TXBuffer.Length))
            {
                throw new ArgumentOutOfRangeException("txBufferSize");
            }
            if ((timeoutMilliseconds == 0) || (timeoutMilliseconds > MAXIMUM_TIMEOUT_MILLISECONDS))
            {
                throw new ArgumentOutOfRangeException("timeoutMilliseconds");
            }

            SslStream stream = _stream;
            if (!IsConnected || stream == null)
            {
                ResultDescription = "Attempt to send command when closed";
                return ResultCode.PORT_SEND_WHEN_CLOSED;
            }

            Buffer.BlockCopy(txBuffer, 0, _TXBuffer, 0, Convert.ToInt32(txBufferSize));
            _TXBufferSize = txBufferSize;
            _RXBufferSize = 0;
            _IsResponseReady = false;

            try
            {
                stream.Write(_TXBuffer, 0, Convert.ToInt32(_TXBufferSize));
                stream.Flush();
                _ReceiveTimer.Interval = timeoutMilliseconds;
                _ReceiveTimer.Start();
                stream.BeginRead(_readBuffer, 0, _readBuffer.Length, ReceiveCallback, stream);
            }
            catch (Exception exc)
            {
                Abort(ResultCode.CONNECTION_LOST_FROM_CONTROLLER, exc.Message);
                return ResultCode.CONNECTION_LOST_FROM_CONTROLLER;
            }

            return ResultCode.OK;
        }

        private void ReceiveCallback(IAsyncResult ar)
        {
            SslStream stream = (SslStream)ar.AsyncState;
            try
            {
                int read = stream.EndRead(ar);
                if (read <= 0)
                {
                    Abort(ResultCode.CONNECTION_LOST_FROM_CONTROLLER, "Connection closed by the controller");
                    return;
                }
                if (_RXBufferSize + read > _RXBuffer.Length)
                {
                    Abort(ResultCode.PORT_RECEIVE_BUFFER_OVERFLOW, "Response exceeds receive buffer size");
                    return;
                }

                Buffer.BlockCopy(_readBuffer, 0, _RXBuffer, Convert.ToInt32(_RXBufferSize), read);
                _RXBufferSize += Convert.ToUInt32(read);

                // A frame is 7 bytes plus the length in bytes 3 and 4; keep reading until it is whole.
                if (_RXBufferSize < 5 || _RXBufferSize < 7 + _RXBuffer[3] + _RXBuffer[4] * 256)
                {
                    stream.BeginRead(_readBuffer, 0, _readBuffer.Length, ReceiveCallback, stream);
                    return;
                }

                _ReceiveTimer.Stop();
                _IsResponseReady = true;
                ResponseReceived?.Invoke(this, new ResultEventArgs(ResultCode.OK));
            }
            catch (Exception exc)
            {
                // This runs on an I/O thread, where nothing can catch a rethrow. A read ended by
                // Close is not reported.
                if (stream == _stream)
                {
                    Abort(ResultCode.PORT_READ_FAILED, exc.Message);
                }
            }
        }

        private void OnReceiveTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (_IsResponseReady || _stream == null)
            {
                return;
            }
            ReceiveTimedOut?.Invoke(this, new ResultEventArgs(ResultCode.PORT_RECEIVE_TIMEOUT));
            // The link is closed so a late reply cannot be taken for the next command's.
            Abort(ResultCode.PORT_RECEIVE_TIMEOUT, "Response receive timeout");
        }

        private void Abort(ResultCode resultCode, string description)
        {
            ResultDescription = description;
            Close();
            ConnectionAborted?.Invoke(this, new ResultEventArgs(resultCode));
        }

        public void Close()
        {
            _ReceiveTimer.Stop();
            SslStream stream = _stream;
            TcpClient tcpClient = _tcpClient;
            _stream = null;
            _tcpClient = null;
            if (stream != null)
            {
                stream.Dispose();
            }
            if (tcpClient != null)
            {
                tcpClient.Close();
            }
        }

        public bool IsConnected
        {
            get
            {
                TcpClient tcpClient = _tcpClient;
                return _stream != null && tcpClient != null && tcpClient.Connected;
            }
        }

        public bool IsResponseReady => _IsResponseReady;

        public string ResultDescription { get; private set; } = "";

        public byte[] TXBuffer => _TXBuffer;

        public uint TXBufferSize => _TXBufferSize;

        public byte[] RXBuffer => _RXBuffer;

        public uint RXBufferSize => _RXBufferSize;
    }
}
