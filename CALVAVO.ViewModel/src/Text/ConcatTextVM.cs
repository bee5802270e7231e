using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CALVAVO.ViewModel.Text
{
    /// <summary>
    /// Joins texts with a separator, each translated in the same culture, e.g. "A, B, C".
    /// </summary>
    public class ConcatTextVM : TextVM
    {
        public ConcatTextVM( IEnumerable<TextVM> parts, TextVM separator )
        {
            // The parts are copied, so later changes to the passed sequence do not show. A null
            // sequence throws here.
            _parts = parts.ToArray();
            _separator = separator;
        }

        public override string Translate( CultureInfo culture )
        {
            // A null separator joins the parts with nothing between them.
            string separator = _separator == null ? string.Empty : _separator.Translate( culture );
            return string.Join( separator, _parts.Select( p => p.Translate( culture ) ) );
        }

        public override string ToString()
        {
            return Translate( CultureInfo.CurrentCulture );
        }

        private readonly TextVM[] _parts;
        private readonly TextVM _separator;

        public override bool Equals( object obj )
        {
            var other = obj as ConcatTextVM;
            return other != null && other.GetType() == this.GetType()
                && other._separator == _separator && other._parts.SequenceEqual( _parts );
        }

        public override int GetHashCode()
        {
            // The separator is left out of the hash, so texts that differ only in their separator
            // get the same hash.
            int hash = 8845;
            foreach( var part in _parts )
            {
                hash = hash * 23 + part.GetHashCode();
            }
            return hash;
        }
    }
}
