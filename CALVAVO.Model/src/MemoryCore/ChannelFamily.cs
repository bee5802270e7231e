namespace CALVAVO.Model.MemoryCore
{
    public enum ChannelFamily
    {
        INDUSTRIAL_ETHERNET = 10,
        DATA_EXPORT_ASCII = 20
    }

    //  Depending on the Channel Data Scope Type, the start index of the Channel Record Data differs because it includes encapsulated Inspection and Tool IDs
    public enum ChannelDataScopeType
    {
        /// <summary>
        /// Scope values step by ten; only the inspection and tool levels carry embedded IDs that
        /// move the record start.
        /// </summary>
        CHANNEL_DATA_SCOPE_GLOBALS = 20,
        CHANNEL_DATA_SCOPE_DEVICE_SETTINGS = 30,
        CHANNEL_DATA_SCOPE_INSPECTION_LEVEL = 40,
        CHANNEL_DATA_SCOPE_TOOL_LEVEL = 50
    }
}
