/*
 * Holds a mutable page, row and column triple that addresses a cell on a functional page. Two
 * placements match only when they reference the same Page object and have equal row and column.
 */
using System.Diagnostics;

namespace CALVAVO.Model.Functional
{
	[DebuggerDisplay( "GridPlacement(P{Page.PageNumber}, R{Row}, C{Column})")]
	public class GridPlacement
	{
		private Page _Page;
		private int _Row;
		private int _Column;

		public GridPlacement()
		{
		}

		public GridPlacement(Page page, int row, int column)
		{
			_Page = page;
			_Row = row;
			_Column = column;
		}

		/// <summary>
		/// Example: (pageA, 2, 3) matches (pageA, 2, 3) but not (pageB, 2, 3), even if both pages
		/// show the same number; null never matches.
		/// </summary>
		public bool DoesMatch(GridPlacement other)
		{
			if(other == null)
			{
				return false;
			}
			else if(object.ReferenceEquals(_Page, other._Page) &&
				_Row == other._Row &&
				_Column == other._Column)
			{
				return true;
			}
			else
			{
				return false;
			}

		}

		public override bool Equals(object obj)
		{
			return (obj is GridPlacement) && DoesMatch((GridPlacement)obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public Page Page
		{
			get { return _Page; }
			set { _Page = value; }
		}

		public int Row
		{
			get { return _Row; }
			set { _Row = value; }
		}

		public int Column
		{
			get { return _Column; }
			set { _Column = value; }
		}
	}
}
