using System;
using CALVAVO.Common.Geometry;
using CALVAVO.Model.Property;

namespace CALVAVO.ViewModel.Functional.Routing
{
	/// <summary>
	/// A boundary point for a routing area that runs horizontally.
	/// </summary>
	public class RouteAreaBoundaryPointTop : RouteAreaBoundaryPoint
	{
		public RouteAreaBoundaryPointTop(OutputNode startNode, Coordinate from, Coordinate to)
			: base(startNode, from, to)
		{
            // NOTE - horizontal areas do not need height ordering functionality because the grid attach to the output nodes precomputes
            // the position of the x coordinate.  If two lines are at the same room boundary area, they will have already been ordered
            // correctly becuase the column position is the same.  We will only receive a top or bottom boundary point if rows are changing,
            // not columns. 
			if (IsHorizonal)
			{
				throw new ArgumentException("RouteAreaBoundaryPointTop must part of vertical line");
			}
		}

	} 
}
