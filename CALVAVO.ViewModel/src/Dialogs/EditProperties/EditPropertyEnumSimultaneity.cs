/*
 * Edits a simultaneity choice whose visibility and allowed values depend on the owner's circuit
 * and on the dialog's element type. A weak subscription to the circuit forces the value to
 * CONCURRENT while the complementary rule applies. It also re-raises Visible and Options so the
 * view re-queries them. The single-channel rule hides the editor for a fixed set of element types,
 * and primary-frequency elements never show it. ValueIsSelectable lets multi-selection checks
 * reject any non-CONCURRENT value under the complementary rule.
 */
using System.ComponentModel;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Enumerations;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
  public class EditPropertyEnumSimultaneity : EditPropertyEnumVM<SimultaneityType>, IMultiSelectionVerifier
  {
    public EditPropertyEnumSimultaneity(EditPropertiesVM parent, Simultaneity property)
      : base(parent, property)
    {
      if (_property.Owner.Circuit != null)
      {
        // With no circuit both rule checks return false, so there is nothing to watch and no
        // subscription is made.
        _property.Owner.Circuit.PropertyChangedWeakSubscribe(this, (t, s, e) => { t.Circuit_PropertyChanged(s, e); });
      }
    }

    private void Circuit_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (ComplementaryRuleInEffect())
      {
        Selected = SimultaneityType.CONCURRENT;
      }

      RaisePropertyChanged(() => Visible);
      RaisePropertyChanged(() => Options);
    }

    private bool ComplementaryRuleInEffect()
    {
      // The complementary rule covers only input and output nodes; the same circuit on other
      // element types leaves all values selectable.
      return _property.Owner.Circuit != null &&
        _property.Owner.Circuit.CircuitValue.IsComplimentary &&
        (_parent.ElementType == ElementType.InputNode ||
        _parent.ElementType == ElementType.OutputNode);
    }

    private bool SingleChannelRuleInEffect()
    {
      return _property.Owner.Circuit != null &&
        _property.Owner.Circuit.CircuitValue.IsSingleChannel &&
        (_parent.ElementType == ElementType.InputNode ||
        _parent.ElementType == ElementType.OutputNode ||
        _parent.ElementType == ElementType.ConditionalOutput ||
        _parent.ElementType == ElementType.Pulsing ||
        _parent.ElementType == ElementType.Encoder ||
        _parent.ElementType == ElementType.SAFETY_INPUT_TWO_HAND_CONTROL ||
        _parent.ElementType == ElementType.FailSafeVariables ||
        _parent.ElementType == ElementType.ReliefValve ||
        _parent.ElementType == ElementType.HMI);
    }


    public override bool Visible
    {
      get 
      {
        if (_parent.ElementType == ElementType.PrimaryFrequency)
        {
          return false;
        }

        if (SingleChannelRuleInEffect())
        {
          return false;
        }
        
        return base.Visible;
      }
      set 
      {
        base.Visible = value;
      }
    }

    public bool ValueIsSelectable(object value)
    {
      if (value is SimultaneityType)
      {
        SimultaneityType typedValue = (SimultaneityType)value;
        // Example: with a complementary circuit on an input node, only CONCURRENT returns true;
        // with the rule off, every SimultaneityType value does. Values of any other type return
        // false.
        return (!ComplementaryRuleInEffect() || typedValue == SimultaneityType.CONCURRENT);
      }
      return false;
    }
  }
}
