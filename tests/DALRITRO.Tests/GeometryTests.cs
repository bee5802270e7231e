using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Common.Collections;
using CALVAVO.Common.Geometry;
using CALVAVO.Common.PathFinder;
using Xunit;

namespace DALRITRO.Tests
{
	public class GeometryTests
	{
		[Fact]
		public void TerrainCostsAroundRectanglesAndLines()
		{
			var rects = new BulkObservableCollection<Rect> { new Rect(20, 20, 30, 30) };
			var lines = new BulkObservableCollection<LineList>();
			// A distance of 10 costs 20, 20 costs 10, more than 20 costs 0.
			Func<double, int> penalty = d => d <= 20 ? 30 - (int)d : 0;
			// Grid spacing 10 over 100 gives 11 rows, points 0 through 100.
			var terrain = new Terrain(rects, lines, 100, 100, 10, penalty, penalty, d => (int)d, 5);
			var updates = 0;
			terrain.CoordinatesUpdated += (s, e) => updates++;

			Assert.Equal(11, terrain.RowCount);
			// Coordinates are (row, column) in units of 10; the rectangle spans 20 to 50, so (2,
			// 2) and (5, 3) lie on its edge and (3, 3) inside.
			Assert.Equal(1, terrain[new Coordinate(2, 2)].EdgeCount);
			Assert.Equal(1, terrain[new Coordinate(5, 3)].EdgeCount);
			Assert.Equal(0, terrain[new Coordinate(3, 3)].EdgeCount);
			// (0, 4) is 20 above the top edge: 30 − 20 = 10.
			Assert.Equal(20, terrain[new Coordinate(1, 1)].ProximityCost);
			Assert.Equal(10, terrain[new Coordinate(0, 4)].ProximityCost);
			Assert.Equal(0, terrain[new Coordinate(3, 3)].ProximityCost);

			// The first segment runs along row 8 and the second down column 5.
			lines.Add(new LineList(new[] { new Point(0, 80), new Point(50, 80), new Point(50, 100) }));
			Assert.Equal(1, terrain[new Coordinate(8, 2)].HorizCount);
			Assert.Equal(1, terrain[new Coordinate(9, 5)].VertCount);
			// Costs add: (7, 2) is 10 from the line (20) and 20 from the rectangle (10).
			Assert.Equal(20 + 10, terrain[new Coordinate(7, 2)].ProximityCost);

			rects.Clear();
			// One update each for the line added and the rectangles cleared.
			Assert.Equal(2, updates);
			Assert.Equal(0, terrain[new Coordinate(2, 2)].EdgeCount);
			Assert.Equal(0, terrain[new Coordinate(1, 1)].ProximityCost);

			terrain.Dispose();
			rects.Add(new Rect(20, 20, 30, 30));
			Assert.Equal(0, terrain[new Coordinate(2, 2)].EdgeCount);
			// A diagonal segment makes the constructor throw.
			Assert.Throws<ArgumentException>(() => new Terrain(rects, new BulkObservableCollection<LineList> { new LineList(new[] { new Point(0, 0), new Point(30, 30) }) },
				100, 100, 10, penalty, penalty, d => (int)d, 5));
		}

		[Fact]
		public void AStarFindsTheCheapestPathAroundAnObstacle()
		{
			// A wall in column 2 from row 0 to row 3 of a 5 x 5 grid; only row 4 passes.
			var wall = new HashSet<Coordinate>(Enumerable.Range(0, 4).Select(r => new Coordinate(r, 2)));
			int expanded;
			var path = new GridAStar().FindPath(wall, new Coordinate(0, 0), new Coordinate(0, 4), out expanded);

			// Down 4, across 4, up 4: 12 moves plus the start cell gives 13 cells.
			Assert.Equal(13, path.Count);
			Assert.Equal(new Coordinate(0, 0), path.First());
			Assert.Equal(new Coordinate(0, 4), path.Last());
			Assert.Contains(new Coordinate(4, 2), path);
			Assert.DoesNotContain(path, wall.Contains);
			Assert.True(expanded > 0);

			wall.Add(new Coordinate(4, 2));
			// An unreachable goal yields an empty path, not null.
			Assert.Empty(new GridAStar().FindPath(wall, new Coordinate(0, 0), new Coordinate(0, 4), out expanded));
		}

		private class GridAStar : AStar<HashSet<Coordinate>, Coordinate>
		{
			public override IEnumerable<Coordinate> AdjecentLocations(HashSet<Coordinate> wall, Coordinate loc, Coordinate pathStart, Coordinate pathEnd)
			{
				return new[] { Vector.North, Vector.South, Vector.East, Vector.West }.Select(v => loc.Move(v))
					.Where(c => c.Row >= 0 && c.Row < 5 && c.Column >= 0 && c.Column < 5 && !wall.Contains(c));
			}

			public override double CostFromTo(HashSet<Coordinate> wall, Coordinate locFrom, Coordinate locTo, Coordinate locStart, Coordinate locEnd)
			{
				return 1;
			}

			public override double Hueristic(HashSet<Coordinate> wall, Coordinate current, Coordinate end, Coordinate previous)
			{
				// Manhattan distance never overestimates a unit-cost four-way grid, so the path
				// found is the shortest.
				return Math.Abs(current.Row - end.Row) + Math.Abs(current.Column - end.Column);
			}
		}
	}
}
