/*
 * Lets the user pick a OneShotCancelType for a OneShotMode property. While the chosen type is
 * CANCEL_DELAY_NODE_CANCELS, it shows the owner's input-node cancel delay node, and at any other
 * value it collapses that node. A subscription to the property's change events drives every
 * refresh, so both the selection and the delay node's visibility follow changes made from
 * anywhere.
 */
namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    using System.Collections.Generic;
    using System.Linq;
    using CALVAVO.Common.WeakEvents;
    using CALVAVO.Language;
    using CALVAVO.Model;
    using CALVAVO.Model.Property;
    using CALVAVO.Model.Property.Enumerations;
    using CALVAVO.ViewModel.Text;

    public class EditOneShotCancelType : EditPropertyEnumBase
    {
        private readonly OneShotMode _property;
        public EditOneShotCancelType(EditPropertiesVM parent, OneShotMode property)
            : base(parent)
        {
            this._property = property;
            this._property.PropertyChangedWeakSubscribe(this, (t, s, e) => t.property_PropertyChanged(s, e));
            // Runs the handler once with null arguments so the delay node's visibility matches the
            // current value before any change is raised; the handler ignores both arguments.
            this.property_PropertyChanged(null, null);
        }

        private void property_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.RaisePropertyChanged(() => this.Selected);

            var delay = this._property.Owner.InputNodeCancelDelay;
            // When the owner has no cancel delay node, neither branch runs and nothing is toggled.
            if (delay != null && this._property.OneShotCancelTypeValue == OneShotCancelType.CANCEL_DELAY_NODE_CANCELS)
            {
                delay.Visibility = NodeVisibility.Visible;
            }
            else if (delay != null)
            {
                delay.Visibility = NodeVisibility.Collapsed;
            }

        }

        public override IEnumerable<object> Options
        {
            // Offers every declared OneShotCancelType value, boxed as object for the base editor.
            get { return System.Enum.GetValues(typeof(OneShotCancelType)).OfType<object>(); }
        }

        public override object Selected
        {
            get { return this._property.OneShotCancelTypeValue; }
            set
            {
                // A value that is not a OneShotCancelType makes this cast throw.
                this._property.OneShotCancelTypeValue = (OneShotCancelType)value;
            }
        }

        public override TextVM Label
        {
            get { return TextVM.FromTextKey(TextKey.T_ONESHOT_CANCEL_TYPE); }
        }
    }
}
