/*
 * Requests the extended bit-array snapshot with command 0x82; all request building and decoding is
 * inherited from CommandDSBEBase.
 */
namespace CALVAVO.GaldeNo
{
    public class CommandDSBE : CommandDSBEBase
    {
        public static readonly byte COMMAND_ID = 0x82;

        public static readonly ushort EXPECTED_DATA_SIZE = 175;

        public CommandDSBE()
            :base(COMMAND_ID, EXPECTED_DATA_SIZE)
        { }
    }
}
