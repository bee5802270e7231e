namespace CALVAVO.ViewModel.IndustrialEthernet
{
    /// <summary>
    /// A virtual status output slot in the PCCCVM table.
    /// </summary>
    public class PCCCData : ProtocolDataRowVM
    {
        public PCCCData(PCCCVM parent, int index)
            : base(parent, index)
        {
        }
    }
}
