/*
 * Turns a bulk-observable list of blocks into one numbered text, rebuilt on construction and after
 * every bulk change of the list. A null list subscribes to nothing and leaves Text untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.ConfigurationSummary;
using CALVAVO.ViewModel.Text;
using log4net;

namespace CALVAVO.ViewModel.ConfigurationSummary
{
  public class OrderSummaryItemVM : ViewModelBase
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(OrderSummaryItemVM));

    private readonly ReadOnlyBulkObservableCollection<Block> _elements;

    private string _text;
    public OrderSummaryItemVM(ReadOnlyBulkObservableCollection<Block> elements)
    {
      if (elements != null)
      {
        _elements = elements;
        _elements.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.order_Updated(s, e));
      }
      Refresh();
    }

    private void order_Updated(object sender, EventArgs e)
    {
      Refresh();
    }

    public string Text
    {
      get
      {
        return this._text;
      }
      set
      {
        this.Set(() => this.Text, ref _text, value);
      }
    }

    private void Refresh()
    {
      if (_log.IsDebugEnabled)
      {
        _log.DebugFormat("Refresh.Start", this._elements != null ? this._elements.Count : 0);
      }
      // An empty list leaves Text as it was.
      if (_elements != null && _elements.Count() > 0)
      {
        List<Block> elements = _elements.ToList();
        string text = string.Empty;
        // Numbering starts at 1 and each entry reads "n.) FullName". A line break follows every
        // entry except the last and each eighth one; e.g. three blocks give "1.) A\r\n2.) B\r\n3.)
        // C".
        int col = 1;
        foreach (Block element in elements)
        {
          if (col % 8 == 0 || element == elements.Last())
          {
            text += string.Format("{0}.) {1}", col.ToString(), element.FullName);
          }
          else
          {
            text += string.Format("{0}.) {1}\r\n", col.ToString(), element.FullName);
          }
          col++;
        }
        this.Text = text;
      }
      if (_log.IsDebugEnabled)
      {
        _log.DebugFormat("Refresh.End {0} items", this._elements != null ? this._elements.Count : 0);
      }
    }


  }

}
