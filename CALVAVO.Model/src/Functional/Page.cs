/*
 * Models one functional diagram page as a fixed row-by-column grid of PageEntry cells, plus an
 * observable list that holds the same entries. AddEntry, RemoveEntry and MoveEntry validate the
 * cell and the list and update both. They then raise FunctionalPageChanged with the entry and its
 * old and new placements. The element and reference overloads wrap their argument in a new
 * PageEntry and delegate. HasEntry and GetEntry read the grid, and GetNextAvailableRow finds a
 * free, height-aware slot in a column.
 */
using System;
using System.Collections.Generic;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using System.Linq;

namespace CALVAVO.Model.Functional
{
	/// <summary>
	/// RemovedEntry is null for an add, AddedEntry is null for a remove, and a move sets both.
	/// </summary>
	public class FunctionalPageChangedEventArgs : EventArgs
	{
		public readonly PageEntry _PageEntry;
		public readonly GridPlacement _RemovedEntry;
		public readonly GridPlacement _AddedEntry;

		public FunctionalPageChangedEventArgs(PageEntry pageEntry, GridPlacement removedEntry, GridPlacement addedEntry)
		{
			if(pageEntry == null)
			{
				throw new ArgumentNullException("pageEntry");
			}

			_PageEntry = pageEntry;
			_RemovedEntry = removedEntry;
			_AddedEntry = addedEntry;
		}
	}

	public class Page
	{
		private readonly Project _project;
		/// <summary>
		/// Indexed [row, column]. An entry is stored only in its top cell, so the cells below a
		/// taller block stay null; GetNextAvailableRow reads the block's height to keep them free.
		/// </summary>
		private PageEntry[,] _Grid = new PageEntry[Constants.FUNCTIONAL_DIAGRAM_ROWS, Constants.FUNCTIONAL_DIAGRAM_COLUMNS];
		/// <summary>
		/// Mirrors the non-null grid cells; HasEntry throws if an entry found in the grid is
		/// missing here.
		/// </summary>
		private BulkObservableCollection<PageEntry> _Entries = new BulkObservableCollection<PageEntry>();

		public Page(Project project)
		{
			_project = project;
		}

		public Project Project { get { return _project; } }
		/// <summary>
		/// One-based position of this page in the project's FunctionalPages list, recomputed on
		/// each read so it follows reordering.
		/// </summary>
		public int PageNumber { get { return _project.FunctionalPages.IndexOf(this) + 1; } }

		public void AddElementEntry(Element.Base element, GridPlacement newLocation)
		{
			AddEntry(new PageEntry(element), newLocation);
		}

		public void AddReferenceEntry(Model.Property.OutputNode outputNode, GridPlacement newLocation)
		{
			AddEntry(new PageEntry(outputNode), newLocation);
		}

		/// <summary>
		/// Every check runs before any change, so a rejected add leaves the grid and the list
		/// untouched. Only the target cell is tested for occupancy; the height-aware search is in
		/// GetNextAvailableRow.
		/// </summary>
		public void AddEntry(PageEntry newEntry, GridPlacement newLocation)
		{
			if(newEntry == null)
			{
				throw new ArgumentNullException("newEntry");
			}

			if(_Grid[newLocation.Row, newLocation.Column] != null)
			{
				throw new Exception("Attempt to place more than one element in a cell");
			}

			if(_Entries.Contains(newEntry))
			{
				throw new Exception("Attempt to add duplicate entry to functional page");
			}

			_Grid[newLocation.Row, newLocation.Column] = newEntry;
			_Entries.Add(newEntry);
			FireEventFunctionalPageChanged(newEntry, null, newLocation);
		}

		public void RemoveElementEntry(Element.Base element, GridPlacement existingLocation)
		{
			RemoveEntry(new PageEntry(element), existingLocation);
		}

		public void RemoveReferenceEntry(Model.Property.OutputNode outputNode, GridPlacement existingLocation)
		{
			RemoveEntry(new PageEntry(outputNode), existingLocation);
		}

