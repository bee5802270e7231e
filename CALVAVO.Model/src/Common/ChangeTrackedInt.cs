namespace CALVAVO.Model.Common
{
    public class ChangeTrackedInt : ChangeTrackedValue
    {
        private int _Value;

        /// <summary>
        /// Initializes a new instance of the ChangeTrackedInt.
        /// </summary>
        /// <param name="valueID">string literal</param>
        /// <param name="initialValue">initial integer value, default = 0</param>
        public ChangeTrackedInt(string valueID, int initialValue = 0) : base(valueID)
        {
            // The initial value does not mark the value as changed.
            _Value = initialValue;
        }

        /// <summary>
        /// Property of the ChangeTrackedInt.
        /// </summary>
        public int Value {
            get { return _Value; }
            set
            {
                // Assigning the current value leaves Changed as it was.
                if (value != _Value)
                {
                    _Value = value;
                    Changed = true;
                }
            }
        }
    }
}
