
/*
 * Provides a row for the virtual input list that holds no values. It derives from VirtualInputVM,
 * and every property it overrides returns an empty string.
 */
namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public class VirtualInputEmptyRowVM : VirtualInputVM
    {
        /// <summary>
        /// Only the parent is taken. The base constructor gets null as its second argument, and the
        /// getters below read neither.
        /// </summary>
        public VirtualInputEmptyRowVM(VirtualInputsVM parent)
            : base(parent, null)
        { }

        public override string EIPAss_Ctrl
        {
            get { return ""; }
        }

        public override string EIPExp_Ctrl
        {
            get { return ""; }
        }

        public override string Modbus_Ctrl3x4x
        {
            get { return ""; }
        }

        public override string Modbus_CtrlDiscrete
        {
            get { return ""; }
        }

        public override string PCCC_Ctrl
        {
            get { return ""; }
        }

        /// <summary>
        /// The number is blank too, so this row shows no input index.
        /// </summary>
        public override string VirtualInputNumber
        {
            get { return ""; }
        }
    }
}
