/*
 * Represents a 2D point whose coordinates are rounded to three decimal places on construction, so
 * points that differ only beyond the third decimal compare equal and hash alike. It also picks the
 * extreme of two points in each direction and converts to and from System.Windows.Point. When
 * deciding which point is above, it treats Y as growing downward.
 */
using System;
using System.Diagnostics;

namespace CALVAVO.Common.Geometry
{
    public struct Point
    {
        public readonly double _x;
        public readonly double _y;

        public Point(double x, double y)
        {
            // Rounding here is what lets == and Equals compare doubles exactly; for example
            // 1.23456 is stored as 1.235.
            _x = Math.Round(x, 3);
            _y = Math.Round(y, 3);
        }

        public static Point Create(double x, double y)
        {
            return new Point(x, y);
        }

        public double X
        {
            [DebuggerStepThrough]
            get
            {
                return _x;
            }
        }

        public double Y
        {
            get
            {
                return _y;
            }
        }

        public Point Offset(double xOffset, double yOffset)
        {
            return new Point(X + xOffset, Y + yOffset);
        }

        public override string ToString()
        {
            return string.Format("({0},{1})", X, Y);
        }

        /// <summary>
        /// Smaller X wins; on equal X the smaller Y wins, and if both coordinates match b is
        /// returned.
        /// </summary>
        public static Point LeftMost(Point a, Point b)
        {
            if (a.X < b.X)
            {
                return a;
            }
            else if (a.X > b.X)
            {
                return b;
            }
            if (a.Y < b.Y)
            {
                return a;    // a above b
            }
            return b;   // b above a
        }

        public static Point RightMost(Point a, Point b)
        {
            // Returns whichever point LeftMost did not pick, so the two methods split a pair
            // between them.
            if (LeftMost(a,b) == a)
            {
                return b;
            }
            return a;
        }

        /// <summary>
        /// Smaller Y wins, with ties on Y broken by smaller X; identical points return b.
        /// </summary>
        public static Point TopMost(Point a, Point b)
        {
            if (a.Y < b.Y)
            {
                return a;
            }
            else if (a.Y > b.Y)
            {
                return b;
            }
            if (a.X < b.X)
            {
                return a;
            }
            return b;
        }

        public static Point BottomMost(Point a, Point b)
        {
            if (TopMost(a, b) == a)
            {
                return b;
            }
            return a;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj) || GetType() != obj.GetType()) return false;
            var p = (Point)obj;
            return X == p.X && Y == p.Y;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (((1722 * 23) + _x.GetHashCode()) * 23) + _y.GetHashCode();
            }
        }

        public static explicit operator Point(System.Windows.Point winPoint)
        {
            // Goes through the rounding constructor, so a round trip through System.Windows.Point
            // can lose precision past three decimals.
            return new Point(winPoint.X, winPoint.Y);
        }

        public static explicit operator System.Windows.Point(Point point)
        {
            return new System.Windows.Point(point.X, point.Y);
        }

        public static bool operator == (Point a, Point b)
        {
            return (a.X == b.X) && (a.Y == b.Y);
        }
        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }
    }
}
