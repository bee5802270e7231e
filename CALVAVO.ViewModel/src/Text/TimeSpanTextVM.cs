using System;
using System.Globalization;

namespace CALVAVO.ViewModel.Text
{
    /// <summary>
    /// A time span as text. With scaleUnit, spans of a second or more show in seconds
    /// ("2.5 s") and shorter ones in milliseconds ("150 ms"); without it every span shows in
    /// milliseconds ("2500 ms"). The number follows the culture's format.
    /// </summary>
    public class TimeSpanTextVM : TextVM
    {
        public TimeSpanTextVM( TimeSpan value, bool scaleUnit = true )
        {
            _value = value;
            _scaleUnit = scaleUnit;
        }

        public TimeSpan Value
        {
            get { return _value; }
        }

        public override string Translate( CultureInfo culture )
        {
            if( _scaleUnit && _value.TotalSeconds >= 1 )
            {
                return _value.TotalSeconds.ToString( "0.###", culture ) + " s";
            }
            return _value.TotalMilliseconds.ToString( "0.###", culture ) + " ms";
        }

        public override string ToString()
        {
            return Translate( CultureInfo.CurrentCulture );
        }

        private readonly TimeSpan _value;
        private readonly bool _scaleUnit;

        public override bool Equals( object obj )
        {
            var other = obj as TimeSpanTextVM;
            return other != null && other.GetType() == this.GetType()
                && other._value == _value && other._scaleUnit == _scaleUnit;
        }

        public override int GetHashCode()
        {
            return unchecked( 8845 * 31 ) + _value.GetHashCode();
        }
    }
}
