namespace CALVAVO.Model
{
    /// <summary>
    /// CRC-32 (reflected polynomial 0xEDB88320, as used by zlib) over byte blocks. update_crc
    /// continues a running CRC, so a CRC can be built block by block: update_crc(update_crc(0, a),
    /// b) equals the CRC of a followed by b.
    /// </summary>
    public static class CrcOp
    {
        private static readonly uint[] _Table = CreateTable();

        private static uint[] CreateTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }

        /// <summary>
        /// Continues crc over the first len bytes of buf.
        /// </summary>
        public static uint update_crc(uint crc, byte[] buf, uint len)
        {
            uint c = crc ^ 0xFFFFFFFF;
            for (uint n = 0; n < len; n++)
            {
                c = _Table[(c ^ buf[n]) & 0xFF] ^ (c >> 8);
            }
            return c ^ 0xFFFFFFFF;
        }

        /// <summary>
        /// CRC of the whole buffer.
        /// </summary>
        public static uint Whole_crc(byte[] buf)
        {
            return update_crc(0, buf, (uint)buf.Length);
        }
    }
}
