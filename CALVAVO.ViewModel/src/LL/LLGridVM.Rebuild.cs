using CALVAVO.Model;
using CALVAVO.Model.LadderLogic;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.LL
{
    public partial class LLGridVM
    {
        /// <summary>
        /// Fills the table from the project's ladder page: a view model per occupied cell, sized
        /// by its row, and a line number for each row that holds a rung element.
        /// </summary>
        private void RebuildLLList()
        {
            var cells = _project.LadderLogicPage.Cells;
            // Heights come first because every cell view model and both tables are sized from
            // them.
            DetermineRowHeights();

            var lineTable = new LLTableVM();
            // Numbers restart at 1 on each rebuild and count only rows that hold an element. For
            // example, elements in rows 0 and 2 get numbers 1 and 2.
            _lineNumber = 1;
            for (int row = 0; row < Constants.LADDER_LOGIC_ROWS; row++)
            {
                bool hasElement = false;
                for (int col = 0; col < Constants.LADDER_LOGIC_COLUMNS; col++)
                {
                    // Every cell is cleared first. With _LLOff the table ends empty and no row
                    // gets a line number.
                    _table[row, col] = null;
                    Cell cell = cells[row, col];
                    if (_LLOff || cell == null)
                        continue;

                    _table[row, col] = CreateCellVM(cell, row, col, _row_hgts[row]);
                    hasElement |= cell.Type == LadderCellType.ELEMENT;
                }

                if (hasElement)
                {
                    lineTable[row, 0] = new LLLineNumberVM(new StringTextVM((_lineNumber++).ToString()), row);
                }
            }

            _table.UpdateRowHeights(_row_hgts);
            lineTable.UpdateRowHeights(_row_hgts);
            LineTable = lineTable;
        }

        private static ViewModelBase CreateCellVM(Cell cell, int row, int col, int height)
        {
            switch (cell.Type)
            {
                case LadderCellType.ELEMENT:
                    // A contact is tested first; every other element gets the coil/relay view
                    // model.
                    if (cell.Element is CoilRelayContact)
                        return new LLCoilRelayContactVM(cell.Element, row, col, height);
                    return new LLCoilRelayVM(cell.Element, row, col, height);
                case LadderCellType.LINE_VERTICAL:
                    return new LLVerticalCellVM(cell.Type, row, col, height);
                case LadderCellType.TEE_LEFT:
                case LadderCellType.ELBOW_LEFT:
                    return new LLLeftCellVM(cell.Type, row, col, height);
                case LadderCellType.TEE_RIGHT:
                case LadderCellType.ELBOW_RIGHT:
                    return new LLRightCellVM(cell.Type, row, col, height);
                // All remaining cell types get the plain LLCellVM.
                default:
                    return new LLCellVM(cell.Type, row, col, height);
            }
        }
    }
}
