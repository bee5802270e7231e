/*
 * Sends application messages to a remote syslog server as RFC 5424 frames over UDP or TCP. One
 * process-wide instance is reached through Instance, and Configure must be called before Log does
 * anything, because logging starts disabled. Each Log call resolves the host, opens a new
 * connection, builds the frame with BuildSyslogMessage and sends it, reporting any failure through
 * Logger instead of throwing to the caller.
 */
using System;
using System.Net.Sockets;
using System.Linq;
using System.Net;
using System.Text;
using System.Diagnostics;

namespace DALRITRO.Common.Syslog
{
    public class SysLogger
    {
        /// <summary>
        /// Log compares these against the configured protocol after upper-casing it, so "udp" or
        /// "Tcp" also match.
        /// </summary>
        public class Protocols
        {

            public const String TCP = "TCP";
            public const String UDP = "UDP";

        }

        /// <summary>
        /// Only UsesCef reads the format; the message body is sent exactly as the caller passes it.
        /// </summary>
        public class PayloadFormats
        {

            public const String JSON = "JSON";
            public const String CEF = "CEF";

        }

        private int _facility;
        private int _severity;
        private String _applicationName;
        private String _protocol;
        private int _port;
        private String _syslogServer;
        private bool _enabled;
        private String _payloadFormat;

        /// <summary>
        /// Created lazily on the first read of Instance and kept for the life of the process.
        /// </summary>
        static SysLogger _instance = null;
        static readonly object syncLock = new object();

        private SysLogger()
        {

            _enabled = false;   // redundant but for completeness

        }

        public static SysLogger Instance
        {
            get
            {

                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both passed the outer check from
                // creating two instances.
                if (_instance == null)
                {
                    lock (syncLock)
                    { 
                        if (_instance == null)
                        {
                            _instance = new SysLogger();
                        }
                    }   
                }

                return _instance;

            }
        }

        /// <summary>
        /// Replaces every setting in one call; the old values are logged first so the change can be
        /// traced, and only the server address is checked.
        /// </summary>
        public void Configure(int facility, int severity, String applicationName, String protocol, int port, String syslogServer, bool enabled, String payloadFormat)
        {
            Logger.Instance.Info("Configuring Syslog. Old Settings: Server[{0}], Port[{1}], Protocol[{2}], Enabled[{3}], Format[{4}]",_syslogServer,_port,_protocol,_enabled,_payloadFormat);


            _facility = facility;
            _severity = severity;
            _applicationName = applicationName;
            _protocol = protocol;
            _port = port;
            _syslogServer = syslogServer;
            _enabled = enabled;
            _payloadFormat = payloadFormat;


            Logger.Instance.Info("Configuring Syslog. New Settings: Server[{0}], Port[{1}], Protocol[{2}], Enabled[{3}], Format[{4}]", _syslogServer, _port, _protocol, _enabled,_payloadFormat);

            if (String.IsNullOrEmpty(_syslogServer))
            {

                Logger.Instance.Error("Empty or null Syslog host address.");
                _enabled = false;   //unless we do this we'll log over and over and over as we attempt to log

            }

        }

        /// <summary>
        /// The comparison is exact and case-sensitive, so a configured "cef" gives false.
        /// </summary>
        public bool UsesCef
        {
            get
            {
                return this._payloadFormat == PayloadFormats.CEF;
            }
        }

        public bool Enabled
        {
            get
            {
                return this._enabled;
            }
        }

