/*
 * Shows the response times from each input to one safety output as a three-column table: input
 * name, an arrow and the time. Refresh runs once in the constructor. It fills the table and a list
 * of note text keys that WarningNoteTextKeys hands out, one key per flagged row, so duplicate keys
 * can occur.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CALVAVO.Model;
using CALVAVO.ViewModel.Text;
using CALVAVO.Model.Element;
using log4net;

namespace CALVAVO.ViewModel.ConfigurationSummary
{
  public class ResponseTimeSetVM : SummaryItemBase
  {
    private readonly ConfigurationSummaryVM _parent;
    private readonly ResponseTimeSet _time_set;
    private readonly TableVM _table = new TableVM() { ColumnsAutoSize = true };
    private List<Language.TextKey> _warning_note_text_keys = new List<Language.TextKey>();
    public ResponseTimeSetVM(ConfigurationSummaryVM parent, ResponseTimeSet time_set)
    {
      _parent = parent;
      _time_set = time_set;
      Refresh(null, null);
    }

    protected void Refresh(object sender, EventArgs e)
    {
      //identify SC 2.0 sw version on controller
      if (this.RootVM.IsSC10 == false)
      {
        _warning_note_text_keys.Add(Language.TextKey.TXT_RESPONSE_TIME_SC2_0_IS_UNDEFINED);
      }
      if (_time_set != null)
      {
        // Row 0 holds only the safety output's name in bold; response times start at row 1.
        StyledTextVM soutput = new StyledTextVM(new StringTextVM(_time_set.SafetyOutput.FullName)) { FontWeight = FontWeights.Bold };
        _table[0, 0] = soutput;


        int row = 0;
        foreach (var item in _time_set.ResponseTimes)
        {
          row++;
          _table[row, 0] = new StringTextVM(item.InputElement.FullName);
          _table[row, 1] = new StringTextVM(@"->");
          if (item.IsExempt)
          {
            // Exempt rows show a bold "**NA" instead of a time.
            _table[row, 2] = new StyledTextVM(new StringTextVM("**NA")) { FontWeight = FontWeights.Bold };
            _warning_note_text_keys.Add(Language.TextKey.TXT_SPECIAL_RESPONSE_TIME_CIRCUIT);
          }
          else
          {
            TextVM t = null;
            // Equal bounds print one value, e.g. "20ms"; otherwise a range such as 10 and 20 gives
            // "10~20ms".
            if (item.MinimumTime == item.MaximumTime)
            {
              t = new StringTextVM(item.MaximumTime.TotalMilliseconds.ToString() + "ms");
            }
            else
            {
              t = new StringTextVM(string.Format("{0}~{1}ms", item.MinimumTime.TotalMilliseconds, item.MaximumTime.TotalMilliseconds));
            }
            // Times that are not circuit-safe get a "*" prefix and bold text, matched by the note
            // key added below.
            if (!item.IsCircuitSafe)
            {
              t = new FormatTextVM(new StringTextVM(@"*{0}"), t);
              t = new StyledTextVM(t) { FontWeight = FontWeights.Bold };
              _warning_note_text_keys.Add(Language.TextKey.TXT_V_RTSET_NOTE1);

            }
            _table[row, 2] = t;
          }
        }
      }
    }

    public IEnumerable<Language.TextKey> WarningNoteTextKeys()
    {
      // Returns the live list, not a copy.
      return _warning_note_text_keys;
    }

    public override TableVM Table
    {
      get { return _table; }
    }

    public override bool ShowIcon
    {
      get { return false; }
    }

    public override bool ShowIconCircuit
    {
      get { return false; }
    }

    public override bool ShowIconElement
    {
      get { return false; }
    }

    public override ElementType ElementType
    {
      get { return ElementType.ResponseTime; }
    }

    public override CircuitType? CircuitType
    {
      get { return null; }
    }

  }
}
