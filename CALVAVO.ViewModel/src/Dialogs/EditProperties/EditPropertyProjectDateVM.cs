/*
 * Exposes a project date property as a DateTime for the edit dialog, with a fixed creation-date
 * label.
 */
using GalaSoft.MvvmLight.Command;
using System;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Query;
using CALVAVO.Model.Terminals;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using XV = CALVAVO.Model.Element;
using XT = CALVAVO.Model.Property.Selections;
using XTS = CALVAVO.Model.Property.TextStrings;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    public class EditPropertyProjectDateVM : EditPropertyVM<CALVAVO.Model.Property.ProjectDate>
    {
        public EditPropertyProjectDateVM(EditPropertiesVM parent, CALVAVO.Model.Property.ProjectDate property)
            : base(parent, property)
        {
            
        }


        public TextVM Label
        {
            // A new label view model is built on each read; it comes from the creation-date
            // property type, not from the property's own type.
            get { return TextVM.FromPropertyType(Model.PropertyType.CREATION_DATE); }
        }

        public DateTime Value
        {
            get { return _property.Value; }
            set
            {
                // Writes to the model only on a change and raises no change notification of its
                // own.
                if (value != this.Value)
                {
                    _property.Value = value;
                }
            }

        }

     
    }
}
