/*
 * Maintains a grid of cells over a drawing surface. For each cell it keeps counts of rectangle
 * edges and of vertical and horizontal line runs, plus a summed proximity cost near rectangles and
 * lines. The constructor sizes the grid from the surface size and pixels per row, loads every
 * existing rectangle and line list, and then subscribes to bulk changes of both source
 * collections. Added items are applied with count 1 and removed items with count -1 through the
 * same AddRectangle and AddLineList paths, so the grid stays a running total of what the sources
 * hold. After each applied item, CoordinatesUpdated reports the cells that changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using log4net;

namespace CALVAVO.Common.Geometry
{
    public class Terrain : IDisposable
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Terrain));

        /// <summary>
        /// Unique per instance and written into log messages, so output from different Terrain
        /// objects can be told apart.
        /// </summary>
        private readonly Guid _guidId = Guid.NewGuid();

        /// <summary>
        /// Carries the set of cells changed by one rectangle or line list; the HashSet drops
        /// duplicates, so each cell appears once even when the caller passes repeats.
        /// </summary>
        public class CoordinatesUpdatedEventArgs : EventArgs
        {
            private readonly HashSet<Coordinate> _updated;
 
            public CoordinatesUpdatedEventArgs(IEnumerable<Coordinate> updated)
            {
                _updated = new HashSet<Coordinate>(updated);
            }

            public IEnumerable<Coordinate> UpdatedCoordinates
            {
                get
                {
                    foreach (var updatedCoord in _updated)
                    {
                        yield return updatedCoord;
                    }
                }
            }

            public bool Contains(Coordinate coord)
            {
                return _updated.Contains(coord);
            }
        }
        public event EventHandler<CoordinatesUpdatedEventArgs> CoordinatesUpdated;

        private readonly IBulkObservableCollection<Rect> _rectangleSource;
        private readonly IBulkObservableCollection<LineList> _lineSource;

        private readonly double _surfaceWidth;    // In pixels
        private readonly double _surfaceHeight;    // In pixels

        private readonly double _pixelsPerRow;

        /// <summary>
        /// Entry i holds the cost added to cells at distance step i + 1 from a rectangle or line,
        /// as built by CreatePenaltyArray.
        /// </summary>
        private readonly int[] _rectProximityPenalty;
        private readonly int[] _lineProximityPenalty;

        /// <summary>
        /// Cost of moving one cell, computed by applying the travel-cost function to the pixel size
        /// of one row.
        /// </summary>
        private readonly int _coordinateTravelCost;
        private readonly int _changeDirectionPenalty;

        private readonly int _rowCount;
        private readonly int _columnCount;

        /// <summary>
        /// Indexed [row, column]; every count in it is a net total of additions minus removals.
        /// </summary>
        private readonly CoordData[,] _data;

        public struct CoordData
        {
            /// <summary>
            /// Counters incremented once per rectangle border or line that covers the cell and
            /// decremented when that item is removed.
            /// </summary>
            public short EdgeCount;
            public short VertCount;
            public short HorizCount;
            public int ProximityCost;
        }

        public Terrain(
            IBulkObservableCollection<Rect> rectangleSource, IBulkObservableCollection<LineList> lineSource,
            double surfaceWidth, double surfaceHeight, 
            double pixelsPerRow, 
            Func < double, int> fnRectProximityPenalty,
            Func<double, int> fnLineProximityPenalty,
            Func<double, int> fnDistanceTravelCost,
            double changeDirectionDistPenalty)
        {
            _rectangleSource = rectangleSource;
            _lineSource = lineSource;
            _surfaceWidth = surfaceWidth;
            _surfaceHeight = surfaceHeight;
            _pixelsPerRow = pixelsPerRow;
            _rectProximityPenalty = CreatePenaltyArray(fnRectProximityPenalty, pixelsPerRow);
            _lineProximityPenalty = CreatePenaltyArray(fnLineProximityPenalty, pixelsPerRow);

            _coordinateTravelCost = fnDistanceTravelCost(pixelsPerRow);
            _changeDirectionPenalty = fnDistanceTravelCost(changeDirectionDistPenalty);

            // The extra row and column cover the far edge: a height of 100 at 10 pixels per row
            // gives ceil(10) + 1 = 11 rows, indices 0 to 10.
            _rowCount = (int)Math.Ceiling(_surfaceHeight / _pixelsPerRow) + 1;
            _columnCount = (int)Math.Ceiling(_surfaceWidth / _pixelsPerRow) + 1;
            _data = new CoordData[_rowCount, _columnCount];

            // Existing items are loaded before subscribing, and nothing outside can have attached
            // to CoordinatesUpdated yet, so these loads raise no events.
            foreach (var rect in _rectangleSource)
            {
                AddRectangle(rect, 1);
            }
            foreach (var lineList in _lineSource)
            {
                AddLineList(lineList, 1);
            }
            // The returned Scope objects are kept so that Dispose can dispose them.
            _rectangleCollectionChangedScope = _rectangleSource.CollectionChangedBulkWeakSubscribe(
                this, (t, s, e) => t.Rectangles_CollectionChangedBulk(s, e));

            _lineCollectionChangedScope = _lineSource.CollectionChangedBulkWeakSubscribe(
                this, (t, s, e) => t.Lines_CollectionChangedBulk(s, e));

            for (var row = 0; row < _rowCount; row++)
            {
                for (var column = 0; column < _columnCount; column++)
                {
                    var coord = new Coordinate(row, column);
                    var center = coord.Center(this);
                    var coord2 = new Coordinate(center, this);

                    if (coord != coord2)
                    {
                        var coord3 = new Coordinate(center, this);
                    }
                }
            }
        }

        public Guid GuidId
        {
            get
            {
                return _guidId;
            }
        }

        /// <summary>
        /// Samples fn at one row step, two row steps and so on, stopping when it returns 0 or 16
        /// entries exist. For example, with 10 pixels per row and fn(d) = max(0, 50 - d), distances
        /// 10 to 50 give 40, 30, 20, 10 and then 0, so the array is [40, 30, 20, 10]. A function
        /// that returns 0 at the first step yields an empty array and no proximity cost.
        /// </summary>
        private static int[] CreatePenaltyArray(Func<double, int> fn, double incrementPixels)
        {
            var result = new List<int>();
            while (true)
            {
                var rowOffset = result.Count + 1;
                var distance = incrementPixels*rowOffset;
                var penalty = fn(distance);
                if (penalty == 0 || result.Count > 15)
                {
                    break;
                }
                result.Add(penalty);
            }
            return result.ToArray();
        }

        private void Lines_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removals are applied before additions, so a replace first subtracts the old line
            // list and then adds the new one.
            if (e.OldItems != null)
            {
                foreach (LineList line in e.OldItems)
                {
                    AddLineList(line, -1);
                }
            }
            if (e.NewItems != null)
            {
                foreach (LineList line in e.NewItems)
                {
                    AddLineList(line, 1);
                }
            }
        }

        private void AddLineList(LineList lineList, int count)
        {
            var updated = new List<Coordinate>();
            foreach (var line in lineList)
            {
                // The line counts as vertical or horizontal by whether its endpoint cells share a
                // column or a row, not by exact pixel coordinates.
                var startCoord = new Coordinate(line.Start, this);
                var endCoord = new Coordinate(line.End, this);

                // Union adds the endpoints to the cells Between returns and keeps each cell once,
                // so a cell is counted at most once per line.
                var pathCoords = Coordinate.Between(startCoord, endCoord).Union(new[] { startCoord, endCoord}).ToArray();

                // When both endpoints fall in the same cell, this column test matches first and
                // the line is counted as vertical.
                if (startCoord.Column == endCoord.Column)
                {
                    // Perfectly vertical line
                    foreach (var coord in pathCoords.Where(c => InBounds(c)))
                    {
                        _data[coord.Row, coord.Column].VertCount += (short)count;
                        updated.Add(coord);
                    }
                }
                else if (startCoord.Row == endCoord.Row)
                {
                    // Perfectly horizontal line
                    foreach (var coord in pathCoords.Where(c => InBounds(c)))
                    {
                        _data[coord.Row, coord.Column].HorizCount += (short)count;
                        updated.Add(coord);
                    }
                }
                else
                {
                    // Lines earlier in the same list have already been applied to the grid when
                    // this is thrown.
                    throw new ArgumentException("AddLineList can only accept lines that are horizontal and vertical");
                }

                // Each step i adds the penalty for distance i + 1 to the cells ExpandSquare
                // returns around the endpoint cells, scaled by count so a removal subtracts
                // exactly what the addition put in.
                for (var i = 0; i < _lineProximityPenalty.Count(); i++)
                {
                    var query = Coordinate.ExpandSquare(startCoord, endCoord, i + 1).Where(c => InBounds(c));
                    foreach (var coord in query)
                    {
                        _data[coord.Row, coord.Column].ProximityCost += _lineProximityPenalty[i] * count;
                        updated.Add(coord);
                    }
                }
            }

            // One event per line list, listing each changed cell once even when several lines or
            // steps touched it.
            if (updated.Count > 0 && CoordinatesUpdated != null)
            {
                var distinct = updated.Distinct();
                CoordinatesUpdated(this, new CoordinatesUpdatedEventArgs(distinct));
            }
        }

        private void Rectangles_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Rect rect in e.OldItems)
                {
                    AddRectangle(rect, -1);
                }
            }
            if (e.NewItems != null)
            {
                foreach (Rect rect in e.NewItems)
                {
                    AddRectangle(rect, 1);
                }
            }
        }

        private void AddRectangle(Rect rect, int count)
        {
            // Logs top, left, height and width in that order, with the instance id first.
            _log.InfoFormat("{5}:AddRectangle(({0},{1},{2},{3}), {4})", rect.Top, rect.Left, rect.Height, rect.Width, count, _guidId);
            Coordinate topLeft, bottomRight;

            var updated = new List<Coordinate>();

            // Add to EdgeCount on all border Coords
            foreach (var coord in Coordinate.FromRect(rect, this, out topLeft, out bottomRight).Where(c => InBounds(c)))
            {
                _data[coord.Row, coord.Column].EdgeCount += (short)count;
                updated.Add(coord);
            }

            // Add to proximity values on all surrounding Coords
            for (var i = 0; i < _rectProximityPenalty.Count(); i++)
            {
                var query = Coordinate.ExpandSquare(topLeft, bottomRight, i + 1);
                foreach (var coord in query.Where(c => InBounds(c)))
                {
                    _data[coord.Row, coord.Column].ProximityCost += _rectProximityPenalty[i] * count;
                    updated.Add(coord);
                }
            }
            if (updated.Count > 0 && CoordinatesUpdated != null)
            {
                CoordinatesUpdated(this, new CoordinatesUpdatedEventArgs(updated));
            }
        }

        /// <summary>
        /// Check cells with this before using the indexer, which reads the array directly and
        /// throws for cells outside the grid.
        /// </summary>
        public bool InBounds(Coordinate coord)
        {
            return coord.Row >= 0 &&
                   coord.Column >= 0 &&
                   coord.Row < RowCount &&
                   coord.Column < ColumnCount;
        }

        public int ChangeDirectionPenalty
        {
            get
            {
                return _changeDirectionPenalty;
            }
        }

        public int CoordinateTravelCost
        {
            get
            {
                return _coordinateTravelCost;
            }
        }

        public CoordData this[Coordinate coord]
        {
            get
            {
                return _data[coord.Row, coord.Column];
            }
        }

        public IBulkObservableCollection<Rect> Rectangles
        {
            get
            {
                return _rectangleSource;
            }
        }

        public IBulkObservableCollection<LineList> Lines
        {
            get
            {
                return _lineSource;
            }
        }

        /// <summary>
        /// Flattens every line list in the source into its segments, reading the collection each
        /// time the result is enumerated.
        /// </summary>
        public IEnumerable<Line> LineSegments
        {
            get
            {
                return _lineSource.SelectMany(ll => ll.Select(l => l));
            }
        }

        public double SurfaceWidth
        {
            get
            {
                return _surfaceWidth;
            }
        }

        public double SurfaceHeight
        {
            get
            {
                return _surfaceHeight;
            }
        }

        public double PixelsPerRow
        {
            get
            {
                return _pixelsPerRow;
            }
        }

        public int RowCount
        {
            get
            {
                return _rowCount;
            }
        }

        public int ColumnCount
        {
            get
            {
                return _columnCount;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private Scope _rectangleCollectionChangedScope;
        private Scope _lineCollectionChangedScope;

        /// <summary>
        /// With disposing false nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _rectangleCollectionChangedScope.Dispose();
                _lineCollectionChangedScope.Dispose();
            }
        }

        /// <summary>
        /// Yields every cell in row-major order, from (0, 0) to (RowCount - 1, ColumnCount - 1).
        /// </summary>
        public IEnumerable<Coordinate> Coordinates
        {
            get
            {
                for (var r = 0; r < RowCount; r++)
                {
                    for (var c = 0; c < ColumnCount; c++)
                    {
                        yield return new Coordinate(r, c);
                    }
                }
            }
        }
    }
}
