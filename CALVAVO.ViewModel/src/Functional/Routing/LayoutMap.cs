/*
 * Keeps the measured positions of route areas, output nodes and input points on a functional page,
 * and signals when they change. Each element added to Elements gets a LayoutInfo bound to the
 * current Surface. Only infos that pass the IsDescendentOfSurface filter are watched, and each new
 * or changed size is written into one of three dictionaries keyed by model objects. Any dictionary
 * change bumps LayoutKey, and the public change notice arrives through a delayed event queue.
 * Other view models ask for positions directly, or send messenger messages that the map answers by
 * filling in Position.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Shapes;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using CALVAVO.Common.Collections;
using CALVAVO.Common.Geometry;
using CALVAVO.ViewModel;
using CALVAVO.Common.WPF.Layout;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model.Property;
using CALVAVO.Model.Functional;
using Rect = CALVAVO.Common.Geometry.Rect;
using Point = CALVAVO.Common.Geometry.Point;

namespace CALVAVO.ViewModel.Functional.Routing;

public class LayoutMap : ViewModelBase, ILayoutMap
{
    #region Messages

    /// <summary>
    /// Request sent over the messenger. The map whose page matches writes the recorded output node
    /// rectangle into Position, so the sender can read it back after sending.
    /// </summary>
    public class OutputNodeLayoutMessage
    {
        public Page Page { get; private set; }
        public OutputNode OutputNode { get; private set; }
        public Rect Position { get; set; }

        public OutputNodeLayoutMessage(Page page, OutputNode outputNode)
        {
            Page = page;
            OutputNode = outputNode;
        }
    }

    /// <summary>
    /// Works like the output node message, but Position is looked up per input node and per the
    /// output node its route starts from.
    /// </summary>
    public class InputNodeLayoutMessage
    {
        public Page Page { get; private set; }
        public OutputNode OutputNode { get; private set; }
        public InputNode InputNode { get; private set; }
        public Rect Position { get; set; }

        public InputNodeLayoutMessage(Page page, InputNode inputNode, OutputNode outputNode)
        {
            Page = page;
            InputNode = inputNode;
            OutputNode = outputNode;
        }
    }

    #endregion

    private static readonly ILog _log = LogManager.GetLogger(typeof(LayoutMap));
    private readonly Guid _guidId = Guid.NewGuid();

    private readonly BulkObservableCollection<FrameworkElement> _elements = new();
    private readonly BulkObservableCollection<LayoutInfo> _info = new();
    /// <summary>
    /// Filtered view of _info that holds only infos whose element is a descendant of the surface.
    /// Only these get PropertyChanged handlers and feed the dictionaries.
    /// </summary>
    private readonly IBulkObservableCollection<LayoutInfo> _infoValid;

    /// <summary>
    /// Every LayoutKeyIncrement enqueues here. Its DeQueued handler raises the public LayoutKey
    /// change, and IsUpToDate reports whether items are still waiting.
    /// </summary>
    private readonly DelayedEventQueue _delayedEventQueue = new(nameof(LayoutMap), TimeSpan.FromMilliseconds(100.0));
    private readonly FunctionalPageVM _pageVM;

    private FrameworkElement? _surface;

    private readonly Dictionary<Coordinate, Rect> _routeAreaLayouts = [];
    private readonly Dictionary<OutputNode, Rect> _outputNodeLayouts = [];
    /// <summary>
    /// Input points are keyed first by input node and then by the route's start output node, so one
    /// input node holds a separate rectangle for each start node.
    /// </summary>
    private readonly Dictionary<InputNode, Dictionary<OutputNode, Rect>> _inputNodeLayouts = [];

    /// <summary>
    /// Fixed column widths used by GetRouteAreaLayout; a column's X is the sum of all widths before
    /// it.
    /// </summary>
    private static readonly double[] _routeAreaWidths =
    [
        120.0, 52.0, //col 0
        100.0, 52.0, //col 1
        100.0, 52.0, //col 2
        100.0, 52.0, //col 3
        100.0, 52.0, //col 4
        100.0, 52.0, //col 5
        100.0, //col 6
    ];
    /// <summary>
    /// Fixed row heights, summed the same way to give a row's Y.
    /// </summary>
    private static readonly double[] _routeAreaHeights =
    [
        44.0, //row 0
        132.0, //row 1
        44.0, //row 2
        132.0, //row 3
        44.0, //row 4
        132.0, //row 5
        44.0, //row 6
        132.0, //row 7
        44.0, //row 8
    ];

    private readonly IMessenger _messenger = Messenger.Default;
    private int _layoutKey;

    public LayoutMap(FunctionalPageVM pageVM)
    {
        _pageVM = pageVM;

        _elements.CollectionChangedBulk += Elements_CollectionChangedBulk;
        // Only infos that satisfy IsDescendentOfSurface are placed in _infoValid. Its bulk change
        // event drives subscription in loadedInfos_CollectionChangedBulk.
        _infoValid = _info.CreateFilteredCopy(li => li.IsDescendentOfSurface);
        _infoValid.CollectionChangedBulk += loadedInfos_CollectionChangedBulk;

        // This is the only place LayoutKey is set through its setter, so observers are notified
        // when the queue releases an item rather than directly on each dictionary change.
        _delayedEventQueue.DeQueued += (s, e) => { LayoutKey++; };

        MessengerInstance.Register<InputNodeLayoutMessage>(this, InputNodeLayoutMessageHandler);
        MessengerInstance.Register<OutputNodeLayoutMessage>(this, OutputNodeLayoutMessageHandler);
    }

    private void OutputNodeLayoutMessageHandler(OutputNodeLayoutMessage message)
    {
        // Messages reach every registered map; the page check ignores messages meant for other
        // pages.
        if (message.Page == _pageVM.Page)
        {
            Rect layout = GetOutputNodeLayout(message.OutputNode);
            message.Position = layout;
        }
    }

    private void InputNodeLayoutMessageHandler(InputNodeLayoutMessage message)
    {
        if (message.Page == _pageVM.Page)
        {
            Rect layout = GetInputPointLayout(message.InputNode, message.OutputNode);
            message.Position = layout;
        }
    }

    /// <summary>
    /// True when no layout increment is still waiting in the delayed queue.
    /// </summary>
    public bool IsUpToDate()
    {
        return !_delayedEventQueue.HasQueuedItems;
    }

    //returns true if needs layout key increment
    private bool UpdateDictionaries(LayoutInfo info)
    {
        // Copies the info's bounds into the dictionary that matches its Data type. Returns true
        // only when an entry was added or its rectangle changed; any other Data type returns
        // false.
        Rect rect = new(info.Left, info.Top, info.Width, info.Height);
        // Zero-width or zero-height infos are skipped, so no dictionary receives an empty
        // rectangle and any earlier entry stays in place.
        if (info.Width == 0.0 || info.Height == 0.0)
        {
            return false;
        }
        if (info.Data is RouteAreaVM requestedAreaVM)
        {
            if (!_routeAreaLayouts.ContainsKey(requestedAreaVM.RoutingCoord))
            {
                _routeAreaLayouts.Add(requestedAreaVM.RoutingCoord, rect);
                return true;
            }
            else if (_routeAreaLayouts[requestedAreaVM.RoutingCoord] != rect)
            {
                _routeAreaLayouts[requestedAreaVM.RoutingCoord] = rect;
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (info.Data is OutputNodeVM outputNode)
        {
            if (!_outputNodeLayouts.ContainsKey(outputNode.FunctionalConnection))
            {
                _outputNodeLayouts.Add(outputNode.FunctionalConnection, rect);
                return true;
            }
            else if (_outputNodeLayouts[outputNode.FunctionalConnection] != rect)
            {
                _outputNodeLayouts[outputNode.FunctionalConnection] = rect;
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (info.Data is InputPointVM inputNode)
        {
            // The inner dictionary is created the first time an input node is seen, even when
            // AttachingStartPoint is not an OutputNode. In that case nothing is stored and false
            // is returned.
            if (!_inputNodeLayouts.ContainsKey(inputNode.FunctionalConnection))
            {
                _inputNodeLayouts.Add(inputNode.FunctionalConnection, new());
            }
            var pointLayouts = _inputNodeLayouts[inputNode.FunctionalConnection];
            if (inputNode.AttachingStartPoint is OutputNode startNode)
            {
                if (!pointLayouts.ContainsKey(startNode))
                {
                    pointLayouts.Add(startNode, rect);
                    return true;
                }
                else if (pointLayouts[startNode] != rect)
                {
                    pointLayouts[startNode] = rect;
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Computed from the static tables rather than from the measured _routeAreaLayouts. For row 1,
    /// column 2: x = 120 + 52 = 172, y = 44, width 100, height 132. A row or column past the table
    /// length throws from the indexer.
    /// </summary>
    public Rect GetRouteAreaLayout(Coordinate coord)
    {
        double y = _routeAreaHeights.Take(coord.Row).Sum();
        double x = _routeAreaWidths.Take(coord.Column).Sum();
        double height = _routeAreaHeights[coord.Row];
        double width = _routeAreaWidths[coord.Column];
        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// Returns default when the node has no recorded layout yet, so callers get a default rectangle
    /// instead of an exception.
    /// </summary>
    public Rect GetOutputNodeLayout(OutputNode outputNode)
    {
        if (_outputNodeLayouts.ContainsKey(outputNode))
        {
            return _outputNodeLayouts[outputNode];
        }
        else
        {
            return default;
        }
    }

    /// <summary>
    /// Both levels must be present; a missing input node or a missing start node each yields
    /// default.
    /// </summary>
    public Rect GetInputPointLayout(InputNode inputNode, OutputNode outputNode)
    {
        if (!_inputNodeLayouts.ContainsKey(inputNode))
        {
            return default;
        }
        var pointLayouts = _inputNodeLayouts[inputNode];
        if (pointLayouts.ContainsKey(outputNode))
        {
            return pointLayouts[outputNode];
        }
        return default;
    }

    /// <summary>
    /// Item1 is the route's start node and Item2 the node whose centre is wanted; input nodes are
    /// looked up per start node. A rectangle at (10, 20) sized 30 by 40 gives centre (25, 40).
    /// </summary>
    public Point GetNodeLayoutCenter(Tuple<OutputNode, Node> startNodeAndCurrNode)
    {
        Rect r;
        if (startNodeAndCurrNode.Item2 is InputNode)
        {
            r = GetInputPointLayout(startNodeAndCurrNode.Item2 as InputNode, startNodeAndCurrNode.Item1);
        }
        else
        {
            r = GetOutputNodeLayout(startNodeAndCurrNode.Item2 as OutputNode);
        }
        return new Point(r.Left + (r.Width / 2.0), r.Top + (r.Height / 2.0));
    }



    #region LayoutInfo Event Handlers

    //Subscribe/Unsubscribe to calculate dictionaries
    private void loadedInfos_CollectionChangedBulk(object? sender,
        NotifyCollectionChangedEventArgs e)
    {
        // Handlers come off departing infos first, so a removed info stops writing into the
        // dictionaries; its last recorded rectangle stays.
        if (e.OldItems != null)
        {
            foreach (LayoutInfo info in e.OldItems.OfType<LayoutInfo>())
            {
                info.PropertyChanged -= loadedInfo_PropertyChanged;
            }
        }
        if (e.NewItems != null)
        {
            // Each newly valid info is recorded at once instead of waiting for its first property
            // change.
            foreach (LayoutInfo info in e.NewItems.OfType<LayoutInfo>())
            {
                info.PropertyChanged += loadedInfo_PropertyChanged;
                if (UpdateDictionaries(info))
                {
                    LayoutKeyIncrement();
                }
            }
        }
    }

    private void loadedInfo_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Any property change re-reads the whole rectangle; UpdateDictionaries decides whether it
        // actually changed.
        if (UpdateDictionaries((LayoutInfo)sender))
        {
            LayoutKeyIncrement();
        }
    }

    #endregion

    #region Properties

    public int LayoutKey
    {
        get { return _layoutKey; }
        // Logs at Info level only when the value differs; Set stores the value and raises the
        // change.
        private set
        {
            if (value != _layoutKey)
            {
                if (_log.IsInfoEnabled)
                {
                    _log.InfoFormat("PropertyChanging.LayoutKey");
                }
            }
            Set(() => LayoutKey, ref _layoutKey, value);
        }
    }

    /// <summary>
    /// Raises the backing field by one without notification, then queues a delayed event. The
    /// DeQueued handler adds one more through the setter, which raises PropertyChanged, so the key
    /// grows by two per change.
    /// </summary>
    private void LayoutKeyIncrement()
    {
        _layoutKey += 1;
        _delayedEventQueue.Enqueue(null, null);
    }

    public Guid GuidId
    {
        get { return _guidId; }
    }

    #endregion

    private void Elements_CollectionChangedBulk(object? sender,
        NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null)
        {
            foreach (FrameworkElement element in e.OldItems.OfType<FrameworkElement>())
            {
                if (_log.IsDebugEnabled)
                {
                    _log.DebugFormat("RemoveElement({0})", element.GetType());
                }
                // All infos built for the removed element are taken out in one bulk removal and
                // then disposed.
                LayoutInfo[] rmv = _info.Where(i => i.Element == element).ToArray();
                _info.RemoveRange(rmv);
                foreach (var li in rmv)
                {
                    li.Dispose();
                }
            }
        }
        // Without a surface no infos are created; the Surface setter later builds them for every
        // element in _elements.
        if (e.NewItems != null && _surface != null)
        {
            foreach (FrameworkElement element in e.NewItems.OfType<FrameworkElement>())
            {
                if (_log.IsDebugEnabled)
                {
                    _log.DebugFormat("AddElement({0})", element.GetType());
                }
                // Polylines get the subclass that also tracks their points as a LineList.
                if (element is Polyline pl)
                {
                    _info.Add(new LayoutInfoPolyline(pl, _surface));
                }
                else
                {
                    _info.Add(new LayoutInfo(element, _surface));
                }
            }
        }
    }

    /// <summary>
    /// The Element that acts as the Root of the visual tree.  
    /// </summary>
    public FrameworkElement? Surface
    {
        get { return _surface; }
        set
        {
            if (_surface != value)
            {
                if (_surface != null)
                {
                    _surface.LayoutUpdated -= Surface_LayoutUpdated;
                }
                // Every info is tied to the old surface, so all are removed, disposed and rebuilt
                // from _elements against the new one. Setting null leaves _info empty.
                LayoutInfo[] clrInfa = _info.ToArray();
                _info.Clear();
                foreach (var li in clrInfa)
                {
                    li.Dispose();
                }
                _surface = value;
                if (value != null)
                {
                    // Polyline elements get LayoutInfoPolyline, as on the add path.
                    _info.AddRange(_elements.Select(e => e is Polyline pl ? new LayoutInfoPolyline(pl, value) : new LayoutInfo(e, value)));
                    // Subscribed after the rebuild and then invoked once, so the handler runs at
                    // once for the new surface.
                    _surface.LayoutUpdated += Surface_LayoutUpdated;
                    Surface_LayoutUpdated(_surface, null);
                }
                RaisePropertyChanged(() => Surface);
            }
        }
    }

    private void Surface_LayoutUpdated(object? sender, EventArgs? e)
    {
        double w = _surface.ActualWidth;
        double h = _surface.ActualHeight;
    }

    /// <summary>
    /// Elements to track relative layout information for:
    /// </summary>
    public ICollection<FrameworkElement> Elements
    {
        get { return _elements; }
    }

    private IBulkObservableCollection<LayoutInfo> ElementInfo
    {
        get { return _info; }
    }
}
