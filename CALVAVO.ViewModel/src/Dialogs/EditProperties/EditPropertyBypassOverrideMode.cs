/*
 * Presents a bypass override mode choice as a dropdown whose options and visibility follow two
 * sibling properties on the same owner. The constructor subscribes weakly to the owner's input
 * bypass and muting mode, then runs both handlers once so the initial state matches the model.
 * Options drops Invalid, and also drops MUTE_DEPENDENT_OVERRIDE when muting mode is
 * ONE_PAIR_ROBOTICS. The Selected getter falls back to the first remaining option whenever the
 * stored value is not among them, and it writes that fallback into the property.
 */
using System.ComponentModel;
using System.Linq;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Enumerations;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
  public class EditPropertyBypassOverrideMode : EditPropertyEnumVM<BypassOverrideModeType>
  {
    public EditPropertyBypassOverrideMode(EditPropertiesVM parent, ChoiceList<BypassOverrideModeType> property)
      : base(parent, property)
    {
      InputNodeBypass inputBypass;
      if ((inputBypass = _property.Owner.InputNodeBypass) != null)
      {
        inputBypass.PropertyChangedWeakSubscribe(this, (t, s, e) => { t.bypassInput_PropertyChanged(s, e); });
      }

      MutingMode mutingMode;
      if ((mutingMode = _property.Owner.MutingMode) != null)
      {
        mutingMode.PropertyChangedWeakSubscribe(this, (t, s, e) => { t.MutingMode_PropertyChanged(s, e); });
      }

      // Both handlers ignore their arguments, so calling them with nulls performs a one-off sync;
      // without these calls Visible would keep its default until the first change event.
      bypassInput_PropertyChanged(null, null);
      MutingMode_PropertyChanged(null, null);
    }

    private void MutingMode_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      RaisePropertyChanged(() => Options);
      RaisePropertyChanged(() => Selected);
    }

    private void bypassInput_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      InputNodeBypass inputBypass;
      if ((inputBypass = _property.Owner.InputNodeBypass) != null)
      {
        // Visibility is only updated when a bypass exists; with no input bypass, the inherited
        // Visible value stays unchanged.
        Visible = inputBypass.Visibility == NodeVisibility.Visible;
      }
    }

    public override System.Collections.Generic.IEnumerable<object> Options
    {
      get
      {
        var baseValue = base.Options.Where(o => (BypassOverrideModeType)o != BypassOverrideModeType.Invalid).ToList();

        MutingMode mutingMode;
        if ((mutingMode = _property.Owner.MutingMode) != null && mutingMode.Value == MutingModeType.ONE_PAIR_ROBOTICS)
        {
          baseValue = baseValue.Where(o => (BypassOverrideModeType)o != BypassOverrideModeType.MUTE_DEPENDENT_OVERRIDE).ToList();
        }

        return baseValue;
      }
    }

    public override object Selected
    {
      get
      {
        var baseValue = base.Selected;

        // Example: with ONE_PAIR_ROBOTICS and a stored MUTE_DEPENDENT_OVERRIDE, the value is
        // missing from Options, so the first allowed option replaces it in the model as a side
        // effect of reading.
        if (Options.Contains(baseValue) == false)
        {
          baseValue = Options.First();
          base.Selected = baseValue;
        }

        return baseValue;
      }
      set
      {
        base.Selected = value;
      }
    }

    public override System.Collections.Generic.IEnumerable<CALVAVO.Model.Property.Base> PropertiesHandled()
    {
      return base.PropertiesHandled();
    }

  }
}
