// STAND-IN: this program stands in for the expandable safety controller (the device the desktop
// program configures), which can't be had here. It speaks the device's binary frame protocol
// (F4 | ADDR | CMD | LEN | DATA | CK, CK = ~16-bit sum) over plain TCP and over TLS (SslStream)
// on one port, 63752, and over a pseudo-terminal that stands for the USB virtual COM port,
// and answers the UDP discovery request (port 63754). Every reply is computed from the state it
// keeps (DeviceState): what is written is what is read back. It checks passwords against the
// passwords it stores, like the device; it knows no factory or corporate password.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace ControllerStandIn
{
    public partial class Controller : IDisposable
    {
        public const byte SOH = 0xF4;
        public const byte WILDCARD_ADDRESS = 0x2A;

        /// <summary>TCP port, plain and TLS (the program dials 63752); 0 picks a free one.</summary>
        public int Port = 63752;
        /// <summary>Link to the pty slave, e.g. /dev/ttyUSB9; null or empty disables the serial side.</summary>
        public string SerialPath;
        /// <summary>UDP discovery port; -1 disables discovery.</summary>
        public int DiscoveryPort = 63754;
        /// <summary>Where discovery replies go: the client listens on this port on every address.</summary>
        public IPEndPoint DiscoveryReplyTo = new IPEndPoint(IPAddress.Parse("127.255.255.255"), 63754);
        public IPAddress BindAddress = IPAddress.Loopback;
        /// <summary>A PKCS#12 file for the TLS side; without one the stand-in makes a self-signed certificate.</summary>
        public string CertificatePath;
        public string CertificatePassword = "";
        /// <summary>Where to report what it does; null for silence.</summary>
        public TextWriter Log;

        public readonly DeviceDescription Device = new DeviceDescription();
        public readonly DeviceState State = new DeviceState();

        /// <summary>The serial port name a client opens (the link), once started.</summary>
        public string SerialPortName { get; private set; }

        readonly List<Action> _Stops = new List<Action>();
        readonly ConcurrentDictionary<string, Stream> _Sessions = new ConcurrentDictionary<string, Stream>();
        X509Certificate2 _Certificate;
        volatile bool _Running;

        public Controller()
        {
            BuildTable();
        }

        public void Start()
        {
            _Running = true;
            var tcp = Listen(Port);
            Port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            Say($"TCP      {BindAddress}:{Port} (plain or TLS)");
            AcceptLoop(tcp);
            if (!string.IsNullOrEmpty(SerialPath))
            {
                StartSerial();
                Say($"serial   {SerialPortName}");
            }
            if (DiscoveryPort >= 0)
            {
                StartDiscovery();
                Say($"UDP      {BindAddress}:{DiscoveryPort} (discovery; replies to {DiscoveryReplyTo})");
            }
        }

        public void Stop()
        {
            _Running = false;
            lock (_Stops)
            {
                foreach (var stop in _Stops)
                {
                    try { stop(); } catch (Exception) { }
                }
                _Stops.Clear();
            }
        }

        public void Dispose() => Stop();

        void OnStop(Action stop)
        {
            lock (_Stops)
            {
                _Stops.Add(stop);
            }
        }

        void Say(string text)
        {
            var log = Log;
            if (log != null)
            {
                lock (log)
                {
                    log.WriteLine(text);
                    log.Flush();
                }
            }
        }

        static void Background(ThreadStart run)
        {
            new Thread(run) { IsBackground = true }.Start();
        }

        TcpListener Listen(int port)
        {
            var listener = new TcpListener(BindAddress, port);
            listener.Start();
            OnStop(listener.Stop);
            return listener;
        }

        void AcceptLoop(TcpListener listener)
        {
            Background(() =>
            {
                while (_Running)
                {
                    TcpClient client;
                    try
                    {
                        client = listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    client.NoDelay = true;
                    OnStop(client.Close);
                    Background(() => ServeClient(client));
                }
            });
        }

        void ServeClient(TcpClient client)
        {
            string peer = client.Client.RemoteEndPoint.ToString();
            try
            {
                Stream stream = client.GetStream();
                var first = new byte[1];
                if (client.Client.Receive(first, 0, 1, SocketFlags.Peek) == 1 && first[0] == 0x16)    // a TLS handshake record; frames start with F4
                {
                    peer += " (TLS)";
                    var ssl = new SslStream(stream, false);
                    ssl.AuthenticateAsServer(Certificate, false, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
                    stream = ssl;
                }
                Say($"connected {peer}");
                Serve(stream, peer);
            }
            catch (Exception e)
            {
                Say($"{peer}: {e.GetType().Name}: {e.Message}");
            }
            finally
            {
                client.Close();
                Say($"closed   {peer}");
            }
        }

        /// <summary>
        /// Reads frames from the stream and writes each reply in a single write, until the stream ends.
        /// </summary>
        void Serve(Stream stream, string peer)
        {
            _Sessions[peer] = stream;
            try
            {
                var frame = new byte[5 + 0xFFFF + 2];
                while (_Running)
                {
                    if (!ReadExactly(stream, frame, 0, 1))
                        return;
                    if (frame[0] != SOH)
                        continue;
                    if (!ReadExactly(stream, frame, 1, 4))
                        return;
                    int length = frame[3] | frame[4] << 8;
                    if (!ReadExactly(stream, frame, 5, length + 2))
                        return;
                    byte[] reply = Process(frame, 7 + length, peer);
                    if (reply != null)
                    {
                        stream.Write(reply, 0, reply.Length);
                        stream.Flush();
                    }
                }
            }
            finally
            {
                Stream gone;
                _Sessions.TryRemove(peer, out gone);
            }
        }

        static bool ReadExactly(Stream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = stream.Read(buffer, offset, count);
                if (n <= 0)
                    return false;
                offset += n;
                count -= n;
            }
            return true;
        }

        public static ushort Checksum(byte[] buffer, int count)
        {
            ushort sum = 0;
            for (int i = 0; i < count; i++)
                sum += buffer[i];
            return (ushort)~sum;
        }

        /// <summary>
        /// Answers one request frame: null when the frame is not for this device (bad checksum,
        /// other address, unknown command), else the whole reply frame.
        /// </summary>
        public byte[] Process(byte[] frame, int length, string peer = "")
        {
            if (length < 7 || frame[0] != SOH || (frame[3] | frame[4] << 8) != length - 7)
                return null;
            ushort ck = Checksum(frame, length - 2);
            if (frame[length - 2] != (byte)ck || frame[length - 1] != (byte)(ck >> 8))
            {
                Say($"{peer}: bad checksum, ignored");
                return null;
            }
            byte address = frame[1];
            byte command = frame[2];
            Entry entry;
            if (!_Table.TryGetValue(command, out entry))
            {
                Say($"{peer}: unknown command {command:X2}, ignored");
                return null;
            }
            lock (State)
            {
                if (address != State.Address && !(address == WILDCARD_ADDRESS && command == 0x3E))
                    return null;
                var data = new MemoryStream();
                var w = new BinaryWriter(data);
                try
                {
                    entry.Run(new BinaryReader(new MemoryStream(frame, 5, length - 7)), w);
                }
                catch (EndOfStreamException)
                {
                    data.SetLength(0);
                    w.Write(ILLEGAL_DATA_VALUE);    // request too short
                }
                w.Flush();
                data.SetLength(entry.Size);         // pads an error code alone with zeros
                byte[] reply = new byte[7 + entry.Size];
                reply[0] = SOH;
                reply[1] = State.Address;
                reply[2] = command;
                reply[3] = (byte)entry.Size;
                reply[4] = (byte)(entry.Size >> 8);
                data.ToArray().CopyTo(reply, 5);
                ushort sum = Checksum(reply, reply.Length - 2);
                reply[reply.Length - 2] = (byte)sum;
                reply[reply.Length - 1] = (byte)(sum >> 8);
                if (command != 0x3E)
                    Say($"{peer}: {entry.Name} -> {BitConverter.ToString(reply, 5, Math.Min((int)entry.Size, 8))}{(entry.Size > 8 ? "..." : "")}");
                return reply;
            }
        }

        /// <summary>The TLS side's certificate, loaded or made on first use (making one takes a few seconds under Mono).</summary>
        public X509Certificate2 Certificate
        {
            get
            {
                lock (_Stops)
                {
                    return _Certificate ?? (_Certificate = LoadOrMakeCertificate());
                }
            }
        }

        X509Certificate2 LoadOrMakeCertificate()
        {
            if (!string.IsNullOrEmpty(CertificatePath))
                return new X509Certificate2(CertificatePath, CertificatePassword, X509KeyStorageFlags.Exportable);
            byte[] pkcs12 = Type.GetType("Mono.Runtime") != null ? SelfSignedWithMono() : SelfSignedWithFramework();
            return new X509Certificate2(pkcs12, "standin", X509KeyStorageFlags.Exportable);
        }

        /// <summary>
        /// A self-signed certificate with its key as PKCS#12, made by CertificateRequest (.NET
        /// Framework 4.7.2 and later; Mono lacks it).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static byte[] SelfSignedWithFramework()
        {
            using (var rsa = RSA.Create(2048))
            {
                var request = new CertificateRequest("CN=ControllerStandIn", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                using (var made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5)))
                {
                    return made.Export(X509ContentType.Pkcs12, "standin");
                }
            }
        }

        /// <summary>
        /// The same made with Mono.Security (shipped with Mono), reached by reflection so that the
        /// stand-in builds against the .NET Framework reference assemblies.
        /// </summary>
        static byte[] SelfSignedWithMono()
        {
            var asm = Assembly.Load("Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            var key = new RSACryptoServiceProvider(2048);
            object builder = Activator.CreateInstance(asm.GetType("Mono.Security.X509.X509CertificateBuilder"), (byte)3);
            Action<string, object> set = (name, value) => builder.GetType().GetProperty(name).SetValue(builder, value);
            set("SerialNumber", Guid.NewGuid().ToByteArray());
            set("IssuerName", "CN=ControllerStandIn");
            set("SubjectName", "CN=ControllerStandIn");
            set("NotBefore", DateTime.UtcNow.AddDays(-1));
            set("NotAfter", DateTime.UtcNow.AddYears(5));
            set("SubjectPublicKey", key);
            set("Hash", "SHA256");
            var der = (byte[])builder.GetType().GetMethod("Sign", new[] { typeof(AsymmetricAlgorithm) }).Invoke(builder, new object[] { key });
            Type pkcs12Type = asm.GetType("Mono.Security.X509.PKCS12");
            object pkcs12 = Activator.CreateInstance(pkcs12Type);
            pkcs12Type.GetProperty("Password").SetValue(pkcs12, "standin");
            Type monoCertificate = asm.GetType("Mono.Security.X509.X509Certificate");
            pkcs12Type.GetMethod("AddCertificate", new[] { monoCertificate }).Invoke(pkcs12, new[] { Activator.CreateInstance(monoCertificate, der) });
            pkcs12Type.GetMethod("AddPkcs8ShroudedKeyBag", new[] { typeof(AsymmetricAlgorithm) }).Invoke(pkcs12, new object[] { key });
            return (byte[])pkcs12Type.GetMethod("GetBytes", Type.EmptyTypes).Invoke(pkcs12, null);
        }
    }
}
