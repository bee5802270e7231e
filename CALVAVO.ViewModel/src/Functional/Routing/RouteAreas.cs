/*
 * Tracks which route sections pass through each cell of a 9-by-13 grid of routing areas on one
 * functional page. It assigns each route's start node a parallel channel in every routing row and
 * column. Registering or unregistering a route updates the affected RouteAreaVM and queues a
 * delayed recalculation. That recalculation rebuilds all row and column assignments under
 * _channelLock and then publishes a new ChannelAssignmentKey. Rows are assigned before columns
 * because column ordering compares heights using the finished row assignments. Drawing code reads
 * channel indices, per-row or per-column maxima, and GetY, which turns a row channel into a y
 * coordinate.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using CALVAVO.Model.Services;
using CALVAVO.Model.Functional;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;

using System.Linq;
using System.Xml.Linq;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Common.Geometry;
using CALVAVO.Model.Property;
using GalaSoft.MvvmLight.Messaging;

namespace CALVAVO.ViewModel.Functional.Routing
{
    /// <summary>
    /// Management of route pass-throughs, and wire switching
    /// </summary>
    public class RouteAreas : ViewModelBase, IEnumerable<RouteAreaVM>
    {
        /// <summary>
        /// Every routing area keyed by its grid coordinate; filled once in the constructor and
        /// never changed afterwards, so the indexer's key set is fixed.
        /// </summary>
        private readonly Dictionary<Coordinate, RouteAreaVM> _areas;
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(RouteAreas));

        /// <summary>
        /// Every registered route section across all routes, and the sole input to
        /// ResetChannelAssignments; the same section may appear more than once, and UnRegisterRoute
        /// removes only the first equal match per section.
        /// </summary>
        private readonly List<RouteAreaEntryExit> _routeInfos = new List<RouteAreaEntryExit>();
        /// <summary>
        /// Routing row index to (start node to channel index); rebuilt from scratch on each
        /// recalculation and read by the row query methods and GetY.
        /// </summary>
        private readonly Dictionary<int, Dictionary<OutputNode, int>> _channelAssignmentsForRows = new Dictionary<int, Dictionary<OutputNode, int>>();
        /// <summary>
        /// Routing column index to (start node to channel index), after compaction; rebuilt on each
        /// recalculation.
        /// </summary>
        private readonly Dictionary<int, Dictionary<OutputNode, int>> _channelAssignmentsForCols = new Dictionary<int, Dictionary<OutputNode, int>>();
        /// <summary>
        /// Per routing row, the distinct (start node, line-height node) pairs of sections whose
        /// entry or exit carries an explicit LineHeight; GetY uses them as fixed anchors.
        /// </summary>
        private readonly Dictionary<int, Tuple<OutputNode, Node>[]> _nodesWithExplicitHeightForRows = new Dictionary<int, Tuple<OutputNode, Node>[]>();
        private readonly Page _page;
        private readonly FunctionalPageVM _pageVM;
        /// <summary>
        /// Defers recalculation after route changes; its DeQueued event, wired in the constructor,
        /// runs ResetChannelAssignments.
        /// </summary>
        private readonly DelayedEventQueue _calculateChannelQueue;
        private readonly IMessenger _messenger;

        /// <summary>
        /// Guards _routeInfos and the assignment dictionaries between registration, recalculation
        /// and the query methods.
        /// </summary>
        private readonly object _channelLock = new object();
        private Guid _channelAssignmentKey;


        /// <summary>
        /// constructs a new assignment for the area mapping
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="messenger"></param>
        public RouteAreas(FunctionalPageVM parent, IMessenger messenger)
        {
            _pageVM = parent;
            _page = parent.Page;
            _messenger = messenger;
            _areas = new Dictionary<Coordinate, RouteAreaVM>();
            // Builds 9 areas for each i from 0 to 12, giving the 0–8 by 0–12 key range that MaxRow
            // and MaxCol describe; each start offset is the previous offset plus the previous
            // 1-or-3 argument (0+1=1, 1+3=4, 4+1=5 and so on).
            for (int i = 0; i <= 12; i++)
            {
                _areas.Add(new Coordinate(0, i), new RouteAreaVM(parent, 0, i, 1, 0, i)); //pass through after column 0
                _areas.Add(new Coordinate(1, i), new RouteAreaVM(parent, 1, i, 3, 1, i)); //Functional Area
                _areas.Add(new Coordinate(2, i), new RouteAreaVM(parent, 4, i, 1, 2, i));
                _areas.Add(new Coordinate(3, i), new RouteAreaVM(parent, 5, i, 3, 3, i));
                _areas.Add(new Coordinate(4, i), new RouteAreaVM(parent, 8, i, 1, 4, i));
                _areas.Add(new Coordinate(5, i), new RouteAreaVM(parent, 9, i, 3, 5, i));
                _areas.Add(new Coordinate(6, i), new RouteAreaVM(parent, 12, i, 1, 6, i));
                _areas.Add(new Coordinate(7, i), new RouteAreaVM(parent, 13, i, 3, 7, i));
                _areas.Add(new Coordinate(8, i), new RouteAreaVM(parent, 16, i, 1, 8, i));
            }

            // The queue name includes the page number, so each page gets its own queue.
            _calculateChannelQueue = new DelayedEventQueue("RouteAreas" + parent.PageNumber.ToString(), TimeSpan.FromMilliseconds(100));
            _calculateChannelQueue.DeQueued += ResetChannelAssignments;
        }

        /// <summary>
        /// Highest routing row and column indices, inclusive, used as loop bounds by
        /// ResetChannelAssignments.
        /// </summary>
        public int MaxRow { get { return 8; } }
        public int MaxCol { get { return 12; } }

        /// <summary>
        /// Yields areas in the dictionary's enumeration order, which Dictionary does not guarantee
        /// to be row or column order.
        /// </summary>
        public IEnumerator<RouteAreaVM> GetEnumerator()
        {
            foreach (var kvp in _areas)
                yield return kvp.Value;
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for any coordinate outside the grid built in the
        /// constructor, including during route registration.
        /// </summary>
        public RouteAreaVM this[Coordinate coord]
        {
            get
            {
                if (_areas.ContainsKey(coord))
                    return _areas[coord];
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// An input node always uses its owner's parent module entry; an output node first uses its
        /// own page entry and falls back to the module's. Returns null when the page has neither,
        /// and throws for any other Node subtype.
        /// </summary>
        public Coordinate? NodeCoord(Node node)
        {
            int row, col;
            if (node is InputNode)
            {
                if (_page.HasEntry(new PageEntry(((InputNode)node).Owner.Parent), out row, out col))
                    return RouteAreaVM.FromModelRowCol(row, col);
                else
                    return null;
            }
            else if (node is OutputNode)
            {
                if (_page.HasEntry(new PageEntry((OutputNode)node), out row, out col))
                    return RouteAreaVM.FromModelRowCol(row, col);
                else if (_page.HasEntry(new PageEntry(((OutputNode)node).Owner.Parent), out row, out col))   //default to module coordinates if not an entry/exit
                    return RouteAreaVM.FromModelRowCol(row, col);
                else
                    return null;
            }
            else
                throw new Exception("node must be input or output node");
        }


        /// <summary>
        /// Channel queries keep returning the old assignments until the queued
        /// ResetChannelAssignments runs. The route sequence is enumerated up to three times: by
        /// AddRange, by the loop, and by debug logging.
        /// </summary>
        public void RegisterRoute(IEnumerable<RouteAreaEntryExit> route)
        {
            lock(_channelLock)
            {
                _routeInfos.AddRange(route);
                foreach (var ri in route)
                    this[ri.ThroughCoord].RegisterRouteSection(ri);
                if (_log.IsDebugEnabled)
                    _log.DebugFormat("RegisterRoute.Page{0}.{1}", _pageVM.PageNumber, string.Join("->", route.Select(r => string.Format("({0},{1})", r.ThroughCoord.Row, r.ThroughCoord.Column))));
                // Passes no sender or arguments; ResetChannelAssignments ignores both.
                _calculateChannelQueue.Enqueue(null, null);
            }
        }

        /// <summary>
        /// Sections are matched by equality in _routeInfos, and a recalculation is queued even if
        /// nothing was removed.
        /// </summary>
        public void UnRegisterRoute(IEnumerable<RouteAreaEntryExit> route)
        {
            lock(_channelLock)
            {
                foreach (var ri in route)
                {
                    _routeInfos.Remove(ri);
                    this[ri.ThroughCoord].UnRegisterRouteSection(ri);
                }
                _calculateChannelQueue.Enqueue(null, null);
            }
        }


        /// <summary>
        /// Replaced with a fresh Guid at the end of every recalculation; MvvmLight's Set raises
        /// PropertyChanged, so bindings on this key learn that the channel assignments changed.
        /// </summary>
        public Guid ChannelAssignmentKey
        {
            get { return _channelAssignmentKey; }
            private set { Set(() => ChannelAssignmentKey, ref _channelAssignmentKey, value); }
        }

        /// <summary>
        /// Returns the highest channel index used in the row, so the row holds this plus one
        /// channels when it has any; an unknown or empty row also returns 0, indistinguishable from
        /// a single channel.
        /// </summary>
        public int RowMaxChannel(int iRow)
        {
            lock(_channelLock)
            {
                if (!_channelAssignmentsForRows.ContainsKey(iRow))
                    return 0;
                var channels = _channelAssignmentsForRows[iRow];
                if (channels.Count == 0)
                    return 0;
                return channels.Max(v => v.Value);
            }
        }
        public int ColumnMaxChannel(int iCol)
        {
            lock(_channelLock)
            {
                if (!_channelAssignmentsForCols.ContainsKey(iCol))
                    return 0;
                var channels = _channelAssignmentsForCols[iCol];
                if (channels.Count == 0)
                    return 0;
                return channels.Max(v => v.Value);
            }
        }

        /// <summary>
        /// Returns 0 both for a node on channel 0 and for a node or row with no assignment.
        /// </summary>
        public int ChannelForNodeRow(OutputNode node, int iRow)
        {
            lock(_channelLock)
            {
                if (!_channelAssignmentsForRows.ContainsKey(iRow))
                    return 0;
                var channels = _channelAssignmentsForRows[iRow];
                if (!channels.ContainsKey(node))
                    return 0;
                return channels[node];
            }
        }

        /// <summary>
        /// Places a row channel between top and top+height. Needs a recalculation to have produced
        /// entries for routingRow, because both dictionaries are indexed directly and throw
        /// KeyNotFoundException otherwise; it reads them without taking _channelLock itself.
        /// </summary>
        public double GetY(LayoutMap layoutMap, int routingRow, int channel, double top, double height)
        {
            var channels = _channelAssignmentsForRows[routingRow];
            var nodesWithExplicit = _nodesWithExplicitHeightForRows[routingRow]; //nodes which have explicit vertical lines
            int maxChannel = RowMaxChannel(routingRow);
            // Maps each channel that holds a node with an explicit line height to that line's
            // center y; if several such nodes share a channel, the first one listed wins.
            var channelToNodeYDict = new Dictionary<int, double>();
            foreach (var ni in nodesWithExplicit) 
            {
                OutputNode node = ni.Item1;
                Node lineNode = ni.Item2;
                if (channels.ContainsKey(node))
                {
                    int nodechannel = channels[node];
                    if (!channelToNodeYDict.ContainsKey(nodechannel))
                    {
                        var layout = layoutMap.GetNodeLayoutCenter(new Tuple<OutputNode, Node>(node, lineNode));
                        channelToNodeYDict.Add(nodechannel, layout.Y);
                    }
                }
            }

            //find the channel closest to the desired channel, which has a node with an explicit (theirs or ours) height
            double top0 = top;
            // With no anchored lower channel, the span starts at top and all of channels
            // 0..channel-1 count as free slots before this one.
            int channels0 = channel;
            for (int c = channel - 1; c >= 0; c--)
            {
                if (channelToNodeYDict.ContainsKey(c))
                {
                    top0 = channelToNodeYDict[c];
                    channels0 = channel - c - 1;
                    break;
                }
            }
            // With no anchored higher channel, the span ends at top+height and every channel up to
            // the row maximum counts as a free slot after this one.
            int channels1 = RowMaxChannel(routingRow) - channel;
            double height1 = top + height;
            for (int c = channel + 1; c <= maxChannel; c++)
            {
                if (channelToNodeYDict.ContainsKey(c))
                {
                    height1 = channelToNodeYDict[c];
                    channels1 = c - channel - 1;
                    break;
                }
            }
            double totalChannelHeight = height1 - top0;

            //distribute all channels: 1 = present channel, channels0 = free channels below it, channels1 = free channels above it
            int totalChannels = 1 + channels0 + channels1;
            // Splits the span into totalChannels+1 equal gaps so no channel sits on a boundary.
            // Without anchors, top 0, height 100, max channel 3 and channel 1 give channels0=1,
            // channels1=2, gap 20 and y=40, so channels 0–3 land at 20, 40, 60, 80. If channel 0
            // is anchored at y 10, channel 1 gives top0=10, channels0=0, gap 90/4=22.5 and y=32.5.
            double commonChannelSize = totalChannelHeight / ((double)totalChannels + 1.0);

            return top0 + commonChannelSize*((double)channels0 + 1);
        }



        /// <summary>
        /// Column counterpart of ChannelForNodeRow, also returning 0 for missing entries.
        /// </summary>
        public int ChannelForNodeCol(OutputNode node, int iCol)
        {
            lock(_channelLock)
            {
                if (!_channelAssignmentsForCols.ContainsKey(iCol))
                    return 0;
                var channels = _channelAssignmentsForCols[iCol];
                if (!channels.ContainsKey(node))
                    return 0;
                return channels[node];
            }
        }



        /// <summary>
        /// Algorithm: 
        /// Process each routing row: 0-8
        /// Order the start nodes of the routes passing horizontally through the routing row and assign the channels in that order.
        /// Process each routing column: 0-12
        /// Order the vertical routes by interleaving the output nodes' preferred heights with pass-throughs,
        /// then compact the channels so routes which don't share a row can share a channel.
        /// </summary>
        private void ResetChannelAssignments(Object sender, EventArgs e)
        {
            lock(_channelLock)
            {
                if (_log.IsInfoEnabled)
                    _log.InfoFormat("ResetChannelAssignments.Page{0}.Begin", _pageVM.PageNumber);
                // Every row from 0 to MaxRow gets an entry, even an empty one, so GetY's direct
                // lookups succeed for any row in range after the first recalculation.
                _channelAssignmentsForRows.Clear();
                _nodesWithExplicitHeightForRows.Clear();
                for (int iRoutingRow = 0; iRoutingRow <= MaxRow; iRoutingRow++)
                {
                    var allRoutesInRow = _routeInfos.Where(ri => ri.ThroughCoord.Row == iRoutingRow).ToArray();

                    //save nodes which have explicit channel-height info
                    var entryLinesWithExplicitHeights = allRoutesInRow.Where(ri => ri.Entry.LineHeight != null).Select(ri => new Tuple<OutputNode, Node>(ri.StartNode, ri.Entry.LineHeight));
                    var exitLinesWithExplicitHeights = allRoutesInRow.Where(ri => ri.Exit.LineHeight != null).Select(ri => new Tuple<OutputNode, Node>(ri.StartNode, ri.Exit.LineHeight));
                    // Distinct relies on Tuple value equality, so a node whose entry and exit name
                    // the same line-height node is recorded once.
                    _nodesWithExplicitHeightForRows.Add(iRoutingRow, entryLinesWithExplicitHeights.Concat(exitLinesWithExplicitHeights).Distinct().ToArray());

                    //process all horizontal routes
                    var nodesAndColumns = allRoutesInRow.Where(ri => ri.NeedsHorizonalSlot).ToArray();

                    var lineInfoComparer = new HorizontalLineComparer(iRoutingRow, _page);
                    // Each distinct start node needing a horizontal slot gets its own channel,
                    // numbered by its position under HorizontalLineComparer. Rows are not
                    // compacted, so a row's channel count equals its number of distinct start
                    // nodes.
                    var nodeChannels = nodesAndColumns.Select(r => r.StartNode).Distinct().OrderBy(o => o, lineInfoComparer).Select((o, idx) => new { StartNode = o, index = idx }).ToDictionary(o => o.StartNode, o => o.index);
                    if (_log.IsDebugEnabled)
                        _log.DebugFormat("Row-{0} = {1}", iRoutingRow, string.Join(", ", nodeChannels.Select(kvp => string.Format("{0}={1}", kvp.Key.Owner.Parent.FullName, kvp.Value))));
                    _channelAssignmentsForRows.Add(iRoutingRow, nodeChannels);
                }

                // Created only after every row is assigned because it receives
                // _channelAssignmentsForRows; one instance serves all columns.
                var heightComparer = new RouteAreaBoundaryPointSide.HeightComparer(_messenger, _page, _channelAssignmentsForRows);

                //process all vertical routes
                _channelAssignmentsForCols.Clear();
                for (int iRoutingCol = 0; iRoutingCol <= MaxCol; iRoutingCol++)
                {
                    //figure out what to do for each incoming vertical route
                    var allVertRoutesInCol = _routeInfos.Where(ri => ri.NeedsVerticalSlot && ri.ThroughCoord.Column == iRoutingCol).ToArray();
                    // Columns without vertical routes still get an empty dictionary, so the column
                    // queries find an entry and return 0.
                    if (allVertRoutesInCol.Count() > 0)
                    {
                        var routeNodesInCol = allVertRoutesInCol.Select(vr => vr.StartNode).Distinct().ToArray();

                        // One VertColLineInfo per start node, holding all of that node's vertical
                        // sections in this column.
                        var colPoints = routeNodesInCol.Select(sn => new VertColLineInfo(sn, iRoutingCol, allVertRoutesInCol.Where(vr => vr.StartNode == sn), heightComparer)).ToArray();

                        //order the columns by interleaving output node's preferred heights with pass-throughs
                        var orderedCols = VertColLineInfo.OrderCols(colPoints).ToArray();

                        //only debugging:
                        var orderedLeftPoints = colPoints.SelectMany(i => i.LeftPoints).OrderBy(o => o, heightComparer).Select(o => o.StartNode.Owner.Parent.FullName).ToArray();
                        var orderedRightPoints = colPoints.SelectMany(i => i.RightPoints).OrderBy(o => o, heightComparer).Select(o => o.StartNode.Owner.Parent.FullName).ToArray();
                        _log.DebugFormat("col {0} left orders:{1} ", iRoutingCol, string.Join(", ", orderedLeftPoints));
                        _log.DebugFormat("col {0} right orders:{1} ", iRoutingCol, string.Join(", ", orderedRightPoints));

                        // Turns the interleaved order into provisional channels 0, 1, 2 and so on
                        // before compaction.
                        var currRetvals = orderedCols.Select((o, i) => new { StartNode = o.StartNode, i = i }).ToDictionary(o => o.StartNode, o => o.i);
                        // The distinct rows that each start node's vertical sections cross in this
                        // column; two nodes conflict only if these sets intersect.
                        var nodeLocs = routeNodesInCol.ToDictionary(sn => sn, sn => allVertRoutesInCol.Where(vr => vr.StartNode == sn).Select(vr => vr.ThroughCoord.Row).Distinct());
                        var compactedNodeLocs = CompactChannelAssignments(currRetvals, nodeLocs);
                        _channelAssignmentsForCols.Add(iRoutingCol, compactedNodeLocs);
                    }
                    else
                        _channelAssignmentsForCols.Add(iRoutingCol, new Dictionary<OutputNode, int>());
                }

                if (_log.IsInfoEnabled)
                    _log.InfoFormat("ResetChannelAssignments.Page{0}.End", _pageVM.PageNumber);
            }
            // Set outside the lock, once every row and column dictionary has been rebuilt.
            ChannelAssignmentKey = Guid.NewGuid();
        }

        /// <summary>
        /// Places nodes in provisional order; each takes one more than the highest channel among
        /// already placed nodes that share a row with it, else 0. This lets non-overlapping nodes
        /// share a channel while keeping the order of overlapping ones. Example: A rows {1,2}, B
        /// {3}, C {2,3} give A=0, B=0, C=1. Every key of orig needs an entry in locs.
        /// </summary>
        private static Dictionary<OutputNode, int> CompactChannelAssignments(Dictionary<OutputNode, int> orig, Dictionary<OutputNode, IEnumerable<int>> locs)
        {
            var origOrdered = orig.OrderBy(o => o.Value).Select(o => o.Key).ToArray();
            var currRetvals = new Dictionary<OutputNode, int>();
            for (int i = 0; i < origOrdered.Count(); i++)
            {
                var node = origOrdered[i];
                var currLocs = locs[node];
                var sharedlocSetNodeSlots = currRetvals.Where(setNodeSlot => locs[setNodeSlot.Key].Any(setNodeLoc => currLocs.Contains(setNodeLoc)));

                var intMaxNode = 0;
                if( sharedlocSetNodeSlots.Count() > 0 )
                {
                    intMaxNode = sharedlocSetNodeSlots.Select(ii => ii.Value).OrderByDescending(ii => ii).First() + 1;
                }

                currRetvals.Add(node, intMaxNode);
            }

            return currRetvals;
        }

        /// <summary>
        /// Greedy first-fit: nodes with the most distinct locations go first, and each takes the
        /// lowest channel whose holders share no location with it. Example: A {1,2,3}, B {3,4}, C
        /// {5} give A=0, B=1, C=0. A channel no greater than the count already placed is always
        /// free, so the range never runs out.
        /// </summary>
        private static Dictionary<OutputNode,int> CalcChannelAssignmentsForLocs(IEnumerable<Tuple<OutputNode, int>> nodeLocs)
        {
            var retvals = new Dictionary<OutputNode, int>();

            var finalNodesToLocs = nodeLocs.Distinct().ToArray();
            var locsByNode = finalNodesToLocs.GroupBy(nc => nc.Item1).Select(g => new { StartNode = g.Key, Locs = g.Select(x => x.Item2).ToArray() } ).ToDictionary(nc => nc.StartNode, nc => nc.Locs);

            //iterate through the nodes starting with the ones with the most routes passing through 
            foreach ( var nodeLoc in locsByNode.OrderByDescending(c => c.Value.Count()) )
            {
                //find the first empty channel where the route doesn't intersect any existing channel assignment
                var freeChannel = Enumerable.Range(0, Int32.MaxValue).First(ichannel =>
                {
                    return !retvals.Any(retval =>
                    {
                        if (retval.Value != ichannel)
                            return false;

                        //get the route info for the route on this channel
                        var currLocs = locsByNode[retval.Key];
                        if( currLocs.Intersect(nodeLoc.Value).Count() > 0 )
                            return true;

                        return false;
                    });
                });

                retvals.Add(nodeLoc.Key, freeChannel);
            }

            return retvals;
        }



        /// <summary>
        /// Non-generic enumerator required by IEnumerable; yields the same areas as the generic
        /// one.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var kvp in _areas)
                yield return kvp.Value;
        }
    }
}
