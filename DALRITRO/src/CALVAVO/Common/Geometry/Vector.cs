namespace CALVAVO.Common.Geometry
{
    /// <summary>
    /// A step between grid cells: X counts columns (east is positive), Y counts rows (south is
    /// positive).
    /// </summary>
    public struct Vector
    {
        /// <summary>
        /// North is negative because Y grows southward.
        /// </summary>
        public static readonly Vector North = new Vector(0, -1);
        public static readonly Vector South = new Vector(0, 1);
        public static readonly Vector East = new Vector(1, 0);
        public static readonly Vector West = new Vector(-1, 0);

        private readonly int _x;
        private readonly int _y;

        public Vector(int x, int y)
        {
            _x = x;
            _y = y;
        }

        public int X
        {
            get
            {
                return _x;
            }
        }

        public int Y
        {
            get
            {
                return _y;
            }
        }

        public override string ToString()
        {
            return string.Format("<{0},{1}>", _x, _y);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector && this == (Vector)obj;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // For example, <1,0> hashes to 397 and <0,1> to 1. Unchecked lets large X wrap.
                return (_x * 397) ^ _y;
            }
        }

        public static bool operator ==(Vector a, Vector b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(Vector a, Vector b)
        {
            return !(a == b);
        }
    }
}
