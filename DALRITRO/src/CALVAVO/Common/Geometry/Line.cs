namespace CALVAVO.Common.Geometry
{
    /// <summary>
    /// Immutable segment from Start to End; lines are equal when both ends are equal in the same
    /// order.
    /// </summary>
    public struct Line
    {
        private readonly Point _start;
        private readonly Point _end;

        public Line(Point start, Point end)
        {
            _start = start;
            _end = end;
        }

        public Point Start
        {
            get
            {
                return _start;
            }
        }

        public Point End
        {
            get
            {
                return _end;
            }
        }

        public override string ToString()
        {
            return string.Format("{0}-{1}", _start, _end);
        }

        public override bool Equals(object obj)
        {
            // Order matters: a line from A to B does not equal one from B to A.
            return obj is Line && this == (Line)obj;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked, so the hash wraps on overflow instead of throwing in a checked build.
                return (((1451 * 23) + _start.GetHashCode()) * 23) + _end.GetHashCode();
            }
        }

        public static bool operator ==(Line a, Line b)
        {
            return a.Start == b.Start && a.End == b.End;
        }

        public static bool operator !=(Line a, Line b)
        {
            return !(a == b);
        }
    }
}
