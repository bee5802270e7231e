/*
 * Keeps a Polyline's vertices in surface coordinates. Each layout refresh first updates the base
 * values, then shifts every point by the element's offset and publishes the result as a new
 * LineList.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using CALVAVO.Common.Geometry;
using Point = CALVAVO.Common.Geometry.Point;

namespace CALVAVO.ViewModel.Functional.Routing;

public class LayoutInfoPolyline : LayoutInfo
{
    private LineList _lineList;

    public LayoutInfoPolyline(Polyline element, FrameworkElement surface) : base(element, surface)
    {
    }

    protected override void UpdateValues(object? sender,
        System.EventArgs? e)
    {
        base.UpdateValues(sender, e);
        IEnumerable<Point> points;

        // Left and Top are read after the base refresh, so a point (5, 3) on an element at offset
        // (100, 40) becomes (105, 43).
        points = ((Polyline)Element).Points.Select(p => new Point(p.X + Left, p.Y + Top));

        LineList = new LineList(points);
    }

    public LineList LineList
    {
        get { return _lineList; }
        private set { Set(() => LineList, ref _lineList, value); }
    }
}
