/*
 * Models one route segment crossing a routing column as two boundary points. The points are
 * ordered top to bottom by a height comparer and classified by which side of the column each lies
 * on. OrientationTo compares two pairs, using HasVerticleOverlap and HasLeftRight. It reports that
 * they do not overlap, that they cross, or which way this segment must go relative to the other.
 * All comparisons in OrientationTo use this pair's comparer on both pairs' points.
 */
using CALVAVO.Common.Geometry;
using CALVAVO.Model.Property;

namespace CALVAVO.ViewModel.Functional.Routing;

public class PointPair
{
    private readonly int _routingCol;
    private readonly RouteAreaBoundaryPointSide.HeightComparer _heightComparer;
    private readonly LineShape _lineShape;
    private readonly RouteAreaBoundaryPointSide _topPoint;
    private readonly RouteAreaBoundaryPointSide _bottomPoint;

    public PointPair(int routingCol, RouteAreaBoundaryPointSide pointX, RouteAreaBoundaryPointSide pointY,
        RouteAreaBoundaryPointSide.HeightComparer heightComparer)
    {
        _routingCol = routingCol;
        _heightComparer = heightComparer;
        // Compare greater than zero ranks pointX below pointY, so TopPoint is whichever point the
        // comparer ranks first.
        if (_heightComparer.Compare(pointX, pointY) > 0)
        {
            _topPoint = pointY;
            _bottomPoint = pointX;
        }
        else
        {
            _topPoint = pointX;
            _bottomPoint = pointY;
        }

        // Points with the same RightCoord column give a one-sided shape: AllLeft when that column
        // equals the routing column, AllRight otherwise. Otherwise the shape is Backslash when the
        // top point's column is smaller and Slash when it is larger.
        if (pointX.RightCoord.Column == pointY.RightCoord.Column)
        {
            if (pointX.RightCoord.Column == _routingCol)
            {
                _lineShape = LineShape.AllLeft;
            }
            else
            {
                _lineShape = LineShape.AllRight;
            }
        }
        else if (_topPoint.RightCoord.Column < _bottomPoint.RightCoord.Column)
        {
            _lineShape = LineShape.Backslash;
        }
        else
        {
            _lineShape = LineShape.Slash;
        }
    }

    public override string ToString()
    {
        return $"{base.ToString()}.{BottomPoint.StartNode.Owner.Parent.FullName}";
    }

    public int RoutingCol
    {
        get { return _routingCol; }
    }

    public RouteAreaBoundaryPointSide TopPoint
    {
        get { return _topPoint; }
    }

    public RouteAreaBoundaryPointSide BottomPoint
    {
        get { return _bottomPoint; }
    }

    public RouteAreaBoundaryPointSide.HeightComparer HeightComparer
    {
        get { return _heightComparer; }
    }

    public LineShape LineShape
    {
        get { return _lineShape; }
    }

    /// <summary>
    /// Only diagonal shapes have distinct left and right points: Slash pairs left with bottom and
    /// right with top, Backslash the reverse. One-sided shapes set both outputs to null and return
    /// false.
    /// </summary>
    public bool HasLeftRight(out RouteAreaBoundaryPointSide leftPoint,
        out RouteAreaBoundaryPointSide rightPoint)
    {
        switch (_lineShape)
        {
            case LineShape.Slash:
                leftPoint = _bottomPoint;
                rightPoint = _topPoint;
                return true;
            case LineShape.Backslash:
                leftPoint = _topPoint;
                rightPoint = _bottomPoint;
                return true;
            default:
                leftPoint = null;
                rightPoint = null;
                return false;
        }
    }

    /// <summary>
    /// Touching counts as overlap: equal tops return true at once, and so does a higher pair whose
    /// bottom compares equal to the lower pair's top.
    /// </summary>
    public bool HasVerticleOverlap(PointPair other)
    {
        int tIter = HeightComparer.Compare(TopPoint, other.TopPoint);
        if (tIter == 0)
        {
            return true;
        }

        PointPair top;
        PointPair bottom;
        if (tIter > 0)
        {
            bottom = this;
            top = other;
        }
        else
        {
            top = this;
            bottom = other;
        }

        if (HeightComparer.Compare(top.BottomPoint, bottom.TopPoint) >= 0)
        {
            //Tops are higher, bottom is less than that height
            return true;
        }

        return false;
    }

