/*
 * Represents one routing cell of a functional page grid and works out the polyline a route follows
 * through it. At construction it finds which model grid cells map onto its routing coordinate. It
 * marks itself blocked whenever the page has an entry in any of them, and re-checks on each page
 * change. CalcPointsThrough turns an entry point and a RouteAreaEntryExit into three points,
 * taking cell bounds and node positions from LayoutMap and channel offsets from RouteAreas. Route
 * sections register and unregister themselves, so RoutesThrough lists what is currently recorded
 * as passing through.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using log4net;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Common.Geometry;
using System;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;

namespace CALVAVO.ViewModel.Functional.Routing;

public class RouteAreaVM : BlockVM
{

    /// <summary>
    /// Visual row for each model row when the model column is 0, indexed by model row 0 to 16.
    /// </summary>
    private static readonly int[] _fromModelRow0Lookup = [
            0, 1, 1, 1, 
            2, 3, 3, 3, 
            4, 5, 5, 5, 
            6, 7, 7, 7, 
            8
        ];

    /// <summary>
    /// Visual row for every other model column; every model row maps to an odd visual row except
    /// the last, which maps to 8.
    /// </summary>
    private static readonly int[] _fromModelRowLookup =
    [
        1, 1, 1, 1,
        3, 3, 3, 3,
        5, 5, 5, 5,
        7, 7, 7, 7,
        8
    ];

    private static readonly ILog _log = LogManager.GetLogger(typeof(RouteAreaVM));
    private readonly int _visualRow;
    private readonly int _visualCol;
    private readonly int _visualRowSpan;
    private readonly int _routingRow;
    private readonly int _routingCol;
    private readonly Coordinate[] _coveredModelCoords;
    private bool _isBlocked;
    private readonly List<RouteAreaEntryExit> _routeInfos = [];

    public RouteAreaVM(FunctionalPageVM parent, int visualRow, int visualCol, int visualRowSpan, int routingRow,
        int routingCol) : base(parent)
    {
        _visualRow = visualRow;
        _visualCol = visualCol;
        _visualRowSpan = visualRowSpan;
        _routingRow = routingRow;
        _routingCol = routingCol;

        Page.FunctionalPageChangedEventInfo
            .WeakSubscribe<Page, RouteAreaVM, FunctionalPageChangedEventArgs>(parent.Page, this,
                (t, s, e) => t.Page_FunctionalPageChanged(s, e));
        // Scans every model cell and keeps those whose mapped coordinate is this area. Mapped
        // columns are always even (modelCol * 2), so an area in an odd routing column covers no
        // cells and never becomes blocked.
        List<Coordinate> coords = new();
        for (int col = 0; col < Constants.FUNCTIONAL_DIAGRAM_COLUMNS; col++)
        {
            for (int row = 0; row < Constants.FUNCTIONAL_DIAGRAM_ROWS; row++)
            {
                Coordinate pt = FromModelRowCol(row, col);
                if (pt.Column == _routingCol && pt.Row == _routingRow)
                {
                    coords.Add(new Coordinate(row, col));
                }
            }
        }
        _coveredModelCoords = coords.ToArray();

        // Called once directly so IsBlocked reflects the page before any change event arrives;
        // both arguments are null and are not read.
        Page_FunctionalPageChanged(null, null);
    }

    private void Page_FunctionalPageChanged(object? sender, FunctionalPageChangedEventArgs? e)
    {
        bool isBlocked = false;
        foreach (var modelCoord in _coveredModelCoords)
        {
            if (Page.HasEntry(modelCoord.Row, modelCoord.Column))
            {
                isBlocked = true;
            }
        }
        IsBlocked = isBlocked;
    }

    public override int VisualColumn
    {
        get { return _visualCol; }
    }

    public override int VisualRow
    {
        get { return _visualRow; }
    }

    public override int VisualRowSpan
    {
        get { return _visualRowSpan; }
    }

    public int RoutingRow
    {
        get { return _routingRow; }
    }

    public int RoutingCol
    {
        get { return _routingCol; }
    }

    public Coordinate RoutingCoord
    {
        get { return new Coordinate(_routingRow, _routingCol); }
    }

    public bool IsBlocked
    {
        get { return _isBlocked; }
        private set
        {
            if (value != _isBlocked)
            {
                Set(() => IsBlocked, ref _isBlocked, value);
            }
        }
    }

    //this samples 16 down to 9 (routing), and 9 across to 16 (routing)
    public static Coordinate FromModelRowCol(int modelRow, int modelCol)
    {
        // Model row 5, column 0 gives visual (3, 0); model row 5, column 2 gives (3, 4).
        int visualCol = modelCol * 2;
        int visualRow = 0;
        if (modelCol == 0)
        {
            visualRow = _fromModelRow0Lookup[modelRow];
        }
        else
        {
            visualRow = _fromModelRowLookup[modelRow];
        }
        return new Coordinate(visualRow, visualCol);
    }

    /// <summary>
    /// Yields the master location first, if present, then each reference location; either may be
    /// absent.
    /// </summary>
    private static IEnumerable<GridPlacement> ElementLocations(CALVAVO.Model.Element.Base element)
    {
        if (element.Properties.MasterLocation != null)
        {
            yield return element.Properties.MasterLocation.Value;
        }

        if (element.Properties.ReferenceLocations != null)
        {
            foreach (var gridLocation in element.Properties.ReferenceLocations.Value)
            {
                yield return gridLocation;
            }
        }
    }

    /// <summary>
    /// RouteAreas picks the channel for this start node in this routing row, and GetY converts it
    /// to a Y inside the cell bounds.
    /// </summary>
    private double CalcLineY(OutputNode startNode, Rect bounds, LayoutMap layoutMap)
    {
        RouteAreas routeAreas = Parent.RouteAreas;
        int channel = routeAreas.ChannelForNodeRow(startNode, RoutingRow);
        if (_log.IsDebugEnabled)
        {
            _log.DebugFormat("R{2}C{3}.{0}: Channel:{1}", startNode.Owner.Parent.FullName, channel, _routingRow, _routingCol);
        }
        return routeAreas.GetY(layoutMap, RoutingRow, channel, bounds.Top, bounds.Height);
    }

    private double CalcLineX(OutputNode startNode, Rect bounds)
    {
        RouteAreas routeAreas = Parent.RouteAreas;
        double w = bounds.Width;
        int channel = routeAreas.ChannelForNodeCol(startNode, RoutingCol);
        int maxChannel = routeAreas.ColumnMaxChannel(RoutingCol);
        // Splits the width into maxChannel + 2 equal gaps and places channel n at gap n + 1, which
        // keeps lines off both edges. Width 100 and maxChannel 3 give gaps of 20, so channel 0
        // sits 20 from the left and channel 3 at 80.
        return w / (maxChannel + 2) * (channel + 1) + bounds.Left;
    }

    /// <summary>
    /// As an iterator, the body runs only when the result is first enumerated, and any
    /// ArgumentException is thrown only then.
    /// </summary>
    public IEnumerable<Point> CalcPointsThrough(LayoutMap layoutMap, RouteAreaEntryExit info, Point entryPoint,
        OutputNode startNode)
    {
        Vector exitVector = info.Exit.Vector;

        // Uses the fixed table layout for this cell, not the measured one.
        Rect bounds = layoutMap.GetRouteAreaLayout(RoutingCoord);
        double midX;
        // With a vertical slot the line moves to its channel X; otherwise it keeps the entry X.
        if (info.NeedsVerticalSlot)
        {
            midX = CalcLineX(info.StartNode, bounds);
        }
        else
        {
            midX = entryPoint.X;
        }
        double midY = entryPoint.Y;

        double exitY;
        // An explicit line height takes precedence: the exit Y is the vertical centre of the
        // recorded node, and input points are looked up per start node.
        if (info.Exit.LineHeight != null)
        {
            if (info.Exit.LineHeight is OutputNode)
            {
                Rect outputNodeBounds = layoutMap.GetOutputNodeLayout(info.Exit.LineHeight as OutputNode);
                exitY = outputNodeBounds.Top + (outputNodeBounds.Height / 2);
            }
            else if (info.Exit.LineHeight is InputNode)
            {
                Rect inputNodeBounds = layoutMap.GetInputPointLayout(info.Exit.LineHeight as InputNode, startNode);
                exitY = inputNodeBounds.Top + (inputNodeBounds.Height / 2);
            }
            else
            {
                throw new ArgumentException();
            }
        }
        else if (exitVector == Vector.North)
        {
            exitY = bounds.Top;
        }
        else if (exitVector == Vector.South)
        {
            exitY = bounds.Top + bounds.Height;
        }
        else
        {
            exitY = CalcLineY(info.StartNode, bounds, layoutMap);
        }

        double exitX;
        if (exitVector == Vector.North || exitVector == Vector.South)
        {
            exitX = midX;
        }
        else if (exitVector == Vector.West)
        {
            exitX = bounds.Left;
        }
        else if (exitVector == Vector.East)
        {
            exitX = bounds.Left + bounds.Width;
        }
        else
        {
            throw new ArgumentException();
        }
        // The entry point itself is not yielded; the path goes to midX at entry height, vertically
        // to exitY, then across to exitX.
        yield return new Point(midX, midY);
        yield return new Point(midX, exitY);
        yield return new Point(exitX, exitY);
    }

    /// <summary>
    /// The list keeps duplicates, and UnRegisterRouteSection removes only the first matching entry.
    /// </summary>
    public void RegisterRouteSection(RouteAreaEntryExit route)
    {
        _routeInfos.Add(route);
    }

    public void UnRegisterRouteSection(RouteAreaEntryExit route)
    {
        _routeInfos.Remove(route);
    }

    /// <summary>
    /// Enumerates the live list, so registering or unregistering during iteration makes the List
    /// enumerator throw InvalidOperationException.
    /// </summary>
    public IEnumerable<RouteAreaEntryExit> RoutesThrough
    {
        get
        {
            foreach (var route in _routeInfos)
            {
                yield return route;
            }
        }
    }
}
