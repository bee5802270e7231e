/*
 * Builds a fixed summary table for one external terminal block: a bold title row, an ID row
 * reading "ETB" plus the given index, and a row listing the names of the block's inputs separated
 * by commas. The table is filled once in the constructor and nothing refreshes it later; all icons
 * are hidden and no circuit type is reported.
 */
using log4net;
using System.Collections.Generic;
using System.Windows;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Info;
using CALVAVO.ViewModel.Text;



namespace CALVAVO.ViewModel.ConfigurationSummary
{
  public class ExternalTerminalBlockVM : SummaryItemBase
  {
    private readonly TableVM _table = new TableVM();

    public ExternalTerminalBlockVM(List<Input> inputlist, int index)
    {
      // Row 0 is taken by the title row that AddKVP appends, so the rows set directly start at 1.
      int rowCount = 0;

      //title row
      _table.AddKVP(ColonKVP(new KVPInfo(
           new KeyTextVM(TextKey.TXT_EXTERNALTERMINALS), new StringTextVM("External Terminal Block"), null)),
           FontWeights.Bold);
      rowCount++;


      _table[rowCount, 0] = new FormatTextVM(new StringTextVM("{0}:"), new KeyTextVM(TextKey.TXT_ID));
      _table[rowCount, 1] = new StringTextVM("ETB" + index.ToString());
      rowCount++;

      _table[rowCount, 0] = new FormatTextVM(new StringTextVM("{0}:{1}"), new StringTextVM("Devices"), new StringTextVM("                           "));
      string temp = string.Empty;
      // inputlist must hold at least one entry, because the last element is read outside the loop;
      // names A, B, C become "A,B,C".
      for (int i = 0; i < inputlist.Count - 1; i++)
      {
        temp += inputlist[i].Properties.Name.Value;
        temp += ",";
      }
      temp += inputlist[inputlist.Count - 1].Properties.Name.Value;
      temp += "                    "; // set spaces to prevent text truncation 

      _table[rowCount, 1] = new StringTextVM(temp);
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


    public override Model.ElementType ElementType
    {
      get { return ElementType.ExternalTerminalBlock; }
    }

    public override CircuitType? CircuitType
    {
      get { return null; }
    }

  }
}
