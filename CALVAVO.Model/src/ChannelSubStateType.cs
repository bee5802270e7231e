/*
 * Finer transfer phase of a channel: idle, sending, receiving, completion or error.
 */
namespace CALVAVO.Model
{
  public enum ChannelSubStateType
  {
    IDLE,

    TRANSMITTING,

    TRANSMIT_COMPLETED,

    RECEIVING_BYTE_COUNT_KNOWN_STANDBY,

    RECEIVING_BYTE_COUNT_KNOWN,

    RECEIVING_BYTE_COUNT_UNKNOWN,

    RECEIVE_COMPLETED,

    ERROR_TRANSMIT,

    ERROR_RECEIVE,

    ERROR_NACK
  }
}