    /// <summary>
    /// The result is from this pair's point of view; mirrored cases call other.OrientationTo(this)
    /// and swap left and right.
    /// </summary>
    public Orientation OrientationTo(PointPair other)
    {
        if (!HasVerticleOverlap(other))
            return Orientation.NoOverlap;

        RouteAreaBoundaryPointSide rtLeft, rtRight;
        RouteAreaBoundaryPointSide otherLeft, otherRight;

        if (HasLeftRight(out rtLeft, out rtRight))
        {
            if (other.HasLeftRight(out otherLeft, out otherRight))
            {
                // Left endpoints and right endpoints are compared separately. Different results,
                // including one tie and one non-tie, mean the segments change order, which is
                // reported as Crosses.
                int pt1Cmp = HeightComparer.Compare(rtLeft, otherLeft);
                int pt2Cmp = HeightComparer.Compare(rtRight, otherRight);

                if (pt1Cmp != pt2Cmp)
                    return Orientation.Crosses;
                // With equal signs, a negative result means this pair's ends rank above the
                // other's: Backslash yields MustGoRight and Slash MustGoLeft. A positive result or
                // two ties reverses both.
                if (pt1Cmp < 0)
                {
                    if (LineShape != LineShape.Slash)
                        return Orientation.MustGoRight;
                    return Orientation.MustGoLeft;
                }
                if (LineShape != LineShape.Slash)
                    return Orientation.MustGoLeft;
                return Orientation.MustGoRight;
            }
            //other is a reference line that is either all left or all right
            //figure out which point is on our side
            RouteAreaBoundaryPointSide otherPt = other.LineShape == LineShape.AllLeft ? rtLeft : rtRight;
            int topTmp = HeightComparer.Compare(otherPt, other.TopPoint);
            int bottomTmp = HeightComparer.Compare(otherPt, other.BottomPoint);
            // If that endpoint lies inside the other's span or equals one of its ends, the two
            // comparisons differ and the result is Crosses. Lying above or below both ends falls
            // through.
            if (topTmp != bottomTmp)
                return Orientation.Crosses;
            if (other.LineShape != LineShape.AllRight)
                return Orientation.MustGoRight;
            return Orientation.MustGoLeft;
        }
        {
            //the ref line is either all left or all right

            if (other.HasLeftRight(out otherLeft, out otherRight))
            {
                // A one-sided pair against a diagonal one reuses the diagonal case and swaps
                // MustGoLeft and MustGoRight; Crosses and NoOverlap pass through unchanged.
                Orientation rawOrientation = other.OrientationTo(this);
                switch (rawOrientation)
                {
                    case Orientation.MustGoLeft:
                        return Orientation.MustGoRight;
                    case Orientation.MustGoRight:
                        return Orientation.MustGoLeft;
                    default:
                        return rawOrientation;
                }
            }
            // Pairs on opposite sides do not conflict: the left-side pair goes left and the
            // right-side pair goes right.
            if (LineShape == LineShape.AllLeft && other.LineShape == LineShape.AllRight)
                return Orientation.MustGoLeft;
            if (LineShape == LineShape.AllRight && other.LineShape == LineShape.AllLeft)
                return Orientation.MustGoRight;
            int topComparisonResult = HeightComparer.Compare(TopPoint, other.TopPoint);
            int bottomComparisonResult = HeightComparer.Compare(BottomPoint, other.BottomPoint);
            // On the same side, when this pair lies strictly inside the other's span, an AllLeft
            // pair goes left and an AllRight pair goes right. When it strictly encloses the other
            // the directions flip, and shared ends or partial overlap give Crosses.
            if (topComparisonResult > 0 && bottomComparisonResult < 0)
            {
                if (LineShape != LineShape.AllLeft)
                    return Orientation.MustGoRight;
                return Orientation.MustGoLeft;
            }
            if (topComparisonResult < 0 && bottomComparisonResult > 0)
            {
                if (LineShape != LineShape.AllLeft)
                    return Orientation.MustGoLeft;
                return Orientation.MustGoRight;
            }
            return Orientation.Crosses;
        }
    }
}
