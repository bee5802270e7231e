/*
 * Two enums, monitored or non-monitored system reset and simultaneous or concurrent, each
 * defaulting to its zero member.
 */
namespace CALVAVO.Model
{
    public enum SystemResetType : int
    {
        SYSTEM_RESET_MONITORED = 0,
        SYSTEM_RESET_NON_MONITORED = 1
    }

    public enum SimultaneityType : int
    {
        SIMULTANEOUS = 0,
        CONCURRENT = 1,
    }
}
