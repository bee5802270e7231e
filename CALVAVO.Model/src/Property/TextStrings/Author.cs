namespace CALVAVO.Model.Property.TextStrings
{
    /// <summary>
    /// Author of the project. It starts empty.
    /// </summary>
    public class Author : TextString
    {
        public Author(int minimumLength, int maximumLength)
            : base(PropertyType.TEXT_STRING_AUTHOR, string.Empty, minimumLength, maximumLength)
        {
        }

        public override Base CreateCopy()
        {
            // The field is set directly, so the copy raises no PropertyChanged and starts with no
            // handlers.
            return new Author(this.MinimumLength, this.MaximumLength) { _Value = this._Value };
        }
    }
}
