namespace CALVAVO.Model.Property.TextStrings
{
    /// <summary>
    /// Name of an element. DefaultPrefix is the stem new names are numbered from, such as "ES"
    /// for ES1, ES2 and so on.
    /// </summary>
    public class Name : TextString
    {
        private readonly string _DefaultPrefix;

        public Name(string defaultPrefix, int minimumLength, int maximumLength)
            : base(PropertyType.TEXT_STRING_NAME, defaultPrefix, minimumLength, maximumLength)
        {
            _DefaultPrefix = defaultPrefix;
        }

        public string DefaultPrefix { get { return _DefaultPrefix; } }

        public override Base CreateCopy()
        {
            return new Name(_DefaultPrefix, this.MinimumLength, this.MaximumLength) { _Value = this._Value };
        }
    }
}
