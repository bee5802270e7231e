namespace CALVAVO.Model.Services
{
    /// <summary>
    /// Type byte of an XCC record; each record of a confirmed-configuration (.xcc) file holds one
    /// part of a BinaryProject. XCC_RECORD_ZERO marks a record that is none.
    /// </summary>
    public enum RecordType_t : byte
    {
        XCC_RECORD_ZERO = 0,
        XCC_RECORD_CONFIGURATION = 1,
        XCC_RECORD_NOTES = 2,
        XCC_RECORD_FLAGS = 3,
        XCC_RECORD_PASSWORDS = 4,
        XCC_RECORD_ETHERNET = 5,
        XCC_RECORD_FLEX_BLOCK = 6
    }
}
