/*
 * Holds the fixed layout data of one left-hand ladder cell: its cell type, its grid row and
 * column, and a display height. The constructor sets every value once, and the properties only
 * read them back.
 */
using System;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.LadderLogic;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.LL
{
    /// <summary>
    /// view model for a left logic cell
    /// </summary>
    public class LLLeftCellVM : ViewModelBase
    {
        private LadderCellType _type;
        private int _row;
        private int _col;
        private int _height;
        private const int TEXT_HGT = 15;

        public LLLeftCellVM(LadderCellType type, int row, int col, int hgt)
        {
            _type = type;
            _row = row;
            _col = col;
            // The height passed in gets a 15-unit text band added, so a 60 row gives a CellHeight
            // of 75.
            _height = hgt + TEXT_HGT;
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
