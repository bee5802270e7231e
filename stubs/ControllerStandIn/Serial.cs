// Stand-in for the safety controller device: its serial side (see Controller.cs). The device's USB
// virtual COM port is stood in for by a pseudo-terminal pair in raw mode; a link with a
// /dev/ttyUSB-style name points at the slave, so SerialPort.GetPortNames() lists it.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace ControllerStandIn
{
    public partial class Controller
    {
        const int O_RDWR = 2;
        const int O_NOCTTY = 0x100;
        const short POLLIN = 1;

        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern int ptsname_r(int fd, byte[] buffer, IntPtr length);
        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern int poll(ref PollFd fds, uint count, int timeoutMs);
        [DllImport("libc", SetLastError = true)] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int tcsetattr(int fd, int when, byte[] termios);
        [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int symlink(string target, string link);
        [DllImport("libc", SetLastError = true)] static extern int unlink(string path);

        [StructLayout(LayoutKind.Sequential)]
        struct PollFd
        {
            public int Fd;
            public short Events;
            public short Revents;
        }

        void StartSerial()
        {
            int master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("posix_openpt failed: errno " + Marshal.GetLastWin32Error());
            var name = new byte[128];
            ptsname_r(master, name, (IntPtr)name.Length);
            string slave = Encoding.ASCII.GetString(name).TrimEnd('\0');
            // Holding the slave open keeps the master readable while no client has the port open.
            int held = open(slave, O_RDWR | O_NOCTTY);
            var termios = new byte[256];
            tcgetattr(held, termios);
            cfmakeraw(termios);
            tcsetattr(held, 0, termios);
            unlink(SerialPath);
            if (symlink(slave, SerialPath) != 0)
                throw new IOException($"symlink {SerialPath} -> {slave} failed: errno {Marshal.GetLastWin32Error()}");
            SerialPortName = SerialPath;
            string link = SerialPath;
            OnStop(() => unlink(link));
            Background(() =>
            {
                try
                {
                    Serve(new PtyStream(this, master), "serial " + slave);
                }
                finally
                {
                    close(held);
                    close(master);
                }
            });
        }

        /// <summary>
        /// The pty master as a stream; Read waits in short polls so that Stop ends it.
        /// </summary>
        class PtyStream : Stream
        {
            readonly Controller _Owner;
            readonly int _Fd;

            public PtyStream(Controller owner, int fd)
            {
                _Owner = owner;
                _Fd = fd;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                var chunk = new byte[count];
                while (_Owner._Running)
                {
                    var p = new PollFd { Fd = _Fd, Events = POLLIN };
                    if (poll(ref p, 1, 200) <= 0 || (p.Revents & POLLIN) == 0)
                    {
                        if (p.Revents != 0)
                            System.Threading.Thread.Sleep(200);     // hang-up: wait for a new opener
                        continue;
                    }
                    int n = (int)read(_Fd, chunk, (IntPtr)count);
                    if (n > 0)
                    {
                        Array.Copy(chunk, 0, buffer, offset, n);
                        return n;
                    }
                }
                return 0;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                var chunk = new byte[count];
                Array.Copy(buffer, offset, chunk, 0, count);
                int done = 0;
                while (done < count)
                {
                    if (done > 0)
                        Array.Copy(chunk, done, chunk, 0, count - done);
                    int n = (int)write(_Fd, chunk, (IntPtr)(count - done));
                    if (n <= 0)
                        throw new IOException("pty write failed: errno " + Marshal.GetLastWin32Error());
                    done += n;
                }
            }

            public override void Flush() { }
            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }
    }
}