		/// <summary>
		/// The grid cell is cleared only after the list removal succeeds, and the event reports
		/// existingLocation as the removed placement.
		/// </summary>
		public void RemoveEntry(PageEntry existingEntry, GridPlacement existingLocation)
		{
			if (existingEntry == null)
			{
				throw new ArgumentNullException("existingEntry");
			}

			if (_Grid[existingLocation.Row, existingLocation.Column] == null)
			{
				throw new Exception("Attempt to remove entry at a empty location");
			}

			if (_Grid[existingLocation.Row, existingLocation.Column] != existingEntry)
			{
				throw new Exception("Attempt to remove entry failed different entry in specified location");
			}

			if (!_Entries.Contains(existingEntry))
			{
				throw new Exception("Attempt to remove non-existent entry from functional page");
			}

			if (!_Entries.Remove(existingEntry))
			{
				throw new Exception("Error removing entry from functional page");
			}

			_Grid[existingLocation.Row, existingLocation.Column] = null;
			FireEventFunctionalPageChanged(existingEntry, existingLocation, null);
		}

		public void MoveElementEntry(Element.Base element, GridPlacement existingLocation, GridPlacement newLocation)
		{
			MoveEntry(new PageEntry(element), existingLocation, newLocation);
		}

		/// <summary>
		/// Only the grid changes, because the entry stays in the list. Moving an entry onto its own
		/// cell throws, since that destination cell is occupied.
		/// </summary>
		public void MoveEntry(PageEntry existingEntry, GridPlacement existingLocation, GridPlacement newLocation)
		{
			if(existingEntry == null)
			{
				throw new ArgumentNullException("existingEntry");
			}
			if (existingLocation == null)
			{
				throw new ArgumentNullException("existingLocation");
			}
			if (newLocation == null)
			{
				throw new ArgumentNullException("newLocation");
			}

			if(_Grid[existingLocation.Row, existingLocation.Column] != existingEntry)
			{
				throw new Exception("Attempt to move element from invalid location");
			}

			if(_Grid[newLocation.Row, newLocation.Column] != null)
			{
				throw new Exception("Attempt to move element to location that is already filled");
			}

			_Grid[existingLocation.Row, existingLocation.Column] = null;
			_Grid[newLocation.Row, newLocation.Column] = existingEntry;

			FireEventFunctionalPageChanged(existingEntry, existingLocation, newLocation);
		}

		public bool HasReferenceEntry(Model.Property.OutputNode outputNode)
		{
			int row, column;
			return HasEntry(new PageEntry(outputNode), out row, out column);
		}

		public bool HasReferenceEntry(Model.Property.OutputNode outputNode, out int row, out int column)
		{
			return HasEntry(new PageEntry(outputNode), out row, out column);
		}

		public bool HasElementEntry(Element.Base element)
		{
			int row, column;
			return HasEntry(new PageEntry(element), out row, out column);
		}

		public bool HasEntry(PageEntry searchElement)
		{
			int row, column;
			return HasEntry(searchElement, out row, out column);
		}

