// Stand-in for the IntelHexFormatReader library (not served by the package registry): only the
// line parser that FirmwareBootFileReader calls. It parses one Intel-HEX record line
// (":LLAAAATT<data>CC") and checks its length and checksum.
using System;
using System.Globalization;
using IntelHexFormatReader.Model;

namespace IntelHexFormatReader
{
    public static class HexFileLineParser
    {
        /// <summary>
        /// Throws IOException for a line that is not a valid record.
        /// </summary>
        public static IntelHexRecord ParseLine(string line)
        {
            if (line == null)
                throw new System.IO.IOException("no record");
            line = line.Trim();
            if (line.Length < 11 || line[0] != ':' || (line.Length - 1) % 2 != 0)
                throw new System.IO.IOException("not an Intel-HEX record: " + line);

            var bytes = new byte[(line.Length - 1) / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(line.Substring(1 + 2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            int count = bytes[0];
            if (bytes.Length != count + 5)
                throw new System.IO.IOException("record length does not match its byte count: " + line);

            byte sum = 0;
            foreach (byte b in bytes)
                sum += b;
            if (sum != 0)
                throw new System.IO.IOException("record checksum wrong: " + line);

            if (bytes[3] > (byte)RecordType.StartLinearAddress)
                throw new System.IO.IOException("unknown record type: " + line);

            var data = new byte[count];
            Array.Copy(bytes, 4, data, 0, count);
            return new IntelHexRecord((RecordType)bytes[3], data);
        }
    }
}

namespace IntelHexFormatReader.Model
{
    public enum RecordType
    {
        Data = 0,
        EndOfFile = 1,
        ExtendedSegmentAddress = 2,
        StartSegmentAddress = 3,
        ExtendedLinearAddress = 4,
        StartLinearAddress = 5
    }

    public class IntelHexRecord
    {
        public IntelHexRecord(RecordType recordType, byte[] bytes)
        {
            RecordType = recordType;
            Bytes = bytes;
        }

        public RecordType RecordType { get; private set; }

        public byte[] Bytes { get; private set; }
    }
}
