/*
 * Edits a text-string property through a working copy that is written back only when the parent
 * dialog starts closing with saving. The constructor copies the model value and subscribes to the
 * parent's close-start event; Value edits change only the copy and trigger revalidation against
 * the property's length limits. On a saving close a name-change message may be sent with the old
 * and new text before the model is overwritten. Notes are multi-line and keep their text as typed,
 * while other texts pass through ASCII conversion.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections;
using System.Collections.Generic;
using CALVAVO.Common;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Query;
using CALVAVO.Model.SafetyInput;
using CALVAVO.Model.Terminals;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using XV = CALVAVO.Model.Element;
using XT = CALVAVO.Model.Property.Selections;
using XTS = CALVAVO.Model.Property.TextStrings;
using XT2 = CALVAVO.Model.Property.TextStrings;
using XM2 = CALVAVO.Model.Property;
using Block = CALVAVO.Model.Element.Block;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class EditPropertyTextVM : EditPropertyVM<CALVAVO.Model.Property.TextString>
    {
        // This is the working text will be copied to the original when user saves
        string _value = null;
        private bool _isMultiLine;

        public EditPropertyTextVM(EditPropertiesVM parent, CALVAVO.Model.Property.TextString property)
            : base(parent, property)
        {
            _value = _property.Value;

            //HACK: for notes

            if (property is XTS.Note)
            {
                IsMultiLine = true;
            }
            // Plain event subscription, so the parent holds a reference to this view model for as
            // long as the parent lives.
            parent.RequestCloseStart += parent_RequestCloseStart;            
        }

        void parent_RequestCloseStart(object sender, EditPropertiesVM.ClosingEventArgs e)
        {
            if (e.IsSaving == true)
            {
                // The element owning the property's owner decides whether a name-change message is
                // sent.
                var element = _property.Owner.Parent;
                if (element is AdjustableValveMonitor)
                {
                    // The message carries the current model value first and the edited copy
                    // second, so it must be sent before the model is overwritten below.
                    MessengerInstance.Send(new NameChangeMessage(_property.Value, _value));
                }
                else if ((element is Block) && (_property.Owner.OutputNodePrimary.Destinations is List<InputNode>) && (_property.Owner.OutputNodePrimary.Destinations.Count > 0))
                {
                    if (_property.Owner.OutputNodePrimary.Destinations[0] is InputNodeAVM)
                        MessengerInstance.Send(new NameChangeMessage(_property.Value, _value));
                }


                // Runs for every saving close even if the text did not change; a non-saving close
                // discards the working copy.
                _property.Value = _value;
            }
        }


        /// <summary>
        /// This is the local value people can mess with
        /// </summary>
        public string Value
        {
            get { return _value; }

            set
            {
                if (value != _value) // Only if something new is entered
                {
                    // Non-note text is converted before storing, so Value can read back
                    // differently from what was typed.
                    if (!(_property is XTS.Note))
                    {
                        _value = value.ConvertToASCII();
                    }
                    else
                    {
                        _value = value;
                    }

                    RaisePropertyChanged(() => Value);
                    IsValidRecalc();
                }
            }
        }
        public TextVM Label
        {
            get { return TextVM.FromPropertyType(this._property.Type); }
        }

        /// <summary>
        /// Check that we conform with max/min length
        /// </summary>
        protected override IEnumerable<EditPropertyProblem> ValidationProblemsGenerate()
        {
            foreach (var eppr in base.ValidationProblemsGenerate())
            {
                yield return eppr;
            }

            // Both limits are inclusive: with minimum 1 and maximum 20, a 21-character text yields
            // one problem, as does an empty one.
            if ((_value.Length < this.MinimumLength) || (_value.Length > this.MaximumLength))
            {
                yield return new EditPropertyProblem(new FormatTextVM(new KeyTextVM(CALVAVO.Language.TextKey.EditProperties_TextString1), new StringTextVM(this.MinimumLength.ToString()), new StringTextVM(this.MaximumLength.ToString())));
            }
        }
        public int MaximumLength { get { return _property.MaximumLength; } }
        public int MinimumLength { get { return _property.MinimumLength; } }

        public virtual bool IsMultiLine
        {
            get { return _isMultiLine; }
            set
            {
                // Set raises change notification only when the value actually differs.
                Set(() => IsMultiLine, ref _isMultiLine, value);
            }
        }

        public virtual bool IsEditable
        {
            get { return true; }
        }
    }
}
