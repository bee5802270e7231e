namespace CALVAVO.Model.Property.TextStrings
{
    /// <summary>
    /// Name of the configuration held by the controller.
    /// </summary>
    public class ConfigurationName : TextString
    {
        public ConfigurationName(string initialValue, int minimumLength, int maximumLength)
            : base(PropertyType.TEXT_STRING_CONFIGURATION_NAME, initialValue, minimumLength, maximumLength)
        {
        }

        public override Base CreateCopy()
        {
            // The current value is passed as the initial value, and event handlers are not carried
            // over to the copy.
            return new ConfigurationName(this._Value, this.MinimumLength, this.MaximumLength);
        }
    }
}