        public void Log(String message)
        {

            try
            {
                // Returns before any DNS lookup or socket work, so a disabled logger costs almost
                // nothing.
                if (!this._enabled)
                {
                    return;
                }

                byte[] bytes;

                // The host is resolved again on every call; a string that already holds an IP
                // address resolves to that address.
                var ipAddresses = Dns.GetHostAddresses(this._syslogServer);

                // Only the first resolved address is used, whether it is IPv4 or IPv6.
                var ipAddress = ipAddresses.FirstOrDefault();

                if (ipAddress == null)
                {
                    Logger.Instance.Error("Syslog host [{0}] not found.", this._syslogServer);
                    return;
                }

                // A null protocol throws here and ends up in the catch below as a logged error.
                String upperProtocol = this._protocol.ToUpperInvariant();

                switch (upperProtocol)
                {
                    case (Protocols.UDP):

                        // A new UDP socket is made for each message and disposed once the datagram
                        // is sent; no reply is read.
                        using (UdpClient udpClient = new UdpClient(ipAddress.ToString(), this._port))
                        {
                            bytes = this.BuildSyslogMessage(this._facility, this._severity, message);
                            udpClient.Send(bytes, bytes.Length);
                        }

                        break;

                    case (Protocols.TCP):

                        // A TCP connection is opened and closed for each message, and the frame is
                        // written as built, with no extra bytes before or after it.
                        using (TcpClient tcpClient = new TcpClient(ipAddress.ToString(), this._port))
                        {
                            using (NetworkStream stream = tcpClient.GetStream())
                            {
                                bytes = this.BuildSyslogMessage(this._facility, this._severity, message);
                                stream.Write(bytes, 0, bytes.Length);
                            }
                        }

                        break;

                    // An unknown protocol is only logged; _enabled stays true, so each later call
                    // logs the same error again.
                    default:
                        Logger.Instance.Error("Unsupported Protocol [{0}]",this._protocol);
                        break;
                    


                }


            }
            catch (Exception ex)
            {

                // Every failure from DNS, socket or encoding work ends here, so Log never throws
                // to its caller.
                Logger.Instance.Error("Exception thrown while logging to syslog: {0}",ex);

            }


        }

        /// <summary>
        /// Builds the header fields joined by single spaces, then the UTF-8 byte order mark, then
        /// the UTF-8 body, as one byte array.
        /// </summary>
        private byte[] BuildSyslogMessage(int facility, int severity, String body)
        {
            // See RFC 5424.
            String host = Environment.MachineName;

            // Example: facility 16 and severity 6 give 16 * 8 + 6 = 134, written as "<134>".
            int priorityValue = facility * 8 + severity;
            String priority = "<" + priorityValue + ">";
            // The format gives two fractional second digits, and K appends the local offset such
            // as +02:00.
            String dateTime = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.ffK"); // Timestamp in RFC3339
            String space = " ";
            String version = "1";
            String nillValue = "-";

            // With host being max 255 ASCII chars.
            if (host.Length > 255)
            {
                // The limit is counted in characters, not encoded bytes.
                host = host.Substring(0, 255);
            }

            // A null application name throws on the Length check; Log catches that and logs it.
            String appName = this._applicationName;

            // With appName being max 48 ASCII chars.
            if (appName.Length > 48)
            {
                appName = appName.Substring(0, 48);
            }

            // The current process ID fills the PROCID field.
            String procid = Process.GetCurrentProcess().Id.ToString();

            //Header
            byte[] payloadA = Encoding.UTF8.GetBytes(priority + version +
                                                     space +
                                                     dateTime +
                                                     space +
                                                     host +
                                                     space +
                                                     appName +
                                                     space +
                                                     procid +
                                                     space +
                                                     nillValue + //messageid
                                                     space +
                                                     nillValue + //structuredData
                                                     space);

            //BOM and UTF-8 body
            byte[] BomUtf8 = Encoding.UTF8.GetPreamble();
            // The byte order mark is three bytes, so the array length is header bytes + 3 + body
            // bytes.
            byte[] bodyBytes = Encoding.UTF8.GetBytes(body);
            byte[] returnValue = new byte[payloadA.Length + BomUtf8.Length + bodyBytes.Length];

            // The three copies place header, mark and body back to back; each offset is the sum of
            // the lengths copied before it.
            System.Buffer.BlockCopy(payloadA, 0, returnValue, 0, payloadA.Length);
            System.Buffer.BlockCopy(BomUtf8, 0, returnValue, payloadA.Length, BomUtf8.Length);
            System.Buffer.BlockCopy(bodyBytes, 0, returnValue, payloadA.Length + BomUtf8.Length, bodyBytes.Length);
            return returnValue;
        }
    }
}
