/*
 * Describes a route's crossing from one grid area into a neighbouring one, built by Create from a
 * start node, the area it leaves and the area it enters. Create picks a side variant when the
 * areas share a row and a top variant when they share a column, and only the side variant may
 * carry a line height. The direction vector between the two areas decides which slot orientation
 * the crossing needs. Equality and hashing both use the start node, both areas and the line
 * height, so equal points hash alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Common.Geometry;
using CALVAVO.Model.Property;

namespace CALVAVO.ViewModel.Functional.Routing
{
    public abstract class RouteAreaBoundaryPoint
    {
        public static RouteAreaBoundaryPoint Create(OutputNode startNode, Coordinate from, Coordinate to, Node height)
        {
            // Same row but different column means the areas sit side by side, e.g. (2,3) to (2,4).
            if (from.Row == to.Row && from.Column != to.Column)
            {
                return new RouteAreaBoundaryPointSide(startNode, from, to, height);
            }
            else if (from.Row != to.Row && from.Column == to.Column)
            {
                if (height != null)
                {
                    throw new ArgumentException("height must be null when creating RouteAreaBoundaryPointTop");
                }
                return new RouteAreaBoundaryPointTop(startNode, from, to);
            }

            // Equal coordinates, or ones differing in both row and column, match neither branch
            // and are rejected.
            throw new ArgumentException("");
        }

        public readonly OutputNode StartNode;
        public readonly Coordinate AreaFrom;
        public readonly Coordinate AreaTo;
        public readonly Node LineHeight;
        /// <summary>
        /// Derived once from AreaFrom towards AreaTo and left out of equality, since it follows
        /// from those two areas.
        /// </summary>
        public readonly Vector Vector;

        public RouteAreaBoundaryPoint(OutputNode startNode, Coordinate from, Coordinate to, Node height)
        {
            StartNode = startNode;
            AreaFrom = from;
            AreaTo = to;
            LineHeight = height;
            Vector = AreaFrom.VectorTo(AreaTo);
        }
        /// <summary>
        /// Leaves LineHeight null, which is what Create requires for top points.
        /// </summary>
        public RouteAreaBoundaryPoint(OutputNode startNode, Coordinate from, Coordinate to)
        {
            StartNode = startNode;
            AreaFrom = from;
            AreaTo = to;
            LineHeight = null;
            Vector = AreaFrom.VectorTo(AreaTo);
        }
        public IEnumerable<Coordinate> Areas
        {
            get
            {
                yield return AreaFrom;
                yield return AreaTo;
            }
        }

        /// <summary>
        /// True when the step between the areas is East or West; IsHorizonal gives the same answer.
        /// </summary>
        public bool NeedsHorizontalSlot
        {
            get { return Vector == Vector.East || Vector == Vector.West; }
        }

        public bool NeedsVerticalSlot
        {
            get { return Vector == Vector.North || Vector == Vector.South; }
        }

        public bool IsHorizonal
        {
            get { return Vector == Vector.East || Vector == Vector.West; }
        }

        public override bool Equals(object obj)
        {
            if (obj is RouteAreaBoundaryPoint)
            {
                var other = obj as RouteAreaBoundaryPoint;
                return this == other;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Mixes the same four fields that == compares, so equal points get equal hashes; a
            // null LineHeight counts as 0, and unchecked lets the arithmetic wrap on overflow
            // instead of throwing.
            return unchecked((((1217 * 23 + StartNode.GetHashCode()) * 23 + AreaFrom.GetHashCode()) * 23 + AreaTo.GetHashCode())
                                    * 23 + (LineHeight == null ? 0 : LineHeight.GetHashCode()));
        }
        public static bool operator ==(RouteAreaBoundaryPoint x, RouteAreaBoundaryPoint y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            {
                return false;
            }

            return x.StartNode == y.StartNode && x.AreaFrom == y.AreaFrom && x.AreaTo == y.AreaTo && x.LineHeight==y.LineHeight;
        }
        public static bool operator !=(RouteAreaBoundaryPoint x, RouteAreaBoundaryPoint y)
        {
            return !(x == y);
        }
    }
}
