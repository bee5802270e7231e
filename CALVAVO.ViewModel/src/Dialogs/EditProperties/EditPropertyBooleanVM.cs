/*
 * Wraps a boolean model property for binding in an edit-properties dialog, together with a label
 * and an enabled flag. Changes on the model, subscribed through PropertyChangedWeakSubscribe, are
 * re-raised as Value changes.
 */
using GalaSoft.MvvmLight;

using CALVAVO.Common.WeakEvents;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class EditPropertyBooleanVM : EditPropertyVM<Boolean>
    {
        private readonly TextVM _label;
        protected bool _isEnabled;

        public EditPropertyBooleanVM(EditPropertiesVM parent, Boolean property, TextVM label)
            : base(parent, property)
        {
            _isEnabled = true;
            _label = label;

            // Whichever member of the model property changes, the event is re-raised as a Value
            // change so bound controls re-read it.
            _property.PropertyChangedWeakSubscribe<EditPropertyBooleanVM>(this,
                (t, s, e) => t.property_PropertyChanged(s, e));
        }

        void property_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => Value);
        }

        public TextVM Label
        {
            get
            {
                return _label;
            }
        }

        public bool Value
        {
            get
            {
                return _property.Value;
            }
            set
            {
                // The model is written only on a real change; the view then refreshes through the
                // model's own notification.
                if (value != Value)
                {
                    _property.Value = value;
                }
            }
        }

        public virtual bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // Set raises IsEnabled only when the value actually differs.
                Set(() => IsEnabled, ref _isEnabled, value);
            }
        }
    }
}
