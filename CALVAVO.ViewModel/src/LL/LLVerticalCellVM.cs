/*
 * Holds the fixed layout data of a ladder cell that shows two elements stacked vertically: its
 * cell type, grid row and column, and a display height. The constructor sets every value once, and
 * the properties only read them back.
 */
using System;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.LadderLogic;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.LL
{
    /// <summary>
    /// view model for a logic cell - with two element vertical
    /// </summary>
    public class LLVerticalCellVM : ViewModelBase
    {
        private LadderCellType _type;
        private int _row;
        private int _col;
        private int _height;
        private const int TEXT_HGT = 15;

        public LLVerticalCellVM(LadderCellType type, int row, int col, int hgt)
        {
            _type = type;
            _row = row;
            _col = col;
            // As in the other cell classes, a 15-unit text band is added to the given height, so
            // an 80 row gives a CellHeight of 95.
            _height=hgt+TEXT_HGT;
        }

        public CALVAVO.Model.LadderCellType Type
        {
            get { return _type; }
        }

        public int Row
        {
            get { return _row; }
        }
        public int Column
        {
            get { return _col; }
        }

        public int CellHeight
        {
            get { return _height; }
        }
    }
}
