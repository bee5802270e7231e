namespace CALVAVO.Model.Element
{
    /// <summary>
    /// A non-safety input driven by a bit of the industrial-Ethernet data instead of terminals.
    /// </summary>
    public abstract class VirtualNonSafetyInput : Input
    {
        protected VirtualNonSafetyInput(ElementType type, Property.Owner initialProperties)
            : base(type, CategoryType.VIRTUAL_NON_SAFETY_INPUT, initialProperties)
        {
        }

        /// <summary>
        /// Whether the network must send an actuation code to operate this input.
        /// </summary>
        public abstract bool RequiresActuationCode { get; }
    }
}
