using System;
using System.Collections.Generic;

namespace CALVAVO.Common.Geometry
{
    /// <summary>
    /// A cell of a grid by row and column. On a Terrain the cell (r, c) sits at the pixel point
    /// (c, r) times PixelsPerRow, and a point belongs to the nearest cell.
    /// </summary>
    public struct Coordinate
    {
        private readonly int _row;
        private readonly int _column;

        public Coordinate(int row, int column)
        {
            _row = row;
            _column = column;
        }

        /// <summary>
        /// e.g. (25, 14) at 10 pixels per row is row 1, column 3 (halves round away from zero).
        /// </summary>
        public Coordinate(Point point, Terrain terrain)
            : this((int)Math.Round(point.Y / terrain.PixelsPerRow, MidpointRounding.AwayFromZero),
                   (int)Math.Round(point.X / terrain.PixelsPerRow, MidpointRounding.AwayFromZero))
        {
        }

        public int Row
        {
            get
            {
                return _row;
            }
        }

        public int Column
        {
            get
            {
                return _column;
            }
        }

        public Point Center(Terrain terrain)
        {
            return new Point(_column * terrain.PixelsPerRow, _row * terrain.PixelsPerRow);
        }

        public Coordinate Move(int rowOffset, int columnOffset)
        {
            return new Coordinate(_row + rowOffset, _column + columnOffset);
        }

        public Coordinate Move(Vector vector)
        {
            return Move(vector.Y, vector.X);
        }

        /// <summary>
        /// The step from this cell to other, e.g. Vector.East for the next cell to the right.
        /// </summary>
        public Vector VectorTo(Coordinate other)
        {
            return new Vector(other.Column - _column, other.Row - _row);
        }

        /// <summary>
        /// The cells of the rectangle spanned by a and b, without a and b themselves; for a
        /// horizontal or vertical pair these are the cells strictly between them.
        /// </summary>
        public static IEnumerable<Coordinate> Between(Coordinate a, Coordinate b)
        {
            for (var row = Math.Min(a.Row, b.Row); row <= Math.Max(a.Row, b.Row); row++)
            {
                for (var column = Math.Min(a.Column, b.Column); column <= Math.Max(a.Column, b.Column); column++)
                {
                    var coord = new Coordinate(row, column);
                    if (coord != a && coord != b)
                    {
                        yield return coord;
                    }
                }
            }
        }

        /// <summary>
        /// The ring of cells exactly distance cells outside the rectangle spanned by a and b (its
        /// border when distance is 0), each cell once.
        /// </summary>
        public static IEnumerable<Coordinate> ExpandSquare(Coordinate a, Coordinate b, int distance)
        {
            var top = Math.Min(a.Row, b.Row) - distance;
            var bottom = Math.Max(a.Row, b.Row) + distance;
            var left = Math.Min(a.Column, b.Column) - distance;
            var right = Math.Max(a.Column, b.Column) + distance;
            for (var row = top; row <= bottom; row++)
            {
                if (row == top || row == bottom)
                {
                    for (var column = left; column <= right; column++)
                    {
                        yield return new Coordinate(row, column);
                    }
                }
                else
                {
                    yield return new Coordinate(row, left);
                    if (right != left)
                    {
                        yield return new Coordinate(row, right);
                    }
                }
            }
        }

        /// <summary>
        /// The border cells of the rectangle, with its corner cells handed out.
        /// </summary>
        public static IEnumerable<Coordinate> FromRect(Rect rect, Terrain terrain, out Coordinate topLeft, out Coordinate bottomRight)
        {
            topLeft = new Coordinate(new Point(rect.Left, rect.Top), terrain);
            bottomRight = new Coordinate(new Point(rect.Left + rect.Width, rect.Top + rect.Height), terrain);
            return ExpandSquare(topLeft, bottomRight, 0);
        }

        public override string ToString()
        {
            return string.Format("[{0},{1}]", _row, _column);
        }

        public override bool Equals(object obj)
        {
            return obj is Coordinate && this == (Coordinate)obj;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (_row * 397) ^ _column;
            }
        }

        public static bool operator ==(Coordinate a, Coordinate b)
        {
            return a.Row == b.Row && a.Column == b.Column;
        }

        public static bool operator !=(Coordinate a, Coordinate b)
        {
            return !(a == b);
        }
    }
}
