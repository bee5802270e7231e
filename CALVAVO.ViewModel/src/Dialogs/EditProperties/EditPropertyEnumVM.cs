/*
 * Generic dropdown editor that maps a ChoiceList<EnumT> onto the untyped Options and Selected
 * members of EditPropertyEnumBase. Options come either from a caller-supplied subset, copied into
 * a list, or from the property's ValidValues. Selected reads and writes the property value
 * directly, and a weak subscription re-raises Selected whenever the property changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using CALVAVO.Model.Property;
using CALVAVO.Common.WeakEvents;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
  public class EditPropertyEnumVM<EnumT> : EditPropertyEnumBase
  {
    protected ChoiceList<EnumT> _property;
    protected readonly IEnumerable<EnumT> _optionsSpecific;

    public EditPropertyEnumVM(EditPropertiesVM parent, ChoiceList<EnumT> property)
      : base(parent)
    {
      _property = property;
      _property.PropertyChangedWeakSubscribe(this, (t, s, e) => { t.property_PropertyChanged(s, e); });
    }

    public EditPropertyEnumVM(EditPropertiesVM parent, ChoiceList<EnumT> property, IEnumerable<EnumT> optionsSpecific) 
      : this(parent, property)
    {
      // The subset is copied so later changes to the caller's sequence leave the options alone. If
      // the current value lies outside a non-empty subset, it is moved to the subset's first
      // entry.
      _optionsSpecific = optionsSpecific != null ? optionsSpecific.ToList() : null;
      if (optionsSpecific != null && _optionsSpecific.Count() > 0 && this.Selected is EnumT)
      {
        if (!_optionsSpecific.Contains((EnumT)this.Selected))
        {
          this.Selected = _optionsSpecific.First();
        }
      }
    }

    public override TextVM Label { get { return TextVM.FromPropertyType(_property.Type); } }

    public override IEnumerable<Base> PropertiesHandled()
    {
      yield return _property;
    }

    private void property_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      RaisePropertyChanged(() => Selected);
    }

    public override IEnumerable<object> Options 
    { 
      get 
      { 
        if (_optionsSpecific != null)
        {
          return _optionsSpecific.OfType<object>();
        }
        else
        {
          return _property.ValidValues.OfType<object>();
        }
      } 
    }
    public override object Selected 
    { 
      get { return _property.Value; }
      set 
      {
        // Values of other types, including null, are ignored. Equal values are not written, so the
        // model sees no redundant assignment.
        if (value is EnumT)
        {
          var iValue = (EnumT)value;
          if (!iValue.Equals(_property.Value))
          {
            _property.Value = iValue;
          }
        }
      }
    }
  }
}
