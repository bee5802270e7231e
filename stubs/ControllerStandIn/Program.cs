// Stand-in for the safety controller device: the program that runs it (see Controller.cs).
using System;
using System.Net;
using System.Reflection;
using System.Threading;

namespace ControllerStandIn
{
    public static class Program
    {
        const string USAGE = "usage: ControllerStandIn.exe [--port N] [--serial /dev/ttyUSB9] [--discovery-port N|-1]\n"
            + "       [--bind IP] [--reply-to IP:PORT] [--cert file.pfx [--cert-password P]] [--address N] [--password PW]\n"
            + "       [--protocol N] [--model N] [--expansion N,N,...] [--quiet]";

        public static int Main(string[] args)
        {
            var c = new Controller { Log = Console.Out };
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string a = args[i];
                    Func<string> next = () => args[++i];
                    switch (a)
                    {
                        case "--port": c.Port = int.Parse(next()); break;
                        case "--serial": c.SerialPath = next(); break;
                        case "--discovery-port": c.DiscoveryPort = int.Parse(next()); break;
                        case "--bind": c.BindAddress = IPAddress.Parse(next()); break;
                        case "--reply-to":
                            string[] ep = next().Split(':');
                            c.DiscoveryReplyTo = new IPEndPoint(IPAddress.Parse(ep[0]), int.Parse(ep[1]));
                            break;
                        case "--cert": c.CertificatePath = next(); break;
                        case "--cert-password": c.CertificatePassword = next(); break;
                        case "--address": c.State.Address = byte.Parse(next()); break;
                        case "--password": c.State.Passwords[0] = DeviceState.Pw(next()); break;
                        case "--protocol": c.Device.ProtocolId = uint.Parse(next()); break;
                        case "--model": c.Device.ModelCode = byte.Parse(next()); break;
                        case "--expansion":
                            foreach (string m in next().Split(','))
                                c.Device.ExpansionModules.Add(byte.Parse(m));
                            break;
                        case "--quiet": c.Log = null; break;
                        default:
                            Console.Error.WriteLine(USAGE);
                            return 2;
                    }
                }
            }
            catch (Exception)
            {
                Console.Error.WriteLine(USAGE);
                return 2;
            }
            Console.WriteLine("Controller stand-in (not the real device)");
            c.Start();
            Console.WriteLine("running; stop it with Ctrl-C or kill");
            var stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stopped.Set(); };
            WaitForTermSignal(stopped);
            stopped.WaitOne();
            c.Stop();
            return 0;
        }

        /// <summary>
        /// Under Mono, SIGTERM (kill) also stops the stand-in cleanly, so the serial link is removed.
        /// Mono.Posix ships with Mono; it is reached by reflection to build against the reference
        /// assemblies.
        /// </summary>
        static void WaitForTermSignal(ManualResetEvent stopped)
        {
            if (Type.GetType("Mono.Runtime") == null)
                return;
            var posix = Assembly.Load("Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            Type signal = posix.GetType("Mono.Unix.UnixSignal");
            object term = Activator.CreateInstance(signal, Enum.Parse(posix.GetType("Mono.Unix.Native.Signum"), "SIGTERM"));
            var all = Array.CreateInstance(signal, 1);
            all.SetValue(term, 0);
            MethodInfo waitAny = signal.GetMethod("WaitAny", new[] { all.GetType() });
            new Thread(() => { waitAny.Invoke(null, new object[] { all }); stopped.Set(); }) { IsBackground = true }.Start();
        }
    }
}
