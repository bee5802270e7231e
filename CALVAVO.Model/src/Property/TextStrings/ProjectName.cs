namespace CALVAVO.Model.Property.TextStrings
{
    /// <summary>
    /// Name of the project.
    /// </summary>
    public class ProjectName : TextString
    {
        public ProjectName(string initialValue, int minimumLength, int maximumLength)
            : base(PropertyType.TEXT_STRING_PROJECT_NAME, initialValue, minimumLength, maximumLength)
        {
        }

        public override Base CreateCopy()
        {
            // The current value is passed as the initial value; event handlers stay with the
            // original.
            return new ProjectName(this._Value, this.MinimumLength, this.MaximumLength);
        }
    }
}
