/*
 * Enumerates industrial network protocols, with NONE as the value for no protocol.
 */
namespace CALVAVO.ViewModel.Dialogs
{
    public enum ProtocolType
    {
        NONE,
        MODBUS,
        IP_ASSEMBLIES,
        IP_EXPLICIT_MSGS,
        PCCC,
        PROFINET,
        ETHERCAT
    }
}
