/*
 * Shows a fixed four-row, two-column table of configuration name, project name, author and CRC,
 * read from the root view model's model. It listens weakly to the root view model's property
 * changes and rebuilds the table only when ModelConfirmed or WindowTitle changes. No icons or
 * circuit type are ever shown.
 */
using System.ComponentModel;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.ConfigurationSummary
{
  public class ConfigurationInfoVM : SummaryItemBase
  {
    private readonly RootVM _rootVM;
    private TableVM _table = new TableVM();

    public ConfigurationInfoVM(RootVM rootVM)
    {
      this._rootVM = rootVM;
      this._rootVM.PropertyChangedWeakSubscribe(this, (t, s, e) => t.RootVM_PropertyChanged(s, e));
      this.Refresh();
    }

    private void RootVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Any other property name is ignored, so new name, project or author values appear only when
      // one of these two notifications arrives.
      if (!(e.PropertyName == nameof (RootVM.ModelConfirmed)) && !(e.PropertyName == "WindowTitle"))
        return;
      this.Refresh();
    }

    private void Refresh()
    {
      this._table.Clear();
      // Column 0 holds the localized label and column 1 the model value, inserted through a "{0}"
      // format.
      this._table[0, 0] = new FormatTextVM(new KeyTextVM(CALVAVO.Language.TextKey.SummaryConfigurationName), new TextVM[0]);
      this._table[0, 1] = new FormatTextVM(new StringTextVM("{0}"), new TextVM[1]
      {
        new StringTextVM(this._rootVM.Model.ConfigurationName)
      });
      this._table[1, 0] = new FormatTextVM(new KeyTextVM(CALVAVO.Language.TextKey.SummaryProjectName), new TextVM[0]);
      this._table[1, 1] = new FormatTextVM(new StringTextVM("{0}"), new TextVM[1]
      {
        new StringTextVM(this._rootVM.Model.ProjectName)
      });
      this._table[2, 0] = new FormatTextVM(new KeyTextVM(CALVAVO.Language.TextKey.SummaryAuthor), new TextVM[0]);
      this._table[2, 1] = new FormatTextVM(new StringTextVM("{0}"), new TextVM[1]
      {
        new StringTextVM(this._rootVM.Model.Author)
      });
      this._table[3, 0] = new StringTextVM("CRC");
      // The CRC appears only when a confirmation exists and reports IsConfirmed; otherwise the
      // NotConfirmed text is shown. The value is printed as unpadded uppercase hexadecimal plus an
      // h suffix, so 255 gives "FFh".
      this._table[3, 1] = this._rootVM.ModelConfirmed == null || !this._rootVM.ModelConfirmed.IsConfirmed ? new FormatTextVM(new KeyTextVM(CALVAVO.Language.TextKey.NotConfirmed), new TextVM[0]) : new FormatTextVM(new StringTextVM("{0}"), new TextVM[1]
      {
        new StringTextVM(string.Format("{0:X}h", this._rootVM.ModelConfirmed.ConfigurationCRC))
      });
    }

    public override TableVM Table
    {
      get
      {
        return this._table;
      }
    }

    public override bool ShowIcon
    {
      get
      {
        return false;
      }
    }

    public override bool ShowIconCircuit
    {
      get
      {
        return false;
      }
    }

    public override bool ShowIconElement
    {
      get
      {
        return false;
      }
    }

    public override CircuitType? CircuitType
    {
      get
      {
        return new CALVAVO.Model.CircuitType?();
      }
    }

    public override ElementType ElementType
    {
      get
      {
        return ElementType.ConfigurationInformation;
      }
    }
  }
}
