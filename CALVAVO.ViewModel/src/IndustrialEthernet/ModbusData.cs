namespace CALVAVO.ViewModel.IndustrialEthernet
{
    /// <summary>
    /// A virtual status output slot in the ModbusVM table.
    /// </summary>
    public class ModbusData : ProtocolDataRowVM
    {
        public ModbusData(ModbusVM parent, int index)
            : base(parent, index)
        {
        }
    }
}
