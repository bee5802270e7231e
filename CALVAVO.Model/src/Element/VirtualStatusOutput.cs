namespace CALVAVO.Model.Element
{
    /// <summary>
    /// A status output reported over industrial Ethernet instead of on terminals.
    /// </summary>
    public abstract class VirtualStatusOutput : Base
    {
        protected VirtualStatusOutput(ElementType type, Property.Owner initialProperties)
            : base(type, CategoryType.VIRTUAL_STATUS_OUTPUT, 1, initialProperties)
        {
        }

        /// <summary>
        /// Virtual status outputs have no name property; they are called VSO1, VSO2 and so on
        /// after their number.
        /// </summary>
        public override string FullName
        {
            get
            {
                return (Properties.VirtualStatusOutputNumber != null)
                    ? DefaultPrefix.VirtualStatusOutput + (Properties.VirtualStatusOutputNumber.Value + 1).ToString()
                    : base.FullName;
            }
        }
    }
}
