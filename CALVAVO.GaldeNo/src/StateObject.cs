using System.Text;
using System.Net.Sockets;

namespace CALVAVO.GaldeNo
{
    /// <summary>
    /// Per-connection state for asynchronous socket reads, holding the socket, its stream and a
    /// fixed 500-byte receive buffer.
    /// </summary>
    public class StateObject
    {
        // Client socket.
        public TcpClient workSocket = null;

        public NetworkStream stream = null;

        // Size of receive buffer.
        public const int BufferSize = 500;

        // Receive buffer.
        public byte[] buffer = new byte[BufferSize];

        // Received data string.
        public StringBuilder sb = new StringBuilder();
    }
}
