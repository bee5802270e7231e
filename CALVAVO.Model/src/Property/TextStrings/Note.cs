namespace CALVAVO.Model.Property.TextStrings
{
    /// <summary>
    /// Free note text kept with the project. It starts empty.
    /// </summary>
    public class Note : TextString
    {
        public Note(int minimumLength, int maximumLength)
            : base(PropertyType.TEXT_STRING_NOTE, string.Empty, minimumLength, maximumLength)
        {
        }

        public override Base CreateCopy()
        {
            return new Note(this.MinimumLength, this.MaximumLength) { _Value = this._Value };
        }
    }
}
