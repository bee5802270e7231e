/*
 * Wraps a fixed string as a TextVM that returns it unchanged for every culture and compares by
 * that string.
 */
using System.Globalization;

namespace CALVAVO.ViewModel.Text
{
    public class StringTextVM : TextVM
    {
        public StringTextVM( string text )
        {
            _text = text;
        }

        public override string Translate( CultureInfo culture )
        {
            return _text;
        }                  

        public override string ToString()
        {
            return Translate( CultureInfo.CurrentCulture );
        }

        private readonly string _text;

        /// <summary>
        /// Two instances are equal when their strings are equal under ordinal ==. Identical
        /// references and null operands are handled before any field is read.
        /// </summary>
        public static bool operator ==( StringTextVM a, StringTextVM b )
        {
            if( object.ReferenceEquals( a, b ) )
            {
                return true;
            }

            if( object.ReferenceEquals( a, null ) )
            {
                return false;
            }

            if( object.ReferenceEquals( b, null ) )
            {
                return false;
            }

            return ( a._text == b._text );
        }

        public static bool operator !=( StringTextVM a, StringTextVM b )
        {
            return !( a == b );
        }

        public override bool Equals( object obj )
        {
            var other = obj as StringTextVM;

            if( other == null )
            {
                return false;
            }

            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a plain StringTextVM.
            if( this.GetType() != other.GetType() )
            {
                return false;
            }

            return this == other;
        }

        public override int GetHashCode()
        {
            // Built only from _text, so equal texts give equal hashes, which matches ==. A null
            // _text would throw here.
            return unchecked( 8845 * 23 ) + _text.GetHashCode();
        }
    }
}
