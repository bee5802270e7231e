/*
 * Immutable axis-aligned rectangle given by its left and top edges plus width and height, with no
 * rounding or checks on the values, so negative sizes are kept as given. Equality compares all
 * four fields exactly, and Equals defers to the == operator so both agree.
 */
using System;

namespace CALVAVO.Common.Geometry
{
    public struct Rect
    {
        private readonly double _left;
        private readonly double _top;
        private readonly double _width;
        private readonly double _height;

        public Rect(double left, double top, double width, double height)
        {
            _left = left;
            _top = top;
            _width = width;
            _height = height;
        }

        public double Left
        {
            get
            {
                return _left;
            }
        }

        public double Top
        {
            get
            {
                return _top;
            }
        }

        public double Width
        {
            get
            {
                return _width;
            }
        }

        public double Height
        {
            get
            {
                return _height;
            }
        }

        public Point Center
        {
            get
            {
                // The center is built through Point, so it is rounded to three decimals; Rect(10,
                // 20, 5, 3) gives (12.5, 21.5).
                return new Point(Left + (Width / 2.0), Top + (Height / 2.0));
            }
        }

        public override string ToString()
        {
            // base.ToString() on a struct yields the type's full name, so the output reads as that
            // name followed by left, top, width and height.
            return String.Format("{0}({1},{2},{3},{4})", base.ToString(), _left, _top, _width, _height);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj) || GetType() != obj.GetType()) return false;
            var rectangle = (Rect)obj;
            return this == rectangle;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((((((1217 * 23) + _left.GetHashCode()) * 23) + _top.GetHashCode()) * 23) + _width.GetHashCode()) * 23 + _height.GetHashCode();
            }
        }

        public static bool operator == (Rect a, Rect b)
        {
            return a.Top == b.Top && a.Left == b.Left && a.Width == b.Width && a.Height == b.Height;
        }

        public static bool operator !=(Rect a, Rect b)
        {
            return !(a ==b);
        }
    }
}
