/*
 * Holds a fixed, ordered sequence of Line segments and gives counted, indexed and enumerable
 * access with value equality. The array is filled once in a constructor and no member writes to it
 * later, so Equals and GetHashCode give the same answers for the whole life of an instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CALVAVO.Common.Geometry
{
    // Immutable
    public class LineList : IEnumerable<Line>
    {
        private readonly Line[] _lines;

        public LineList(IEnumerable<Line> lines)
        {
            // Copies the input into a new array, so later changes to the source sequence do not
            // reach this list.
            _lines = lines.ToArray();
        }

        /// <summary>
        /// Joins consecutive points into a polyline: points A, B, C give lines A-B and B-C, and a
        /// sequence of zero or one point gives an empty list.
        /// </summary>
        public LineList(IEnumerable<Point> points)
        {
            var pointArray = points.ToList();
            var lineList = new List<Line>();
            for (var i = 0; i < points.Count() - 1; i++)
            {
                lineList.Add(new Line(pointArray[i], pointArray[i+1]));
            }
            _lines = lineList.ToArray();
        }

        public int Count
        {
            get
            {
                return _lines.Count();
            }
        }

        public Line this[int index]
        {
            get
            {
                return _lines[index];
            }
        }

        public IEnumerator<Line> GetEnumerator()
        {
            foreach (var line in _lines)
            {
                yield return line;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var line in _lines)
            {
                yield return line;
            }
        }

        /// <summary>
        /// Two lists are equal only when they hold the same number of lines and each pair at the
        /// same index passes Line's != operator, so order matters.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is LineList)
            {
                var oList = (LineList)obj;
                if (oList.Count != Count)
                {
                    return false;
                }
                for (var i = 0; i < Count; i++)
                {
                    if (this[i] != oList[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            var hashCode = 122547;
            for (var i = 0; i < Count; i++)
            {
                hashCode = (hashCode * 23) + this[i].GetHashCode();
            }
            return hashCode;
        }
    }
}
