using System.Globalization;
using CALVAVO.Language;

namespace CALVAVO.ViewModel.Text
{
    /// <summary>
    /// Text looked up by its key in the translation of the requested culture.
    /// </summary>
    public class KeyTextVM : TextVM
    {
        public KeyTextVM( TextKey textKey )
        {
            _textKey = textKey;
        }

        public TextKey TextKey
        {
            get { return _textKey; }
        }

        public override string Translate( CultureInfo culture )
        {
            // A culture without a translation of its own reads the English text.
            Translation translation = culture == null ? null : Translations.Current[culture];
            return ( translation ?? Translations.Current.English )[_textKey];
        }

        public override string ToString()
        {
            return Translate( CultureInfo.CurrentCulture );
        }

        private readonly TextKey _textKey;

        public override bool Equals( object obj )
        {
            var other = obj as KeyTextVM;
            return other != null && other.GetType() == this.GetType() && other._textKey == _textKey;
        }

        public override int GetHashCode()
        {
            return unchecked( 8845 * 29 ) + _textKey.GetHashCode();
        }
    }
}
