namespace CALVAVO.Model.Common
{
    public class ChangeTrackedString : ChangeTrackedValue
    {
        private string _Value;

        /// <summary>
        /// Initializes a new instance of the ChangeTrackedString.
        /// </summary>
        /// <param name="valueID">string literal</param>
        /// <param name="initialValue">initial string value, default = empty</param>
        public ChangeTrackedString(string valueID, string initialValue = "") : base(valueID)
        {
            // The initial value does not set Changed; a caller may pass null here.
            _Value = initialValue;
        }

        /// <summary>
        /// Property of the ChangeTrackedString.
        /// </summary>
        public string Value {
            get { return _Value; }
            set
            {
                // String != compares contents, so an equal string, or null replacing null, leaves
                // Changed alone.
                if (value != _Value)
                {
                    _Value = value;
                    Changed = true;
                }
            }
        }
    }
}
