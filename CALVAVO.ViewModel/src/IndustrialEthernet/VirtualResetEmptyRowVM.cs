
/*
 * Provides a row for the virtual reset list that holds no values. It derives from VirtualResetVM
 * and overrides all eleven control, feedback and number properties to return empty strings.
 */
namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public class VirtualResetEmptyRowVM : VirtualResetVM
    {
        /// <summary>
        /// It has the same constructor shape as the other reset rows: the parent is passed on, with
        /// null as the base's second argument.
        /// </summary>
        public VirtualResetEmptyRowVM(VirtualInputsVM parent)
            : base(parent, null)
        { }

        public override string EIPAss_Ctrl
        {
            get { return ""; }
        }

        public override string EIPAss_Feedback
        {
            get { return ""; }
        }

        public override string EIPExp_Ctrl
        {
            get { return ""; }
        }

        public override string EIPExp_Feedback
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

        /// <summary>
        /// The feedback properties are blanked too, unlike the empty input row, which overrides
        /// only control properties.
        /// </summary>
        public override string Modbus_Feedback3x4x
        {
            get { return ""; }
        }

        public override string Modbus_FeedbackDiscrete
        {
            get { return ""; }
        }

        public override string PCCC_Ctrl
        {
            get { return ""; }
        }

        public override string PCCC_Feedback
        {
            get { return ""; }
        }

        /// <summary>
        /// It returns an empty string rather than null, like every other property here.
        /// </summary>
        public override string VirtualResetNumber
        {
            get { return ""; }
        }
    }
}
