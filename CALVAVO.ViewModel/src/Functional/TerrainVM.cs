/*
 * Mirrors a Terrain grid as one observable view model per cell, each holding the cell's edge,
 * vertical and horizontal counts and its proximity cost. The constructor copies every cell once.
 * After that, the CoordinatesUpdated handler copies only the cells the event lists. Coordinates
 * exposes the cells in row-major order.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using CALVAVO.Common.Geometry;

namespace CALVAVO.ViewModel.Functional
{
    /// <summary>
    /// Plain holder for one cell's four values; each setter raises a change notification so bound
    /// views refresh.
    /// </summary>
    public class TerrainCoordVM : ViewModelBase
    {
        private int _edgeCount;
        private int _vertCount;
        private int _horizCount;
        private int _proximityCost;
        
        public int EdgeCount
        {
            get => _edgeCount;
            set => Set(() => EdgeCount, ref _edgeCount, value);
        }

        public int VertCount
        {
            get => _vertCount;
            set => Set(() => VertCount, ref _vertCount, value);
        }

        public int HorizCount
        {
            get => _horizCount;
            set => Set(() => HorizCount, ref _horizCount, value);
        }

        public int ProximityCost
        {
            get => _proximityCost;
            set => Set(() => ProximityCost, ref _proximityCost, value);
        }
    }

    public class TerrainVM : ViewModelBase
    {
        private readonly Terrain _terrain;

        /// <summary>
        /// Indexed as row, then column, matching the terrain's coordinates.
        /// </summary>
        private readonly TerrainCoordVM[,] _nodes;
        
        public TerrainVM(Terrain terrain)
        {
            _terrain = terrain;

            // The array size is fixed here, so each later updated coordinate must fall within the
            // row and column counts as they are now.
            _nodes = new TerrainCoordVM[_terrain.RowCount,_terrain.ColumnCount];

            for (int r = 0; r < _terrain.RowCount; r++)
            {
                for (int c = 0; c < _terrain.ColumnCount; c++)
                {
                    var d = _terrain[new Coordinate(r, c)];
                    var vm= new TerrainCoordVM()
                    {
                        EdgeCount = d.EdgeCount,
                        VertCount = d.VertCount,
                        HorizCount = d.HorizCount,
                        ProximityCost = d.ProximityCost
                    };
                    _nodes[r, c] = vm;
                }
            }
            
            // From here on, cell changes reach the view models only through this handler.
            _terrain.CoordinatesUpdated += Terrain_CoordinatesUpdated;
        }

        private void Terrain_CoordinatesUpdated(object sender, Terrain.CoordinatesUpdatedEventArgs e)
        {
            foreach (var c in e.UpdatedCoordinates)
            {
                // Values are read fresh from the terrain, and only the listed cells are rewritten
                // in place; no new view models are created.
                var d = _terrain[c];
                var vm = _nodes[c.Row, c.Column];
                vm.EdgeCount = d.EdgeCount;
                vm.VertCount = d.VertCount;
                vm.HorizCount = d.HorizCount;
                vm.ProximityCost = d.ProximityCost;
            }
        }

        public int RowCount => _terrain.RowCount;

        public int ColumnCount => _terrain.ColumnCount;

        /// <summary>
        /// Row-major: a grid with 2 rows and 3 columns yields cells (0,0), (0,1), (0,2), (1,0),
        /// (1,1), (1,2).
        /// </summary>
        public IEnumerable<TerrainCoordVM> Coordinates
        {
            get
            {
                for (var r = 0; r < _terrain.RowCount; r++)
                {
                    for (var c = 0; c < _terrain.ColumnCount; c++)
                    {
                        yield return _nodes[r, c];
                    }
                }
            }
        }
    }
}
