/*
 * Keeps a fixed grid of ladder cells, sized rows by columns from Constants, and lays rungs out on
 * it. RenderRungToPage writes one cell for each simple element and calls itself for each child of
 * a ParallelRungs block, drawing the tees, elbows, horizontal fillers and vertical joins that
 * connect the children. RemoveTrailingConnectors, RightJustifyOutputs and RightMostOutputColumn
 * then scan the grid for OutputElement cells to trim connectors and align outputs. All methods
 * share the one grid, and Clear resets every cell to null.
 */
using System;
using CALVAVO.Model.Element;

namespace CALVAVO.Model.LadderLogic
{
    /// <summary>
    /// Functions to maintain ladder logic pages
    /// </summary>
    public class Page
    {
        /// <summary>
        /// Indexed as [row, column]; a null entry is an empty position. The array itself is
        /// returned by Cells, so callers can change it directly.
        /// </summary>
        private Cell[,] _Cells = new Cell[Constants.LADDER_LOGIC_ROWS, Constants.LADDER_LOGIC_COLUMNS];

        /// <summary>
        /// Returns the cells within the page
        /// </summary>
        public Cell[,] Cells
        {
            get
            {
                return _Cells;
            }
        }

        /// <summary>
        /// Clears the page
        /// </summary>
        public void Clear()
        {
            for (int row = 0; row < Constants.LADDER_LOGIC_ROWS; row++)
            {
                for (int column = 0; column < Constants.LADDER_LOGIC_COLUMNS; column++)
                {
                    _Cells[row, column] = null;
                }
            }
        }

