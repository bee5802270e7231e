namespace CALVAVO.ViewModel.IndustrialEthernet
{
    /// <summary>
    /// A virtual status output slot in the EIPAssembliesVM table.
    /// </summary>
    public class EIPAssData : ProtocolDataRowVM
    {
        public EIPAssData(EIPAssembliesVM parent, int index)
            : base(parent, index)
        {
        }
    }
}
