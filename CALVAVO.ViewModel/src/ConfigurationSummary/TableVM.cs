/*
 * Stores a sparse grid of view models keyed by Coordinate and exposes it for binding. The indexer
 * adds, replaces or removes cells, and Rows and Columns are kept one past the highest occupied row
 * and column. Every change raises a property change for Elements, which wraps each stored cell in
 * a new TableCellVM carrying its row and column. AddKVP and AddNameValue append a two-cell row at
 * index Rows, so repeated appends fill the table from the top down.
 */
using log4net;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CALVAVO.Common.Geometry;
using CALVAVO.Device;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.ConfigurationSummary;
using CALVAVO.ViewModel.Info;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.ConfigurationSummary
{
  public class TableVM : ViewModelBase
  {
    private bool _columnsAutoSize;
    public bool ColumnsAutoSize
    {
      get
      {
        return _columnsAutoSize;
      }
      set
      {
        this.Set(() => this.ColumnsAutoSize, ref _columnsAutoSize, value);
      }
    }

    private int _rows;
    public int Rows
    {
      get
      {
        return _rows;
      }
      private set
      {
        this.Set(() => this.Rows, ref _rows, value);
      }
    }

    private void RowsCalc()
    {
      if (_elements.Keys.Count == 0)
      {
        this.Rows = 0;
        return;
      }
      // Example: cells at (0,0) and (3,1) give Rows 4 and Columns 2; empty rows in between still
      // count.
      this.Rows = _elements.Keys.Max(s => s.Row) + 1;
    }

    private int _columns;
    public int Columns
    {
      get
      {
        return _columns;
      }
      private set
      {
        this.Set(() => this.Columns, ref _columns, value);
      }
    }

    private void ColumnsCalc()
    {
      if (_elements.Keys.Count == 0)
      {
        this.Columns = 0;
        return;
      }
      this.Columns = _elements.Keys.Max(s => s.Column) + 1;
    }

    private readonly Dictionary<Coordinate, ViewModelBase> _elements = new Dictionary<Coordinate, ViewModelBase>();

    public IEnumerable<ViewModelBase> Elements
    {
      get
      {
        // Cells come in dictionary enumeration order, and each wrapper carries its Row and Column
        // for placement.
        foreach (Coordinate coor in _elements.Keys)
        {
          yield return new TableCellVM(_elements[coor], coor.Row, coor.Column);
        }
      }
    }


    /// <summary>
    /// Rows and Columns are recalculated here, so both drop to zero.
    /// </summary>
    public void Clear()
    {
      _elements.Clear();
      this.RowsCalc();
      this.ColumnsCalc();

      this.RaisePropertyChanged(() => this.Elements);
    }

    public ViewModelBase this[int row, int col]
    {
      get
      {
        Coordinate c = new Coordinate(row, col);
        // Empty cells read as null.
        if (_elements.ContainsKey(c))
        {
          return _elements[c];
        }
        return null;
      }
      set
      {
        Coordinate c = new Coordinate(row, col);
        if (_elements.ContainsKey(c))
        {
          if (_elements[c] != value)
          {
            // Setting null clears a cell and recalculates the bounds; replacing it with a
            // different view model keeps them. Elements is raised even when the same instance is
            // assigned again.
            if (value == null)
            {
              _elements.Remove(c);
              this.RowsCalc();
              this.ColumnsCalc();
            }
            else
            {
              _elements[c] = value;
            }
          }
          this.RaisePropertyChanged(() => this.Elements);
        }
        else
        {
          // Assigning null to an empty cell does nothing and raises no change.
          if (value == null) return;
          bool recalc = false;
          // The bounds are recomputed only when the new cell lies beyond the current ones, e.g.
          // row 5 in a table with Rows 3.
          if (row > this.Rows - 1 || col > this.Columns - 1)
          {
            recalc = true;
          }
          _elements.Add(new Coordinate(row, col), value);
          if (recalc)
          {
            this.RowsCalc();
            this.ColumnsCalc();
          }
          this.RaisePropertyChanged(() => this.Elements);
        }
      }
    }

    /// <summary>
    /// Appends at row index Rows, one past the highest occupied row.
    /// </summary>
    public void AddNameValue(ViewModelBase name, ViewModelBase value)
    {
      int row = this.Rows;
      this[row, 0] = name;
      this[row, 1] = value;
    }

    /// <summary>
    /// With a font weight, both cells are wrapped in StyledTextVM. Otherwise, rows labelled with
    /// the affected-outputs or affected-safety-outputs keys are made bold and every other row is
    /// stored as given.
    /// </summary>
    public void AddKVP(KVPInfo kvp, FontWeight? fontWeight = null)
    {
      int row = this.Rows;
      if (fontWeight != null)
      {
        this[row, 0] = new StyledTextVM(kvp.Name) { FontWeight = fontWeight.Value };
        this[row, 1] = new StyledTextVM(kvp.Value) { FontWeight = fontWeight.Value };
        return;
      }

      bool isAffectedElements = false;
      if (kvp.Name is KeyTextVM && (kvp.Name as KeyTextVM).TextKey == TextKey.TXT_OUTPUTS_AFFECTED)
      {
        isAffectedElements = true;
      }
      if (kvp.Name is KeyTextVM && (kvp.Name as KeyTextVM).TextKey == TextKey.TXT_AFFECTED_SAFETY_OUTPUTS)
      {
        isAffectedElements = true;
      }

      if (isAffectedElements)
      {
        this[row, 0] = new StyledTextVM(kvp.Name) { FontWeight = FontWeights.Bold };
        this[row, 1] = new StyledTextVM(kvp.Value) { FontWeight = FontWeights.Bold };
      }
      else
      {
        this[row, 0] = kvp.Name;
        this[row, 1] = kvp.Value;
      }
    }
  }

  public class TableCellVM : ViewModelBase
  {
    public readonly int _row;
    public readonly int _col;
    public readonly ViewModelBase _content;

    public TableCellVM(ViewModelBase content, int row, int col)
    {
      _content = content;
      _row = row;
      _col = col;
    }

    public ViewModelBase Content
    {
      get { return _content; }
    }

    /// <summary>
    /// Only StyledTextVM content reports its own weight; any other content is Normal.
    /// </summary>
    public FontWeight FontWeight
    {
      get
      {
        if (_content is StyledTextVM)
        {
          return ((StyledTextVM)_content).FontWeight.Value;
        }
        return FontWeights.Normal;
      }
    }

    public int Row
    {
      get { return _row; }
    }

    public int Column
    {
      get { return _col; }
    }

  }



}