        /// <summary>
        /// Renders a rung to the page image
        /// </summary>
        /// <param name="startRow">starting row</param>
        /// <param name="startColumn">starting column</param>
        /// <param name="rung">rung to render</param>
        /// <param name="rowsUsed">Number of rows used</param>
        /// <param name="columnsUsed">Number of columns used</param>
        public void RenderRungToPage(int startRow, int startColumn, Rung rung, out int rowsUsed, out int columnsUsed)
        {
            // columnsUsed counts the cells written to the right of startColumn; rowsUsed only
            // grows from here, taking the tallest ParallelRungs block.
            rowsUsed = 1;  // minimum of 1 row used always!
            columnsUsed = 0;

            foreach (Element element in rung)
            {
                // Each of these element types takes exactly one cell on startRow. A type that is
                // not listed, not a Branch and not a ParallelRungs throws below.
                if ((element is SingleContact) ||
                    (element is CoilRelayContact) ||
                    (element is CoilRelayInvertedContact) ||
                    (element is DualContact) ||
                    (element is DualInvertedContact) ||
                    (element is BypassTimeLimit) ||
                    (element is MutingTimeLimit) ||
                    (element is MutingBypassTimeLimit) ||
                    (element is EnableTimeLimit) ||
                    (element is TimedOnValue) ||
                    (element is TimedOffValue) ||
                    (element is DelayTimeLimit) ||
                    (element is EndDelayTimeLimit) ||
                    (element is XORGate) ||
                    (element is RSFlipFlop) ||
                    (element is SRFlipFlop) ||
                    (element is PushButton) ||
                    (element is CoilRelay) ||
                    (element is SafetyOutputContact) ||
                    (element is SafetyOutputAContact) ||
                    (element is SafetyOutputBContact) ||
                    (element is PressControl))
                {
                    _Cells[startRow, startColumn + columnsUsed] = new Cell(element);
                    columnsUsed += 1;
                }
                else if (element is Branch)
                {
                    // A Branch is drawn only as a TEE_TOP connector one column wide.
                    _Cells[startRow, startColumn + columnsUsed] = new Cell(LadderCellType.TEE_TOP);
                    columnsUsed += 1;
                }
                else if (element is ParallelRungs)
                {
                    int usedRows = 0;
                    int usedColumns = 0;
                    ParallelRungs pr = (ParallelRungs)element;

                    // Two or more children are stacked in their own row bands, with connector
                    // columns on both sides. A single child is drawn inline by the else branch.
                    if (pr.ParallelRungsList.Count > 1)
                    {
                        // GridWidths is the whole block width including both connector columns.
                        // The left connector sits at offset 0 and the right one at offset
                        // usedWidth - 1.
                        int usedWidth = pr.GridWidths;
                        // Holds the row count of the previous child, so vertical lines can join
                        // this child's connectors back up to it.
                        int previousRowCount = 1;

                        for (int index = 0; index < pr.ParallelRungsList.Count; index++)
                        {
                            Rung childRung = pr.ParallelRungsList[index];

                            // The left connector is TEE_TOP for the first child, ELBOW_LEFT for
                            // the last child and TEE_LEFT for any child in between.
                            if (index == 0)
                            {
                                _Cells[startRow + usedRows, startColumn + columnsUsed] = new Cell(LadderCellType.TEE_TOP);
                            }
                            else if (index + 1 >= pr.ParallelRungsList.Count)
                            {
                                _Cells[startRow + usedRows, startColumn + columnsUsed] = new Cell(LadderCellType.ELBOW_LEFT);
                            }
                            else
                            {
                                _Cells[startRow + usedRows, startColumn + columnsUsed] = new Cell(LadderCellType.TEE_LEFT);
                            }

                            int childRowsUsed = 0;
                            int childColumnsUsed = 0;
                            // Each child starts one column right of the left connector, on the
                            // first row of its own band.
                            RenderRungToPage(startRow + usedRows, startColumn + columnsUsed + 1, childRung, out childRowsUsed, out childColumnsUsed);

                            if (childColumnsUsed < usedWidth)
                            {
                                // Pads from the end of the child's content up to the right
                                // connector. Example: with usedWidth 5 and a child 1 column wide,
                                // trailIndex takes 2 and 3, filling offsets 2 and 3, and the right
                                // connector lands at offset 4.
                                for (int trailIndex = 2; trailIndex < (usedWidth - childColumnsUsed); trailIndex++)
                                {
                                    _Cells[startRow + usedRows, startColumn + columnsUsed + 1 + childColumnsUsed + (trailIndex - 2)] = new Cell(LadderCellType.LINE_HORIZONTAL);
                                }
                            }

                            // The right connector mirrors the left one, using TEE_TOP, ELBOW_RIGHT
                            // or TEE_RIGHT.
                            if (index == 0)
                            {
                                _Cells[startRow + usedRows, startColumn + columnsUsed + 1 + (usedWidth - 2)] = new Cell(LadderCellType.TEE_TOP);
                            }
                            else if (index + 1 == pr.ParallelRungsList.Count)
                            {
                                _Cells[startRow + usedRows, startColumn + columnsUsed + 1 + (usedWidth - 2)] = new Cell(LadderCellType.ELBOW_RIGHT);
                            }
                            else
                            {
                                _Cells[startRow + usedRows, startColumn + columnsUsed + 1 + (usedWidth - 2)] = new Cell(LadderCellType.TEE_RIGHT);
                            }

                            // If the previous child took several rows, both connector columns get
                            // vertical lines across the rows below its first row. Example: a child
                            // at row r that used 3 rows puts lines at r+1 and r+2 before this
                            // child starts at r+3.
                            if (previousRowCount > 1)
                            {
                                for (int previousIndex = 1; previousIndex < previousRowCount; previousIndex++)
                                {
                                    _Cells[startRow + usedRows - previousIndex, startColumn + columnsUsed] = new Cell(LadderCellType.LINE_VERTICAL);
                                    _Cells[startRow + usedRows - previousIndex, startColumn + columnsUsed + 1 + (usedWidth - 2)] = new Cell(LadderCellType.LINE_VERTICAL);
                                }
                            }

                            previousRowCount = childRowsUsed;
                            usedRows += childRowsUsed;
                        }

                        // The block's width is always usedWidth, however wide the children drew.
                        usedColumns = usedWidth;
                    }
                    else
                    {
                        // A single child's own row and column counts become the block's counts.
                        RenderRungToPage(startRow, startColumn + columnsUsed, pr.ParallelRungsList[0], out usedRows, out usedColumns);
                    }


                    columnsUsed += usedColumns;

                    // All elements of a rung start on the same row, so the rung's height is the
                    // tallest block it contains.
                    if (usedRows > rowsUsed)
                    {
                        rowsUsed = usedRows;
                    }
                }
                else
                {
                    throw new Exception("Invalid ladder logic element detected: " + element.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Removes trailing connectors before and after outputs on the current page
        /// </summary>
        public void RemoveTrailingConnectors()
        {
            // 99 marks that no output has been seen. The value carries over from row to row, so a
            // vertical line on a later row, to the right of the last output column, is also
            // removed.
            int terminatingColumn = 99;
            for (int row = 0; row < Constants.LADDER_LOGIC_ROWS; row++)
            {
                // Within a row, once an output has been found, every connector cell after it on
                // that row is cleared.
                bool terminatingElementFound = false;
                for (int column = 0; column < Constants.LADDER_LOGIC_COLUMNS; column++)
                {
                    Cell cell = this._Cells[row, column];
                    if (cell != null)
                    {
                        // Element cells are never removed here; only connector cells are cleared.
                        if (cell.Type == LadderCellType.ELEMENT)
                        {
                            if (cell.Element is OutputElement)
                            {
                                terminatingElementFound = true;
                                terminatingColumn = column;
                            }
                        }
                        else
                        {
                            if (terminatingElementFound ||
                                ((column > terminatingColumn) && (cell.Type == LadderCellType.LINE_VERTICAL)))
                            {
                                this._Cells[row, column] = null;

                                // After one vertical line to the right of the output has been
                                // removed, the marker resets, so further rows are no longer
                                // trimmed against that output column.
                                if ((column > terminatingColumn) && (cell.Type == LadderCellType.LINE_VERTICAL))
                                {
                                    terminatingColumn = 99;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Right justifies the output at the specified column
        /// </summary>
        /// <param name="columnIndex">Column index to justify at</param>
        public void RightJustifyOutputs(int columnIndex)
        {
            // Only the upper bound is checked.
            if (columnIndex >= Constants.LADDER_LOGIC_COLUMNS)
            {
                throw new Exception("Invalid columnIndex specified");
            }

            for (int row = 0; row < Constants.LADDER_LOGIC_ROWS; row++)
            {
                for (int column = 0; column < Constants.LADDER_LOGIC_COLUMNS; column++)
                {
                    Cell cell = this._Cells[row, column];
                    if (cell != null)
                    {
                        if ((cell.Type == LadderCellType.ELEMENT) && (cell.Element is OutputElement))
                        {
                            bool moveRequired = false;
                            // Turns the cells from the output's current column up to columnIndex
                            // into horizontal lines, then places the output at columnIndex.
                            // Example: an output at column 3 with columnIndex 6 leaves lines at 3,
                            // 4 and 5 and the output at 6. Any cells already in that span are
                            // overwritten.
                            for (int moveColumn = column; moveColumn < columnIndex; moveColumn++)
                            {
                                this._Cells[row, moveColumn] = new Cell(LadderCellType.LINE_HORIZONTAL);
                                moveRequired = true;
                            }

                            if (!moveRequired)
                            {
                                // If the output is already at or beyond columnIndex, the loop
                                // never runs and the row is left unchanged.
                                break;  // output is already at the right!
                            }

                            this._Cells[row, columnIndex] = cell;
                            // Only the first output found in each row is moved.
                            break;  // rung has been moved to the right
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the right most column with an output
        /// </summary>
        public int RightMostOutputColumn
        {
            get
            {
                // Returns 0 when no output exists, the same value as an output sitting in column
                // 0.
                int rightColumn = 0;

                for (int row = 0; row < Constants.LADDER_LOGIC_ROWS; row++)
                {
                    for (int column = 0; column < Constants.LADDER_LOGIC_COLUMNS; column++)
                    {
                        Cell cell = this._Cells[row, column];
                        if (cell != null)
                        {
                            if ((cell.Type == LadderCellType.ELEMENT) && (cell.Element is OutputElement))
                            {
                                if (column > rightColumn)
                                {
                                    rightColumn = column;
                                    // Leaves the row once a new maximum is found, so a further
                                    // output to its right on that same row is not considered.
                                    break;
                                }
                            }
                        }
                    }
                }

                return rightColumn;
            }
        }
    }
}
