/*
 * Shows one input element of a module as a summary table. The constructor decides once whether the
 * element has output nodes and, if so, builds the affected-outputs and affected-safety-outputs
 * rows. It then subscribes to the element's update and property-change events and calls Refresh,
 * which clears and rebuilds the whole table each time. The icon flags depend on whether the view
 * is a confirmation dialog.
 */
using log4net;
using System;
using System.Linq;
using System.Windows;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Device;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Info;
using CALVAVO.ViewModel.Text;
using Base = CALVAVO.Model.Element.Base;

namespace CALVAVO.ViewModel.ConfigurationSummary
{
  public class InputItemVM : SummaryItemBase
  {

    private readonly Base _element;
    private readonly bool _isConfirmDialog;


    private readonly TextVM _safetyOutputsAffectedLabel;
    private readonly AffectedSafetyOutputsListVM _safetyOutputsAffectedValue;
    private readonly TextVM _outputsAffectedLabel;
    private readonly DirectConnectionsListVM _outputsAffectedValue;

    private readonly TableVM _table = new TableVM();

    public InputItemVM(Base element, bool isConfirmDialog)
    {
      _element = element;
      _isConfirmDialog = isConfirmDialog;
      // These four fields stay null when there are no output nodes at construction, and Refresh
      // skips the matching rows then; output nodes added later do not create them.
      if (element.Properties.OutputNodes.Count > 0)
      {
        _safetyOutputsAffectedLabel = TextVM.FromTextKey(TextKey.TXT_AFFECTED_SAFETY_OUTPUTS);
        _safetyOutputsAffectedValue = new AffectedSafetyOutputsListVM(element);
        _outputsAffectedLabel = TextVM.FromTextKey(TextKey.TXT_OUTPUTS_AFFECTED);
        _outputsAffectedValue = new DirectConnectionsListVM(element);
      }

      Base.UpdatedEventInfo.WeakSubscribe(_element, this, (t, s, e) => t.Refresh(s, e));
      element.PropertyChangedWeakSubscribe(this, (t, s, e) => t.Refresh(s, e));
      Refresh(null, null);
    }

    protected void Refresh(object sender, EventArgs e)
    {
      // OutputNodePrimary properties are excluded here; the affected-outputs rows at the end of
      // the table are built from the element separately.
      KVPInfo[] properties = KVPInfo.FromProperties(_element.Properties.Where(p => (p is OutputNodePrimary) == false), KVPInfo.KVPLocation.Summary).ToArray();
      KeyTextVM tId = new KeyTextVM(TextKey.TXT_ID);
      TextVM tName = TextVM.FromElementType(_element.Type);
      _table.Clear();
      // Title row: the ID label paired with the element type's name, in bold.
      _table.AddKVP(ColonKVP(new KVPInfo(tId, tName, null)), FontWeights.Bold);
      foreach (KVPInfo kvp in properties)
      {
        _table.AddKVP(ColonKVP(kvp), null);
      }

      if (_outputsAffectedValue != null)
      {
        _table.AddNameValue(ColonText(_outputsAffectedLabel), _outputsAffectedValue);
      }
      if (_safetyOutputsAffectedValue != null)
      {
        _table.AddNameValue(ColonText(_safetyOutputsAffectedLabel), _safetyOutputsAffectedValue);
      }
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
      get { return this._isConfirmDialog; }
    }

    public override bool ShowIconCircuit
    {
      get { return this.ShowIcon; }
    }

    public override bool ShowIconElement
    {
      // ShowIconCircuit returns ShowIcon, so this is always false.
      get { return this.ShowIcon && !this.ShowIconCircuit; }
    }

    public override ElementType ElementType
    {
      get { return this._element.Type; }
    }

    public override CircuitType? CircuitType
    {
      get
      {
        // Only elements implementing IPhysicalElement report their circuit's type; any other
        // element gives null.
        if (_element != null && _element is IPhysicalElement)
        {
          return _element.Properties.Circuit.CircuitValue.Type;
        }
        return null;
      }
    }


  }
}
