
/*
 * Defines a fixed row labelled Actuation Code for the virtual reset list. It derives from
 * VirtualResetVM and overrides each control, feedback and number property with a constant string,
 * so none of the values shown depend on the parent or on the null base argument.
 */
namespace CALVAVO.ViewModel.IndustrialEthernet
{
    public class VirtualResetActuationCodeRowVM : VirtualResetVM
    {
        /// <summary>
        /// Only the parent is passed on, with null as the base's second argument.
        /// </summary>
        public VirtualResetActuationCodeRowVM(VirtualInputsVM parent)
            : base(parent, null)
        { }

        public override string EIPAss_Ctrl
        {
            get { return "10"; }
        }

        public override string EIPAss_Feedback
        {
            get { return "34"; }
        }

        public override string EIPExp_Ctrl
        {
            // The control and feedback properties return the same range text, written from the
            // high bit down to the low bit.
            get { return "1:b15-b0"; }
        }

        public override string EIPExp_Feedback
        {
            get { return "1:b15-b0"; }
        }

        public override string Modbus_Ctrl3x4x
        {
            get { return "19"; }
        }

        /// <summary>
        /// Both discrete properties stay empty while both 3x4x properties return values.
        /// </summary>
        public override string Modbus_CtrlDiscrete
        {
            get { return ""; }
        }

        public override string Modbus_Feedback3x4x
        {
            get { return "22"; }
        }

        public override string Modbus_FeedbackDiscrete
        {
            get { return ""; }
        }

        public override string PCCC_Ctrl
        {
            get { return "18"; }
        }

        public override string PCCC_Feedback
        {
            get { return "21"; }
        }

        /// <summary>
        /// Returns a label where other reset rows would give a number.
        /// </summary>
        public override string VirtualResetNumber
        {
            get { return "Actuation Code"; }
        }
    }
}