		/// <summary>
		/// Scans rows top to bottom and each row left to right, and returns the first cell holding
		/// the entry; on a miss, row and column stay -1.
		/// </summary>
		public bool HasEntry(PageEntry searchElement, out int row, out int column)
		{
			if(searchElement == null)
			{
				throw new ArgumentNullException("searchElement");
			}

			row = -1;
			column = -1;

			for(int _row = 0; _row < Constants.FUNCTIONAL_DIAGRAM_ROWS; _row++)
			{
				for(int _column = 0; _column < Constants.FUNCTIONAL_DIAGRAM_COLUMNS; _column++)
				{
					if(_Grid[_row, _column] == searchElement)
					{
						row = _row;
						column = _column;

						if(!_Entries.Contains(searchElement))
						{
							throw new Exception("Internal list synch error");
						}

						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Unlike the other overloads, this one range-checks its indices and throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public bool HasEntry(int row, int column)
		{
			if(row < 0 || row >= Constants.FUNCTIONAL_DIAGRAM_ROWS)
			{
				throw new ArgumentOutOfRangeException("row");
			}
			if(column < 0 || column >= Constants.FUNCTIONAL_DIAGRAM_COLUMNS)
			{
				throw new ArgumentOutOfRangeException("column");
			}
			
			if(_Grid[row, column] != null)
			{
				return true;
			}

			return false;
		}

		public bool IsColumnEmpty(int columnIndex)
		{
			if (columnIndex < 0 || columnIndex >= Constants.FUNCTIONAL_DIAGRAM_COLUMNS)
			{
				throw new System.ArgumentOutOfRangeException("columnIndex");
			}

			for (int row = 0; row < Constants.FUNCTIONAL_DIAGRAM_ROWS; row++)
			{
				if(_Grid[row, columnIndex] != null)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the topmost row where an item of itemRowHeight fits, or false with rowIndex -1.
		/// Example, assuming FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK is 4, with column 1 holding a
		/// four-row block at row 0 and a search for height 4. Row 0 is occupied. Rows 1 to 3 are
		/// unaligned and covered, since 0 + 4 - 1 = 3 is not below them. Row 4 is returned once
		/// rows 4 to 7 are empty.
		/// </summary>
		public bool GetNextAvailableRow(int columnIndex, int itemRowHeight, out int rowIndex)
		{
			if(columnIndex < 0 || columnIndex >= Constants.FUNCTIONAL_DIAGRAM_COLUMNS)
			{
				throw new System.ArgumentOutOfRangeException("invalid column specified");
			}

			//A - Look for a free cell
			//B - Verify all cells inside the row height we are going to occupy are free
			//C - Verify the nearest element above does not reach into our new location
            for (int row = 0; row < Constants.FUNCTIONAL_DIAGRAM_ROWS; row++)
			{
				// A
				if (   _Grid[row, columnIndex] == null
					&& row + itemRowHeight - 1 < Constants.FUNCTIONAL_DIAGRAM_ROWS) // Make sure we do not fall off the end of the array
				{
					bool add = true;
					// multi row elements outside the first column must start on a multiple of 4
					if ((columnIndex > 0)
						&& (itemRowHeight > 1)
						&& (row % Constants.FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK != 0))
					{
						add = false;
					}

					// B
                    for (int checkRow = 0; checkRow < itemRowHeight; checkRow++)
                    {
                        if (_Grid[row + checkRow, columnIndex] != null)
                        {
                            add = false;
                            break;
                        }
                    }

					// C
                    for (int rowShiftUp = row - 1; rowShiftUp >= 0; rowShiftUp--)
					{
						// The first non-null cell walking upward is the nearest entry above; both
						// branches below break, so entries further up are never examined.
						PageEntry shiftUpEntry = _Grid[rowShiftUp, columnIndex];

						if(shiftUpEntry != null)
						{
                            // Reference entries have no Element and count as one row tall.
                            int elementRowHeight = shiftUpEntry.Element != null ? shiftUpEntry.Element.GridRowHeight : 1;

							if (elementRowHeight < 1)
							{
								throw new System.Exception("Unexpected object detected on the page");
							}

							if ((rowShiftUp + elementRowHeight - 1) < row)  // Up Element FIT location 
							{
								break;
							}

							//Up Element does NOT FIT location
							add = false;
							break;
						}
					}

					if (add)
					{
						rowIndex = row;
						return true;
					}
				}
			}

			rowIndex = -1;
			return false;
		}

		/// <summary>
		/// Returns null for an empty cell; out-of-range indices throw through HasEntry.
		/// </summary>
		public PageEntry GetEntry(int row, int column)
		{
			if (!HasEntry(row, column))
			{
				return null;
			}

			return _Grid[row, column];
		}

		public event EventHandler<FunctionalPageChangedEventArgs> FunctionalPageChanged;
		private void FireEventFunctionalPageChanged(PageEntry pageEntry, GridPlacement removedEntry, GridPlacement addedEntry)
		{
			// Copying the delegate first means a handler removed between the null check and the
			// call cannot leave the call on null.
			var handler = FunctionalPageChanged;
			if (handler != null)
			{
				handler(this, new FunctionalPageChangedEventArgs(pageEntry, removedEntry, addedEntry));
			}
		}
		/// <summary>
		/// Pairs add and remove lambdas for FunctionalPageChanged so the weak-event helper can
		/// subscribe and unsubscribe handlers on a Page.
		/// </summary>
		public static CALVAVO.Common.WeakEvents.EventInfo<Functional.Page, EventHandler<FunctionalPageChangedEventArgs>> FunctionalPageChangedEventInfo = new CALVAVO.Common.WeakEvents.EventInfo<Functional.Page, EventHandler<FunctionalPageChangedEventArgs>>((s, eh) => s.FunctionalPageChanged += eh, (s, eh) => s.FunctionalPageChanged -= eh);

		/// <summary>
		/// Callers can observe the entries but change them only through the Add, Remove and Move
		/// methods.
		/// </summary>
		public ReadOnlyBulkObservableCollection<PageEntry> Entries { get { return _Entries.AsReadOnly(); } }
	}
}
