/*
 * Builds the view models behind the ladder logic grid. LLGridVM watches the project: a change of
 * its ladder page rebuilds the grid, and build errors of the insufficient-data or
 * invalid-interpreter kinds raise the incomplete label. Row heights come from the page's cells,
 * and XOR gates get taller rows according to how many inputs they have. LLTableVM stores cell view
 * models sparsely by coordinate, and its row and column counts are one past the largest occupied
 * index. The small cell classes carry a cell type, a position and a height that includes a 15-unit
 * text band.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.LadderLogic;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.LL
{
    /// <summary>
    /// view model for a right logic cell
    /// </summary>
    public class LLRightCellVM : ViewModelBase
    {
        private LadderCellType _type;
        private int _row;
        private int _col;
        private int _height;
        private const int TEXT_HGT = 15;

        public LLRightCellVM(LadderCellType type, int row, int col, int hgt)
        {
            _type = type;
            _row = row;
            _col = col;
            // As in the other cell classes, a 15-unit text band is added to the height passed in,
            // so a 40 row gives 55.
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

    /// <summary>
    /// view model for a logic cell
    /// </summary>
    public class LLCellVM : ViewModelBase
    {
        private LadderCellType _type;
        private int _row;
        private int _col;
        private int _height;
        private const int TEXT_HGT = 15;

        public LLCellVM(LadderCellType type, int row, int col, int hgt)
        {
            _type = type;
            _row = row;
            _col = col;
            // A 15-unit text band is added here too, so every cell class reports the same height
            // for the same row.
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

    public partial class LLGridVM : ViewModelBase
    {
        /// <summary>
        /// The project whose ladder page and build errors drive this grid; only the constructor
        /// sets it.
        /// </summary>
        private Project _project;
        private bool _LLOff;

        /// <summary>
        /// Holds one height per ladder row and is refilled by DetermineRowHeights. RowHeights hands
        /// out this same list, so callers see later refills.
        /// </summary>
        private List<int> _row_hgts = new List<int>();
        private readonly LLTableVM _table = new LLTableVM();
        private LLTableVM _lineTable = new LLTableVM();

        /// <summary>
        /// Heights by XOR gate input count: 40 is the default and covers up to two inputs, while
        /// 60, 80 and 100 cover three, four and five.
        /// </summary>
        private const int ROW40 = 40;
        private const int ROW60 = 60;
        private const int ROW80 = 80;
        private const int ROW100 = 100;
        private const int TEXT_HGT = 15;

        private bool _showIncompleteLabel;


        private int _lineNumber = 1;
        /// <summary>
        /// Default landscape paper width in screen units, used for the line title.
        /// </summary>
        private double _printWidth = 1100;
        private double _gridWidth;
        private int _overallHeight;

        public LLGridVM(Project project)
        {
            _project = project;
            // The handler reaches this grid through the target argument t instead of capturing it
            // in the lambda.
            _project.PropertyChangedWeakSubscribe(this, (t, s, e) => t.Project_PropertyChanged(s, e));
            // The grid is built once here. Later rebuilds follow a LadderLogicPage change or
            // LadderLogicOff being set to false.
            RebuildLLList();
            project.BuildErrors.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.issues_CollectionChangedBulk(s, e));
            // Called once directly so that ShowIncompleteLabel matches errors that already exist.
            // The handler ignores its arguments, so nulls are acceptable here.
            issues_CollectionChangedBulk(null, null);
        }

        /// <summary>
        /// Handler for changes to the build errors.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments</param>
        private void issues_CollectionChangedBulk(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // True as soon as any one error has either type; an empty error list gives false.
            ShowIncompleteLabel = _project.BuildErrors.Any(be => be.MessageType == CheckListMessageType.InsufficientData || be.MessageType == CheckListMessageType.MessageInterpreterInvalid);
        }

        /// <summary>
        /// true when the project data is incomplete
        /// </summary>
        public bool ShowIncompleteLabel
        {
            get => _showIncompleteLabel;
            // Set raises change notification only when the new value differs from the old one.
            protected set => Set(() => ShowIncompleteLabel, ref _showIncompleteLabel, value);
        }

        private void Project_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other project property changes are ignored.
            if (e.PropertyName == nameof(Project.LadderLogicPage))
            {
                RebuildLLList();
            }
        }

        /// <summary>
        /// gets and sets the width of the printer paper 1100 for landscape in terms of screen size for line title
        /// </summary>
        public double PrintWidth
        {
            get => _printWidth;
            set => Set(() => PrintWidth, ref _printWidth, value);
        }

        public double GridWidth
        {
            get => _gridWidth;
            set => Set(() => GridWidth, ref _gridWidth, value);
        }

        public LLTableVM LineTable
        {
            get => _lineTable;
            set => Set(() => LineTable, ref _lineTable, value);
        }

        /// <summary>
        /// Recomputes _row_hgts and _overallHeight from the project's ladder page, giving one entry
        /// per ladder row.
        /// </summary>
        private void DetermineRowHeights()
        {
            _row_hgts.Clear();
            _overallHeight = 0;

            // Indexed as [row, column] over LADDER_LOGIC_ROWS by LADDER_LOGIC_COLUMNS; empty
            // positions are null.
            CALVAVO.Model.LadderLogic.Cell[,] Cells = _project.LadderLogicPage.Cells;

            for (int i = 0; i < Constants.LADDER_LOGIC_ROWS; i++)
            {
                // Every row starts at the 40 default before its cells are examined, so rows
                // without gates stay at 40.
                _row_hgts.Add(ROW40);

                bool NeedsHeight = false;
                for (int j = 0; j < Constants.LADDER_LOGIC_COLUMNS; j++)
                {
                    if (Cells[i, j] != null)
                    {
                        if (Cells[i, j].Type == LadderCellType.ELEMENT)
                        {
                            int InputLines = 0;
                            // The gate is recognised by comparing the full runtime type name, so a
                            // subclass of XORGate does not match.
                            if (Cells[i, j].Element.GetType().ToString() == "CALVAVO.Model.LadderLogic.XORGate")
                            {
                                InputLines = ((CALVAVO.Model.LadderLogic.XORGate)Cells[i, j].Element).InputNames.Count;
                                switch (InputLines)
                                {
                                    case 1:
                                    case 2:
                                        // One or two inputs need nothing beyond the 40 default the
                                        // row already has.
                                        _row_hgts[i] = (_row_hgts[i] < ROW40) ? ROW40 : _row_hgts[i];
                                        break;
                                    case 3:
                                        // For 1 to 5 inputs the row keeps the taller of its
                                        // current height and the gate's. More than five inputs
                                        // leave the height unchanged.
                                        _row_hgts[i] = (_row_hgts[i] < ROW60) ? ROW60 : _row_hgts[i];
                                        break;
                                    case 4:
                                        _row_hgts[i] = (_row_hgts[i] < ROW80) ? ROW80 : _row_hgts[i];
                                        break;
                                    case 5:
                                        _row_hgts[i] = (_row_hgts[i] < ROW100) ? ROW100 : _row_hgts[i];
                                        break;
                                }
                            }

                            // Each row with a VDF cell adds to the overall height once, after all
                            // its cells are examined, using its final height plus the text band.
                            // For example, an 80 row adds 95. Rows without a VDF cell add nothing.
                            if (!NeedsHeight)
                            {
                                NeedsHeight = true;
                            }
                        }
                    }
                }
                if (NeedsHeight)
                {
                    _overallHeight += _row_hgts[i] + TEXT_HGT;
                }
            }
            // _overallHeight is written directly rather than through the GridHeight setter, so the
            // change is announced here by name.
            RaisePropertyChanged("GridHeight");
        }

        public int GridHeight
        {
            get => _overallHeight;
            // Assigning GridHeight goes through Set and notifies; DetermineRowHeights bypasses
            // this setter.
            set => Set(() => GridHeight, ref _overallHeight, value);
        }

        public Project Project => _project;

        /// <summary>
        /// Builds compact text from the hours, minutes, seconds and milliseconds parts of the span.
        /// Days are dropped, because TimeSpan.Hours only runs from 0 to 23.
        /// </summary>
        private string FormatTime(TimeSpan time)
        {
            string sretval = string.Empty;
            if (time.Hours >= 1)
            {
                sretval = string.Format("{0}h ", time.Hours);
            }
            if (time.Minutes >= 1)
            {
                sretval += string.Format("{0}m ", time.Minutes);
            }
            if (time.Seconds >= 1)
            {
                // Milliseconds are turned into a fraction formatted in the current culture, with
                // the leading zero stripped. For example, 3 s 500 ms gives ".5" and then "3.5s",
                // while 0 ms gives "0", which trims to empty, leaving "3s".
                string msstr = (time.Milliseconds / 1000.0).ToString();
                sretval += string.Format("{0}{1}s", time.Seconds, msstr.TrimStart('0'));
            }
            else if (time.Milliseconds > 0)
            {
                sretval += string.Format("{0}ms", time.Milliseconds);
            }
            return sretval;
        }

        public bool LadderLogicOff
        {
            get { return _LLOff; }
            set
            {
                _LLOff = value;
                // Only switching ladder logic back on rebuilds; switching it off leaves the
                // current grid contents in place.
                if (!_LLOff)
                {
                    RebuildLLList();
                }
                // Notified on every assignment, even when the value has not changed.
                RaisePropertyChanged("LadderLogicOff");
            }
        }

        public LLTableVM Table
        {
            get { return _table; }
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<int> RowHeights
        {
            get { return _row_hgts; }
        }
    }

    /// <summary>
    /// Pairs a line label with the ladder row it belongs to; the constructor fixes both.
    /// </summary>
    public class LLLineNumberVM : ViewModelBase
    {
        private int _row;
        private TextVM _text;

        public LLLineNumberVM(TextVM text, int row)
        {
            _text = text;
            _row = row;
        }

        public int LineRow
        {
            get { return _row; }
        }

        public TextVM LineText
        {
            get { return _text; }
        }
    }

    /// <summary>
    /// view model for a logic table - cells vertical
    /// </summary>
    public class LLTableVM : ViewModelBase
    {
        /// <summary>
        /// Only RowsCalc and ColumnsCalc set these counts. Each is one past the largest occupied
        /// index, or 0 when the table is empty.
        /// </summary>
        private int _rows = 0;
        private int _columns = 0;
        /// <summary>
        /// Sparse storage: only occupied coordinates have entries, and an empty cell is simply a
        /// missing key.
        /// </summary>
        private readonly Dictionary<CALVAVO.Common.Geometry.Coordinate, CALVAVO.ViewModel.ViewModelBase> _elements = new Dictionary<CALVAVO.Common.Geometry.Coordinate, CALVAVO.ViewModel.ViewModelBase>();

        private List<int> _rowHeights = new List<int>();

        public LLTableVM()
        {
        }

        public int Rows
        {
            get => _rows;
            private set => Set(() => Rows, ref _rows, value);
        }

        private void RowsCalc()
        {
            if (_elements.Count > 0)
            {
                // Example: cells at (0,1) and (2,5) give 3 rows.
                Rows = _elements.Keys.Max(s => s.Row) + 1;
            }
            else
            {
                Rows = 0;
            }
        }

        public int Columns
        {
            get => _columns;
            private set => Set(() => Columns, ref _columns, value);
        }

        public List<int> RowHeights
        {
            get => _rowHeights;
            private set => Set(() => RowHeights, ref _rowHeights, value);
        }

        private void ColumnsCalc()
        {
            if (_elements.Count > 0)
            {
                // The same two cells, (0,1) and (2,5), give 6 columns.
                Columns = _elements.Keys.Max(s => s.Column) + 1;
            }
            else
            {
                Columns = 0;
            }
        }

        /// <summary>
        /// Each enumeration wraps every stored cell in a new TableCellVM with normal font weight,
        /// in the order the dictionary yields its keys.
        /// </summary>
        public IEnumerable<CALVAVO.ViewModel.ViewModelBase> Elements
        {
            get
            {
                foreach (var key in _elements.Keys)
                {
                    System.Windows.FontWeight hl = System.Windows.FontWeights.Normal;
                    yield return new TableCellVM(_elements[key], key.Row, key.Column, hl);
                }
            }
        }

        public ViewModelBase this[int row, int col]
        {
            get
            {
                var c = new CALVAVO.Common.Geometry.Coordinate(row, col);
                // Unoccupied positions read as null.
                return this._elements.ContainsKey(c) ? _elements[c] : null;
            }
            set
            {
                var c = new CALVAVO.Common.Geometry.Coordinate(row, col);
                // At an occupied position, null removes the cell and recomputes both counts. A
                // different non-null value replaces the cell in place, without recomputing counts
                // or notifying Elements.
                if (_elements.ContainsKey(c))
                {
                    if (_elements[c] != value)
                    {
                        if (value == null)
                        {
                            _elements.Remove(c);
                            RowsCalc();// i dont want to overload assigner 
                            ColumnsCalc();// i dont want to overload assigner 
                        }
                        else
                        {
                            _elements[c] = value;
                        }
                    }
                }
                else
                {
                    if (value == null)
                    {
                        // Assigning null to an empty position does nothing.
                        return;
                    }

                    bool recalc = false;
                    // Counts need recalculating only when the new cell lies outside the current
                    // bounds. An empty table has 0 rows and 0 columns, so the first cell always
                    // triggers this.
                    if (row > Rows - 1 || col > Columns - 1)
                    {
                        recalc = true;
                    }

                    _elements.Add(new CALVAVO.Common.Geometry.Coordinate(row, col), value);

                    if (recalc)
                    {
                        RowsCalc();// i dont want to overload assigner 
                        ColumnsCalc();// i dont want to overload assigner 
                    }

                    // Elements is announced only when a new position is added.
                    this.RaisePropertyChanged(() => Elements);
                }
            }
        }

        public void UpdateRowHeights(List<int> hgts)
        {
            // Stores the caller's list itself, so later changes the caller makes to it show
            // through RowHeights without any notification.
            RowHeights = hgts;
        }



    }

    /// <summary>
    /// Records one table entry: its content view model, its position and its font weight. The
    /// public readonly fields are mirrored by read-only properties.
    /// </summary>
    public class TableCellVM : ViewModelBase
    {
        public readonly int _row;
        public readonly int _col;
        public readonly ViewModelBase _content;
        private readonly System.Windows.FontWeight _cweight;

        public TableCellVM(ViewModelBase content, int row, int col, System.Windows.FontWeight weight)
        {
            _content = content;
            _row = row;
            _col = col;
            _cweight = weight;
        }

        public ViewModelBase Content
        {
            get { return _content; }
        }

        public int Row
        {
            get { return _row; }
        }

        public int Column
        {
            get { return _col; }
        }

        public System.Windows.FontWeight ContentWeight
        {
            get { return _cweight; }
        }

    }
}
