/*
 * Collects, for one output node and one routing column, the boundary points where routes cross
 * into or out of that column, and orders several such columns side by side. The constructor splits
 * the points into left and right sides, builds every pairing of them, and finds the extreme points
 * with a supplied height comparer. OrientationTo compares two columns pair by pair and takes a
 * vote on which side one of them must take. OrderCols sorts the columns by their extent and then
 * inserts each one according to those votes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CALVAVO.Model.Property;

namespace CALVAVO.ViewModel.Functional.Routing
{
    /// <summary>
    /// All fields are set once in the constructor and never change afterwards.
    /// </summary>
    public class VertColLineInfo
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (VertColLineInfo));
        private readonly OutputNode _startNode;
        private readonly int _routingCol;
        private readonly IEnumerable<RouteAreaEntryExit> _infos;
        private readonly RouteAreaBoundaryPointSide.HeightComparer _heightComparer;
        private readonly RouteAreaBoundaryPointSide[] _leftPoints;
        private readonly RouteAreaBoundaryPointSide[] _rightPoints;
        private readonly PointPair _pointPair1;
        private readonly PointPair[] _pointPairs;
        private readonly RouteAreaBoundaryPointSide _topMostPoint;
        private readonly RouteAreaBoundaryPointSide _bottomMostPoint;

        public VertColLineInfo(OutputNode startNode, int routingCol, IEnumerable<RouteAreaEntryExit> infos, RouteAreaBoundaryPointSide.HeightComparer heightComparer)
        {
            _startNode = startNode;
            _routingCol = routingCol;
            _infos = infos;
            _heightComparer = heightComparer;
            // Only RouteAreaBoundaryPointSide points are kept. A point whose right coord lies in
            // the routing column is a left point, and one whose left coord lies there is a right
            // point.
            var entryPoints = _infos.SelectMany(info => info.EntryAndExit).OfType<RouteAreaBoundaryPointSide>().ToArray();
            _leftPoints = entryPoints.Where(ep => ep.RightCoord.Column == routingCol).ToArray();
            _rightPoints = entryPoints.Where(ep => ep.LeftCoord.Column == routingCol).ToArray();

            var left = _leftPoints.FirstOrDefault();
            var right = _rightPoints.FirstOrDefault();

            // If points lie on only one side, the first two points of that side form PointPair1,
            // so that side needs at least two points; otherwise the first left and first right
            // points pair up.
            if (left == null)
            {
                _pointPair1 = new PointPair(routingCol, _rightPoints[0], _rightPoints[1], heightComparer);
            }
            else if (right == null)
            {
                _pointPair1 = new PointPair(routingCol, _leftPoints[0], _leftPoints[1], heightComparer);
            }
            else
            {
                _pointPair1 = new PointPair(routingCol, left, right, heightComparer);
            }
            
            var pointPairs = new List<PointPair>();
            // Builds every unordered pair once, n*(n-1)/2 in all, so four points give six pairs.
            for (var i = 0; i < entryPoints.Length; i++)
            {
                for (var j = i + 1; j < entryPoints.Length; j++)
                {
                    pointPairs.Add(new PointPair(routingCol, entryPoints[i], entryPoints[j], heightComparer));
                }
            }
            _pointPairs = pointPairs.ToArray();

            // First and Last need at least one point; TopMostPoint is the point the height
            // comparer ranks lowest.
            var heightSorted = entryPoints.OrderBy(o => o, heightComparer);
            _topMostPoint = heightSorted.First();
            _bottomMostPoint = heightSorted.Last();

        }

        public int RoutingCol
        {
            get { return _routingCol; }
        }

        public RouteAreaBoundaryPointSide.HeightComparer HeightComparer
        {
            get { return _heightComparer; }
        }

        public RouteAreaBoundaryPointSide[] LeftPoints
        {
            get { return _leftPoints; }
        }

        public RouteAreaBoundaryPointSide[] RightPoints
        {
            get { return _rightPoints; }
        }

        public PointPair PointPair1
        {
            get { return _pointPair1; }
        }

        /// <summary>
        /// Every pair of this column is compared with every pair of other, and the outcomes are
        /// counted. MustGoLeft and MustGoRight votes outrank crossings: the larger count wins, and
        /// a tie goes to MustGoRight, so 2 against 2 gives MustGoRight. Crosses is returned only
        /// when there are no such votes.
        /// </summary>
        public Orientation OrientationTo(VertColLineInfo other)
        {
            var x = PointPairs.SelectMany(tpp => other.PointPairs.Select(opp => tpp.OrientationTo(opp))).ToList();
            var values = x.GroupBy(o => o).ToDictionary(g => g.Key, g => g.Count());
            var overlaps = (values.ContainsKey(Orientation.Crosses)) ? values[Orientation.Crosses] : 0;
            var goLeft = (values.ContainsKey(Orientation.MustGoLeft)) ? values[Orientation.MustGoLeft] : 0;
            var goRight = (values.ContainsKey(Orientation.MustGoRight)) ? values[Orientation.MustGoRight] : 0;

            if (_log.IsDebugEnabled)
                _log.DebugFormat("{0} to {1} <{2}< x{3}x >{4}>", this, other, goLeft, overlaps, goRight);

            if (goLeft > 0 || goRight > 0)
            {
                if (goLeft <= goRight)
                    return Orientation.MustGoRight;
                return Orientation.MustGoLeft;
            }
            if (overlaps > 0)
            {
                return Orientation.Crosses;
            }
            return Orientation.NoOverlap;
        }

        /// <summary>
        /// Combines the type name, the routing column and the full name of the start node owner's
        /// parent; OrientationTo logs this text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", typeof (VertColLineInfo).Name, _routingCol,
                _startNode.Owner.Parent.FullName);
        }

        public PointPair[] PointPairs
        {
            get { return _pointPairs; }
        }

        public RouteAreaBoundaryPointSide TopMostPoint
        {
            get { return _topMostPoint; }
        }

        public RouteAreaBoundaryPointSide BottomMostPoint
        {
            get { return _bottomMostPoint; }
        }

        /// <summary>
        /// Rows are read from the left coord of each extreme point.
        /// </summary>
        public int TopMostRow
        {
            get { return _topMostPoint.LeftCoord.Row; }
        }

        public int BottomMostRow
        {
            get { return _bottomMostPoint.LeftCoord.Row; }
        }

        public OutputNode StartNode
        {
            get { return _startNode; }
        }

        /// <summary>
        /// Columns are sorted by EvaluationOrderer and then inserted one at a time where
        /// FindPlacement puts them, so each placement sees only the columns taken before it. An
        /// exception during placement ends the loop, and the columns placed so far are returned.
        /// </summary>
        public static List<VertColLineInfo> OrderCols(IEnumerable<VertColLineInfo> input)
        {
            var toOrder = input.ToList().OrderBy(o => o, new EvaluationOrderer()).ToList();
            var output = new List<VertColLineInfo>();

            try
            {
                foreach (var vertCol in toOrder)
                {
                    var index = FindPlacement(output, vertCol);

                    if (index >= output.Count)
                    {
                        output.Add(vertCol);   
                    }
                    else
                    {
                        output.Insert(index, vertCol);   
                    }
                }
            }
            catch (Exception)
            {

            }
            return output;
        }

        /// <summary>
        /// The first element goes in at index 0. After that, a column goes just before the first
        /// placed column it must go left of, otherwise just after the last one it must go right of,
        /// and if neither applies it goes to the front.
        /// </summary>
        private static int FindPlacement(List<VertColLineInfo> output, VertColLineInfo newEle)
        {
            if(output.Count == 0)
                return 0;
            var comparisons = output.Select(o => new {vertCol = o, orient = newEle.OrientationTo(o)}).ToArray();
            var firstLeft = comparisons.FirstOrDefault(o => o.orient == Orientation.MustGoLeft);
            if (firstLeft != null)
            {
                return output.IndexOf(firstLeft.vertCol);
            }
            var lastRight = comparisons.LastOrDefault(o => o.orient == Orientation.MustGoRight);
            if (lastRight != null)
            {
                return output.IndexOf(lastRight.vertCol)+1;
            }
            return 0;
        }

        /// <summary>
        /// Nulls sort first. Columns are ordered by their top-most points using x's comparer, and
        /// ties are broken by bottom-most points in reverse, so when tops are equal the column
        /// whose bottom ranks higher comes first.
        /// </summary>
        public class EvaluationOrderer : Comparer<VertColLineInfo>
        {
            public override int Compare(VertColLineInfo x, VertColLineInfo y)
            {
                if (ReferenceEquals(x, y)) return 0;
                if (x == null) return -1;
                if (y == null) return 1;

                var topCompare = x.HeightComparer.Compare(x.TopMostPoint, y.TopMostPoint);
                if (topCompare != 0) return topCompare;
                
                return -x.HeightComparer.Compare(x.BottomMostPoint, y.BottomMostPoint);
            }
        }
    }
}
