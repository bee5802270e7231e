/*
 * Routes across a grid of route areas with A*: the shared base search drives the walk, and this
 * subclass supplies each point's neighbours, the step cost and the distance estimate. A boundary
 * point names the area it leaves and the area it enters, and each step is measured from its
 * entered area. Steps cost their grid distance plus penalties for changing direction, which grow
 * near blocked areas and away from the midpoint between the start and end columns. A step is
 * cheaper when it follows an entry/exit pair that already passes through the area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Common.Geometry;
using CALVAVO.Common.PathFinder;

namespace CALVAVO.ViewModel.Functional.Routing
{
    /// <summary>
    /// Closes the generic base search over RouteAreas boards and RouteAreaBoundaryPoint nodes.
    /// </summary>
    class AStar : AStar<RouteAreas, RouteAreaBoundaryPoint>
    {
        /// <summary>
        /// Delegates straight to the base search, passing nodeCount out unchanged.
        /// </summary>
        public override List<RouteAreaBoundaryPoint> FindPath(RouteAreas board, RouteAreaBoundaryPoint start, RouteAreaBoundaryPoint end, out int nodeCount)
        {
            return base.FindPath(board, start, end, out nodeCount);
        }

        /// <summary>
        /// Neighbours are built around the area being entered, and each generated point carries the
        /// start node of pathStart.
        /// </summary>
        public override IEnumerable<RouteAreaBoundaryPoint> AdjecentLocations(RouteAreas board, RouteAreaBoundaryPoint loc, RouteAreaBoundaryPoint pathStart, RouteAreaBoundaryPoint pathEnd)
        {
            // Entering a blocked area ends the path there, so no neighbours are produced.
            if(board[loc.AreaTo].IsBlocked)
                yield break;

            // The bounds checks keep neighbours within rows 0..MaxRow and columns 0..MaxCol, and
            // the area just left is skipped so a step never turns straight back.
            if (loc.AreaTo.Row > 0)
            {
                var top = loc.AreaTo.Move(-1, 0);
                if(top != loc.AreaFrom)
                    yield return RouteAreaBoundaryPoint.Create(pathStart.StartNode, loc.AreaTo, top, null);
            }
            
            if (loc.AreaTo.Row < board.MaxRow)
            {
                var bottom = loc.AreaTo.Move(1, 0);
                if (bottom != loc.AreaFrom)
                    yield return RouteAreaBoundaryPoint.Create(pathStart.StartNode, loc.AreaTo, bottom, null);
            }
            
            if (loc.AreaTo.Column > 0)
            {
                var left = loc.AreaTo.Move(0, -1);
                if(left != loc.AreaFrom)
                    yield return RouteAreaBoundaryPoint.Create(pathStart.StartNode, loc.AreaTo, left, null);
            }
            
            if (loc.AreaTo.Column < board.MaxCol)
            {
                var right = loc.AreaTo.Move(0, 1);
                if (right != loc.AreaFrom)
                {
                    // Moving right can yield up to three candidates for the same area: one with no
                    // line height, one with the current point's line height if it has one, and one
                    // with the end's line height when that area is on the end's row.
                    yield return RouteAreaBoundaryPoint.Create(pathStart.StartNode, loc.AreaTo, right, null);
                    if(loc.LineHeight != null)
                        yield return RouteAreaBoundaryPoint.Create(pathStart.StartNode, loc.AreaTo, right, loc.LineHeight);
                    if (right.Row == pathEnd.AreaTo.Row)
                    {
                        yield return RouteAreaBoundaryPoint.Create(pathStart.StartNode, loc.AreaTo, right, pathEnd.LineHeight);
                    }
                }
            }
        }
        
        /// <summary>
        /// Indexed by the distance to a blocked area. Only indexes below GetUpperBound(0), which is
        /// 3, are read, so distances 0, 1 and 2 add 1, 0.5 and 0.2, and larger distances add
        /// nothing.
        /// </summary>
        private static readonly double[] _penaltyForTurnNearBlock = {1, 0.5, 0.2, 0.1};

        /// <summary>
        /// Counts the cells, starting with coord itself, that can be stepped through along the
        /// vector before leaving the board or reaching a blocked area; a blocked starting cell
        /// gives 0.
        /// </summary>
        private static int DistToBlocked(RouteAreas board, Coordinate coord, Vector directionalVector)
        {
            var o = 0;
            while (coord.Row >= 0 && coord.Column >= 0 && coord.Row <= board.MaxRow && coord.Column <= board.MaxCol)
            {
                if (board[coord].IsBlocked)
                    break;
                coord = coord.Move(directionalVector);
                o++;
            }
            return o;
        }

        public override double CostFromTo(RouteAreas board, RouteAreaBoundaryPoint locFrom, RouteAreaBoundaryPoint locTo, RouteAreaBoundaryPoint locStart, RouteAreaBoundaryPoint locEnd)
        {
            var start = locStart.AreaFrom;
            var end = locEnd.AreaTo;
            var current = locFrom.AreaTo;
            
            // A pair already recorded on the current area marks an existing route: reusing it
            // removes the turn penalty below, while a new pair costs an extra 0.3.
            var entryExitCurrent = new RouteAreaEntryExit(locFrom, locTo);

            var existingEntryExit = board[locFrom.AreaTo].RoutesThrough.ToList().Any(o => o == entryExitCurrent);

            // Distance of the current column from the start/end midpoint, scaled by half their
            // spread and clamped to 0..1. With start 2, end 10 and current 8 it is |8-6|/4 = 0.5,
            // giving midDist 1.35; it stays 0 when start and end share a column.
            var masterMid = ((double)start.Column + (double)end.Column)/2;
            double midDelta = current.Column;

            var distMidly = 0.0;
            if (masterMid != start.Column)
                distMidly = Math.Max(Math.Min(Math.Abs(midDelta - masterMid)/Math.Abs(masterMid - start.Column), 1), 0);
            
            var midDist = 1 + .7 * distMidly;
            // Odd columns make turns 10% dearer.
            var oddColPenalty = current.Column % 2 == 1 ? 1.1 : 1;

            var shouldFlip = 0;
            // Switching between horizontal and vertical counts as one flip, and staying horizontal
            // while changing line height counts as two.
            if (locFrom.IsHorizonal != locTo.IsHorizonal)
            {
                shouldFlip = 1;
            }
            else if (locFrom.IsHorizonal && locTo.IsHorizonal &&
                     locFrom.LineHeight != locTo.LineHeight)
            {
                shouldFlip = 2;
            }

            // For one flip at column 8 in the example above, this is 1*0.3*1.35*1 = 0.405.
            var shouldFlipPenalty = shouldFlip*0.3*midDist*oddColPenalty;
            
            var nearBlockPenalty = 0.0;
            // Near-block penalties apply only when a flip happens, and one is added for each of
            // the two directions checked.
            if (shouldFlip > 0)
            {
                var distAboveBlocked = DistToBlocked(board, current, new Vector(0,-1));
                if(distAboveBlocked < _penaltyForTurnNearBlock.GetUpperBound(0))
                    nearBlockPenalty += _penaltyForTurnNearBlock[distAboveBlocked];
                var distBelowBlocked = DistToBlocked(board, current, new Vector(0, 1));
                if(distBelowBlocked < _penaltyForTurnNearBlock.GetUpperBound(0))
                    nearBlockPenalty += _penaltyForTurnNearBlock[distBelowBlocked];
            }

            // The base cost is the Manhattan distance between the two entered areas.
            var ret = Math.Abs(locFrom.AreaTo.Row - locTo.AreaTo.Row) +
                      Math.Abs(locFrom.AreaTo.Column - locTo.AreaTo.Column) + shouldFlipPenalty + nearBlockPenalty;

            if (!existingEntryExit)
            {
                ret += 0.3;
            }
            else
            {
                ret -= shouldFlipPenalty;
            }

            return ret;
        }

        /// <summary>
        /// Manhattan distance between the entered areas, the same as the base part of CostFromTo
        /// without any penalties.
        /// </summary>
        public override double Hueristic(RouteAreas board, RouteAreaBoundaryPoint current, RouteAreaBoundaryPoint end, RouteAreaBoundaryPoint previous)
        {
            return Math.Abs(current.AreaTo.Row - end.AreaTo.Row) + Math.Abs(current.AreaTo.Column - end.AreaTo.Column);
        }
    }
}
