using CALVAVO.GaldeNo;

namespace CALVAVO.Model.Services
{
    public class ClientInstanceFactory
    {
        /// <summary>
        /// Returns null for an unknown client type. Every LOWER_* stream type uses TLS; any other
        /// TCP stream type uses the plain TCP client.
        /// </summary>
        public static Client CreateClientInstance (ClientInstance instance)
        {
            Client client = null;

            switch (instance.Type)
            {
                case ClientType.USB:
                    client = new USBClient();
                    break;

                case ClientType.TCP:
                    if (instance.StreamType == TCPStreamType.LOWER_RAW || instance.StreamType == TCPStreamType.LOWER_ENCRYPT || instance.StreamType == TCPStreamType.LOWER_ENCRYPT_VALIDATE_ONLY || instance.StreamType == TCPStreamType.LOWER_SERVER_VALIDATE_ONLY)
                    {
                        client = new TLSClient();
                    }
                    else
                    {
                        client = new TCPClient();
                    }
                    break;
            }

            if (client != null)
            {
                // The client is bound to its instance settings before it is returned.
                client.Instance = instance;
            }

            return client;
        }
    }
}
