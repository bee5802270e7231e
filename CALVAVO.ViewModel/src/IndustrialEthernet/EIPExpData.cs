namespace CALVAVO.ViewModel.IndustrialEthernet
{
    /// <summary>
    /// A virtual status output slot in the EIPExplicitVM table.
    /// </summary>
    public class EIPExpData : ProtocolDataRowVM
    {
        public EIPExpData(EIPExplicitVM parent, int index)
            : base(parent, index)
        {
        }
    }
}
