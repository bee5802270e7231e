/*
 * Groups three editors over one OneShotMode property and exposes each for the dialog to bind to: a
 * one-shot type choice, a time value and a cancel type. The class is itself an enum editor for
 * OneShotType built on the same property. Its own Selected and ModeTypeEditor therefore act on
 * that one property, as the two other editors also do.
 */
namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    using CALVAVO.Common.WeakEvents;
    using CALVAVO.Language;
    using CALVAVO.Model;
    using CALVAVO.Model.Property;
    using CALVAVO.Model.Property.Enumerations;
    using CALVAVO.ViewModel.Text;

    public class EditPropertyOneShotModeVM : EditPropertyEnumVM<OneShotType>
    {
        private EditPropertyEnumVM<OneShotType> _choiceEditor;
        private EditPropertyTimeVM _timeEditor;
        private EditOneShotCancelType _cancelTypeEditor;

        public EditPropertyOneShotModeVM(EditPropertiesVM parent, OneShotMode property)
            : base(parent, property)
        {
            this._choiceEditor = new EditPropertyEnumVM<OneShotType>(parent, property);
            // Labels the time editor with the T_ONESHOT_TIME text key.
            this._timeEditor = new EditPropertyTimeVM(parent, property, new KeyTextVM(TextKey.T_ONESHOT_TIME));
            // Besides editing the cancel type, this editor shows or collapses the owner's
            // input-node cancel delay as its value changes.
            this._cancelTypeEditor = new EditOneShotCancelType(parent, property);
            property.PropertyChangedWeakSubscribe(this, (t, s, e) => t.property_PropertyChanged(s, e));
            this.property_PropertyChanged(null, null);
        }

        private void property_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        public EditPropertyEnumVM<OneShotType> ModeTypeEditor
        {
            get { return this._choiceEditor; }
        }

        public EditPropertyTimeVM TimeEditor
        {
            get { return this._timeEditor; }
        }

        public EditPropertyEnumBase CancelTypeEditor
        {
            get { return this._cancelTypeEditor; }
        }

        /// <summary>
        /// Passes straight through to the base enum editor; no extra handling is added here.
        /// </summary>
        public override object Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                base.Selected = value;
            }
        }

    }
}
