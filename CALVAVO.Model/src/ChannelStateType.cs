/*
 * Connection lifecycle of a channel, from reservation through loss or abort.
 */
namespace CALVAVO.Model
{
  public enum ChannelStateType
  {
    RESERVED,

    CONNECTING,

    CONNECTING_FAILED,

    CONNECTED,

    DISCONNECTED,

    CONNECTION_LOST,

    CONNECTION_ABORTED
  }
}
