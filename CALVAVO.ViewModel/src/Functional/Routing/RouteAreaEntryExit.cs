/*
 * Pairs the boundary point where a route enters a grid area with the point where it leaves that
 * area. The constructor rejects null points and requires the entry's AreaTo to equal the exit's
 * AreaFrom. That shared area is exposed as ThroughCoord, and the start node is taken from the
 * entry point. Slot needs combine both points, and a change in line height between entry and exit
 * also calls for a vertical slot. Equality and hashing defer to the two points.
 */
using System;
using System.Collections.Generic;
using CALVAVO.Common.Geometry;
using CALVAVO.Model.Property;

namespace CALVAVO.ViewModel.Functional.Routing
{
    public class RouteAreaEntryExit 
    {
        private readonly RouteAreaBoundaryPoint _entryPoint;
        private readonly RouteAreaBoundaryPoint _exitPoint;

        public RouteAreaEntryExit(RouteAreaBoundaryPoint entryPoint, RouteAreaBoundaryPoint exitPoint)
        {
            if (entryPoint == null) throw new ArgumentNullException("entryPoint");
            if (exitPoint == null) throw new ArgumentNullException("exitPoint");
            // E.g. an entry from (2,3) to (2,4) fits an exit from (2,4) to (3,4), but an exit
            // starting at (2,5) is rejected.
            if (entryPoint.AreaTo != exitPoint.AreaFrom)
                throw new ArgumentException("entryPoint.AreaTo != exitPoint.AreaFrom");

            _entryPoint = entryPoint;
            _exitPoint = exitPoint;
        }

        /// <summary>
        /// Only the entry's start node is read, and the exit's start node is not checked against
        /// it.
        /// </summary>
        public OutputNode StartNode => _entryPoint.StartNode;

        public RouteAreaBoundaryPoint Entry => _entryPoint;
        public RouteAreaBoundaryPoint Exit => _exitPoint;
        public IEnumerable<RouteAreaBoundaryPoint> EntryAndExit
        {
            get
            {
                yield return _entryPoint;
                yield return _exitPoint;
            }
        }
        public override bool Equals(object obj)
        {
            if (obj is RouteAreaEntryExit)
            {
                var other = obj as RouteAreaEntryExit;
                return this == other;
            }
            return false;
        }

        public Coordinate ThroughCoord => Entry.AreaTo;

        public override int GetHashCode()
        {
            // Entry is mixed in before exit, so a pair with the points swapped usually hashes
            // differently.
            return unchecked(1217 * 23 + _entryPoint.GetHashCode()) * 23 + _exitPoint.GetHashCode();
        }

        public static bool operator ==(RouteAreaEntryExit x, RouteAreaEntryExit y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            {
                return false;
            }

            return x._entryPoint == y._entryPoint && x._exitPoint == y._exitPoint;
        }

        public bool NeedsHorizonalSlot
        {
            get { return Entry.NeedsHorizontalSlot || Exit.NeedsHorizontalSlot; }
        }

        public bool NeedsVerticalSlot
        {
            // Entry and exit lines at different heights need a vertical run to join them, even
            // when both steps are horizontal.
            get { return Entry.NeedsVerticalSlot 
                    || Exit.NeedsVerticalSlot 
                    || Entry.LineHeight != Exit.LineHeight; }
        }

        public static bool operator !=(RouteAreaEntryExit x, RouteAreaEntryExit y)
        {
            return !(x == y);
        }

        public override string ToString()
        {
            // Reads StartNode.Owner.Parent, so each link in that chain must be non-null for
            // formatting to succeed.
            return string.Format("From:{0} Through: {1}", StartNode.Owner.Parent.FullName, _entryPoint.AreaTo.ToString());
        }
    }
}
