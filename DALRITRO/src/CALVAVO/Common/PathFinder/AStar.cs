using System.Collections.Generic;

namespace CALVAVO.Common.PathFinder
{
    /// <summary>
    /// A* search over locations of a board. Subclasses give the neighbours, the step cost and a
    /// heuristic that never overestimates the remaining cost; locations are matched by Equals.
    /// </summary>
    public abstract class AStar<TBoard, TLoc>
    {
        /// <summary>
        /// The cheapest path from start to end, both included, or an empty list when end cannot be
        /// reached. nodeCount is the number of locations expanded.
        /// </summary>
        public virtual List<TLoc> FindPath(TBoard board, TLoc start, TLoc end, out int nodeCount)
        {
            var cost = new Dictionary<TLoc, double> { { start, 0 } };
            var estimate = new Dictionary<TLoc, double> { { start, Hueristic(board, start, end, default(TLoc)) } };
            var cameFrom = new Dictionary<TLoc, TLoc>();
            var open = new List<TLoc> { start };
            var closed = new HashSet<TLoc>();
            nodeCount = 0;

            while (open.Count > 0)
            {
                var current = open[0];
                foreach (var loc in open)
                {
                    if (estimate[loc] < estimate[current])
                    {
                        current = loc;
                    }
                }
                if (EqualityComparer<TLoc>.Default.Equals(current, end))
                {
                    var path = new List<TLoc> { current };
                    while (cameFrom.TryGetValue(current, out current))
                    {
                        path.Insert(0, current);
                    }
                    return path;
                }
                open.Remove(current);
                closed.Add(current);
                nodeCount++;

                foreach (var next in AdjecentLocations(board, current, start, end))
                {
                    if (closed.Contains(next))
                    {
                        continue;
                    }
                    var nextCost = cost[current] + CostFromTo(board, current, next, start, end);
                    double known;
                    if (cost.TryGetValue(next, out known) && known <= nextCost)
                    {
                        continue;
                    }
                    if (!cost.ContainsKey(next))
                    {
                        open.Add(next);
                    }
                    cost[next] = nextCost;
                    cameFrom[next] = current;
                    estimate[next] = nextCost + Hueristic(board, next, end, current);
                }
            }
            return new List<TLoc>();
        }

        public abstract IEnumerable<TLoc> AdjecentLocations(TBoard board, TLoc loc, TLoc pathStart, TLoc pathEnd);

        public abstract double CostFromTo(TBoard board, TLoc locFrom, TLoc locTo, TLoc locStart, TLoc locEnd);

        /// <summary>
        /// previous is the location current was reached from (default for the start).
        /// </summary>
        public abstract double Hueristic(TBoard board, TLoc current, TLoc end, TLoc previous);
    }
}
