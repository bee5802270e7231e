/*
 * View model for one connection on a functional page. It looks up the grid coordinates of the
 * connection's output and input nodes in the parent page's route areas, runs an A* search between
 * them, and publishes the path as a sequence of route-area entry/exit pairs. The route is
 * recalculated when either connected element raises Updated with a moved coordinate, or when a
 * route area on the current route becomes blocked. Through the messenger it tracks selection and
 * device monitoring state, and it asks for selection on mouse down.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using GalaSoft.MvvmLight;

using log4net;

using CALVAVO.Common.Geometry;
using CALVAVO.Common.WeakEvents;

using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Services;
using CALVAVO.Model.Functional;

using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Functional.Routing;

using System.Windows.Input;

#endregion

namespace CALVAVO.ViewModel.Functional
{
    public class ConnectionVM : ViewModelBase
    {
        #region Variables

        private static readonly ILog _log = log4net.LogManager.GetLogger(typeof(ConnectionVM));

        /// <summary>
        /// Scopes returned by the weak subscriptions to the two connected elements. Dispose(bool)
        /// disposes them to end those subscriptions.
        /// </summary>
        private readonly List<Scope> _scopesToDispose = new List<Scope>();

        private readonly FunctionalPageVM _parent;

        private readonly Connection _connection;

        private readonly Model.Property.OutputNode _startNode;
        private readonly Model.Property.InputNode _endNode;

        private Coordinate _startCoord;
        private Coordinate _endCoord;

        /// <summary>
        /// Assigned through the Route setter so that route-area registration and the
        /// PropertyChanged handlers stay in step with the current route.
        /// </summary>
        private IEnumerable<RouteAreaEntryExit> _route;

        /// <summary>
        /// Null while monitoring is off. Otherwise it holds one of the state names set by
        /// DeviceStateChanged.
        /// </summary>
        private string _deviceState;
        private bool _isSelectedItem;

        private StandardCommand _mouseDownCommand;

        #endregion

        #region Constructor

        public ConnectionVM(FunctionalPageVM parent, Connection connection)
        {
            _parent = parent;
            _connection = connection;

            if (_log.IsInfoEnabled)
            {
                _log.InfoFormat("Created: {0}", this);
            }

            _startNode = _connection.Output;
            _endNode = _connection.Input;

            // Calling .Value throws if NodeCoord returns null, so both nodes must already have a
            // coordinate when this view model is built.
            _startCoord = _parent.RouteAreas.NodeCoord(_startNode).Value;
            _endCoord = _parent.RouteAreas.NodeCoord(_endNode).Value;

            // Weak subscriptions to the Updated event of each node's owning element
            // (Owner.Parent). The lambda receives this view model as t.
            Scope s1 = Common.WeakEvents.Extensions.WeakSubscribe<Model.Element.Base, ConnectionVM, EventArgs>(Model.Element.Base.UpdatedEventInfo, _startNode.Owner.Parent, this, (t, s, e) => t.ConnectedElement_Updated(s, e));
            Scope s2 = Common.WeakEvents.Extensions.WeakSubscribe<Model.Element.Base, ConnectionVM, EventArgs>(Model.Element.Base.UpdatedEventInfo, _endNode.Owner.Parent, this, (t, s, e) => t.ConnectedElement_Updated(s, e));

            _scopesToDispose.Add(s1);
            _scopesToDispose.Add(s2);

            // True when the connection, the start node or either endpoint element is selected. It
            // is also true when a selected ElementReference has this start node as its OutputNode
            // and lies on the page of the end node's master location.
            MessengerInstance.Register<SelectionChangedMessage>(this, (msg) =>
            {
                IsThisOrEndpointSelectedItem =

                    // My location?
                    (from i in new object[] { _connection, _startNode, _startNode.Owner.Parent, _endNode.Owner.Parent } where msg.SelectedItems.Contains(i) select i).Any() ||

                    // My parent element?
                    (from item in msg.SelectedItems where item is ElementReference && (item as ElementReference).OutputNode == _startNode && _endNode.Owner.MasterLocation.Value != null && (item as ElementReference).Page == _endNode.Owner.MasterLocation.Value.Page select item).Any();
            });

            // Sets the initial state because no SelectionChangedMessage has arrived yet. Only the
            // connection itself is checked here.
            IsThisOrEndpointSelectedItem = RootVM.Find(MessengerInstance).SelectedItems.SelectedItems.Contains(_connection);

            MessengerInstance.Register<DeviceStateChangedMessage>(this, DeviceStateChanged);

            // First route, computed from the coordinates resolved above.
            RouteRecalculate();
        }

        /// <summary>
        /// A null coordinate leaves the stored one unchanged. If both ends moved, the route is
        /// searched twice, and the second search uses both new coordinates.
        /// </summary>
        void ConnectedElement_Updated(object sender, EventArgs e)
        {
            Coordinate? newStart = _parent.RouteAreas.NodeCoord(_startNode);
            Coordinate? newEnd = _parent.RouteAreas.NodeCoord(_endNode);

            if (newStart.HasValue && newStart.Value != _startCoord)
            {
                _startCoord = newStart.Value;
                RouteRecalculate();
            }

            if (newEnd.HasValue && newEnd.Value != _endCoord)
            {
                _endCoord = newEnd.Value;
                RouteRecalculate();
            }
        }

        #endregion

        #region Disposing

        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Goes through the Route setter, which unregisters the route and detaches the
                // route-area handlers.
                Route = null;

                foreach (var scope in _scopesToDispose)
                {
                    scope.Dispose();
                }

                MessengerInstance.Unregister<DeviceStateChangedMessage>(this);
            }
        }

        #endregion

        #region Properties

        public FunctionalPageVM Parent
        {
            get { return _parent; }
        }

        public IEnumerable<RouteAreaEntryExit> Route
        {
            get
            {
                return _route;
            }
            set
            {
                // Reference comparison: a new list with the same contents still counts as a change
                // and is re-registered.
                if (_route != value)
                {
                    // The old route is unregistered and its handlers removed before the new one is
                    // registered. This keeps each route area from holding a handler for a route
                    // that is no longer current.
                    if (_route != null)
                    {
                        Parent.RouteAreas.UnRegisterRoute(_route);
                        foreach (RouteAreaEntryExit route in _route)
                        {
                            _parent.RouteAreas[route.ThroughCoord].PropertyChanged -= RouteArea_PropertyChanged;
                        }
                    }
                    if (value != null)
                    {
                        Parent.RouteAreas.RegisterRoute(value);
                        foreach (RouteAreaEntryExit route in value)
                        {
                            _parent.RouteAreas[route.ThroughCoord].PropertyChanged += RouteArea_PropertyChanged;
                        }
                    }

                    Set(() => Route, ref _route, value);
                }
            }
        }

        void RouteArea_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change to blocked starts a new search. A route area becoming unblocked keeps
            // the current route.
            if (e.PropertyName == "IsBlocked" && (sender as RouteAreaVM).IsBlocked)
            {
                RouteRecalculate();
            }
        }

        public void RouteRecalculate()
        {
            // The start boundary point runs from the start coordinate to the cell given by
            // Move(0,1). The end point runs from Move(0,-1) of the end coordinate to the end
            // coordinate itself.
            var start = RouteAreaBoundaryPoint.Create(_startNode, _startCoord, _startCoord.Move(0,1), _startNode);
            var end = RouteAreaBoundaryPoint.Create(_startNode, _endCoord.Move(0, -1), _endCoord, _endNode);

            int neighbourExploreCount;
            // neighbourExploreCount is not used after the search.
            var route = new AStar().FindPath(_parent.RouteAreas, start, end, out neighbourExploreCount);

            // Convert the list of points into a list of route-area-entry-exit points.
            var result = new List<RouteAreaEntryExit>();

            // Each entry pairs two consecutive path points. For example, points p0..p3 give
            // (p0,p1), (p1,p2) and (p2,p3). A path with one point or none gives an empty route.
            int startAt = 1;

            for (int i = startAt; i < route.Count; i++ )
            {
                result.Add(new RouteAreaEntryExit(route[i - 1], route[i]));
            }

            // A new list is built each time, so the setter always unregisters the old route and
            // registers this one.
            Route = result;
        }

        public Model.Property.OutputNode StartNode
        {
            get { return _startNode; }
        }

        public Model.Property.InputNode EndNode
        {
            get { return _endNode; }
        }

        #endregion

        #region Device-state

        private void DeviceStateChanged(DeviceStateChangedMessage message)
        {
            // With monitoring on, the state changes only when the message lists this connection.
            // Otherwise the earlier state is kept, or set to "OFF" if there is none yet. With
            // monitoring off, the state is cleared to null.
            if (message.MonitoringOn)
            {
                // Relevant device?
                if (message.Connections != null && message.Connections.Contains(_connection))
                {
                    // An OperatingStateType value not listed here leaves DeviceState unchanged.
                    switch (message.State)
                    {
                        case OperatingStateType.OFF:
                            DeviceState = "OFF";
                            break;
                        case OperatingStateType.ON:
                            DeviceState = "ON";
                            break;
                        case OperatingStateType.FAULT:
                            DeviceState = "FAULT";
                            break;
                        case OperatingStateType.LIVE:
                            DeviceState = "LIVE";
                            break;
                        case OperatingStateType.STARTUP:
                            DeviceState = "STARTUP";
                            break;
                    }
                }

                if (DeviceState == null)
                {
                    DeviceState = "OFF";
                }
            }
            else
            {
                DeviceState = null;
            }
        }

        public string DeviceState
        {
            get
            {
                return _deviceState;
            }

            private set
            {
                Set(() => DeviceState, ref _deviceState, value);
            }
        }

        #endregion

        public override string ToString()
        {
            // Reads the element names through the connection's Start and End rather than the
            // cached nodes.
            return string.Format("{0} to {1}", _connection.Start.Owner.Parent.Properties.Name.Value, _connection.End.Owner.Parent.Properties.Name.Value);
        }

        #region Drag

        public bool IsThisOrEndpointSelectedItem
        {
            get
            {
                return _isSelectedItem;
            }
            set
            {
                Set(() => IsThisOrEndpointSelectedItem, ref _isSelectedItem, value);
            }
        }

        /// <summary>
        /// Created on first access and then reused.
        /// </summary>
        public ICommand MouseDownCommand
        {
            get
            {
                if (_mouseDownCommand == null)
                {
                    _mouseDownCommand = new StandardCommand(MouseDown);
                }
                return _mouseDownCommand;
            }
        }

        private void MouseDown()
        {
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("MouseDown");
            }

            // Sends the request through the messenger rather than setting
            // IsThisOrEndpointSelectedItem directly.
            SelectItemMessage message = new SelectItemMessage(_connection);
            MessengerInstance.Send(message);
        }

        #endregion
    }
}
