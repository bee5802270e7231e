namespace CALVAVO.Model.Services
{
    /// <summary>
    /// State and traffic of one communication channel, kept by the service that uses the channel.
    /// </summary>
    public class ChannelStatus
    {
        public ChannelStatus(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public ChannelStateType State { get; private set; }

        public bool IsTransmitting { get; private set; }

        public bool IsReceiving { get; private set; }

        public long BytesSent { get; private set; }

        public long BytesReceived { get; private set; }

        /// <summary>
        /// Bytes still to come in the transfer under way, as the caller last reported.
        /// </summary>
        public int BytesPending { get; private set; }

        public void SetConnected()
        {
            State = ChannelStateType.CONNECTED;
        }

        public void SetDisconnected(ChannelStateType state)
        {
            State = state;
            IsTransmitting = false;
            IsReceiving = false;
        }

        public void SetTXStarted(int bytes, int bytesPending)
        {
            IsTransmitting = true;
            BytesSent += bytes;
            BytesPending = bytesPending;
        }

        public void SetTXCompleted()
        {
            IsTransmitting = false;
        }

        public void SetRXBytesReceived(int bytes, int bytesPending)
        {
            IsReceiving = true;
            BytesReceived += bytes;
            BytesPending = bytesPending;
        }

        public void SetRXCompleted()
        {
            IsReceiving = false;
        }
    }
}
