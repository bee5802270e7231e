namespace LORVATIA.Comm
{
    using System.Text;

    /// <summary>
    /// Helper class for building message packets.
    /// </summary>
    public class RequestBuilder
    {
        #region Public Members

        /// <summary>
        /// Constructor for creating a request builder object.
        /// </summary>
        /// <param name="messageCode">The message code that is to be sent to the controller.</param>
        public RequestBuilder(string messageCode)
        {
            // The code is kept here but nothing in this class reads it again; only the copy
            // appended to the packet reaches the controller.
            this.messageCode = messageCode;
            this.packetData = new StringBuilder();

            // there is no point to append the message code if it is null
            if (messageCode != null)
            {
                // A null code leaves the packet empty, so the first appended field becomes the
                // start of the packet.
                this.packetData.Append(messageCode);
            }
        }

        /// <summary>
        /// Appends a text to the message.
        /// </summary>
        /// <param name="text">The text to be appended.</param>
        public void AppendText(string text)
        {
            // Each value goes through EncodingScheme so that text, numbers and bytes all land in
            // the same character form inside one string packet.
            this.packetData.Append(EncodingScheme.GetString(text));
        }

        /// <summary>
        /// Appends a number to the message.
        /// </summary>
        /// <param name="number">The number to be appended as a string.</param>
        public void AppendNumber(uint number)
        {
            // The number is sent as text, not as binary; use AppendBytes(uint) for the four-byte
            // binary form.
            this.packetData.Append(EncodingScheme.GetString(number));
        }

        /// <summary>
        /// Appends raw bytes to the message.
        /// </summary>
        /// <param name="bytes">The bytes to be appended.</param>
        public void AppendBytes(byte[] bytes)
        {
            this.packetData.Append(EncodingScheme.GetString(bytes));
        }

        /// <summary>
        /// Appends raw bytes to the message. Bool field data usually represented as 2 nibbles per 1 byte so pack first then send.
        /// </summary>
        /// <param name="bytes">The bytes to be appended.</param>
        public void AppendPackedBytes(byte[] bytes)
        {
            // Use this instead of AppendBytes when each source byte holds only one nibble, so two
            // input bytes make one packed byte on the wire.
            this.packetData.Append(EncodingScheme.GetPackedString(bytes));
        }

        /// <summary>
        /// Appends raw bytes to the message.
        /// </summary>
        /// <param name="number">Word value.</param>
        public void AppendBytes(ushort number)
        {
            // create 2 bytes, least significant byte first
            var word = new byte[] { (byte)((number / 0x01) & 0xFF), (byte)((number / 0x100) & 0xFF) };
            // Example: 0x1234 is sent as bytes 0x34, 0x12.
            this.packetData.Append(EncodingScheme.GetString(word));
        }

        /// <summary>
        /// Appends raw bytes to the message.
        /// </summary>
        /// <param name="number">Doubleword value.</param>
        public void AppendBytes(uint number)
        {
            // create 4 bytes, least significant byte first
            var dword = new byte[] { (byte)((number / 0x01) & 0xFF), (byte)((number / 0x100) & 0xFF), (byte)((number / 0x10000) & 0xFF), (byte)((number / 0x1000000) & 0xFF) };
            // Example: 0x12345678 is sent as bytes 0x78, 0x56, 0x34, 0x12.
            this.packetData.Append(EncodingScheme.GetString(dword));
        }

        /// <summary>
        /// Appends a field separator to the message.
        /// </summary>
        public void AppendFieldSeparator()
        {
            // The separator is a plain comma added without encoding, so a comma produced by
            // encoded field data would not be told apart from it.
            this.packetData.Append(',');
        }

        /// <summary>
        /// Creates a string from the packet data.
        /// </summary>
        /// <returns>String representation of the packet data.</returns>
        public override string ToString()
        {
            // Returns the whole packet built so far; the builder can still be appended to and read
            // again.
            return this.packetData.ToString();
        }

        #endregion

        #region Non-Public Members

        /// <summary>
        /// Packet data.
        /// </summary>
        private StringBuilder packetData;

        /// <summary>
        /// Message code received in constructor.
        /// </summary>
        private string messageCode;

        #endregion
    }
}
