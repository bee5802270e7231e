/*
 * Abstract description of a client connection: its stream and client type.
 */
namespace CALVAVO.GaldeNo
{
    public abstract class ClientInstance
    {
        public abstract TCPStreamType StreamType { get; }

        public abstract ClientType Type { get; }
    }
}
