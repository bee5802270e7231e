using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALVAVO.Model.Property;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    /// <summary>
    /// Row that edits the three light colours a press control shows for each of its events.
    /// </summary>
    public class EditPropertyPressControlColorConfigVM : EditPropertyVM<PressControlColorConfig>
    {
        public EditPropertyPressControlColorConfigVM(EditPropertiesVM parent, PressControlColorConfig property)
            : base(parent, property)
        {
        }

        public List<PressControl3ColorEvent> Events
        {
            get { return _property.Value; }
        }

        public IEnumerable<PressControlEventOPValue> Options
        {
            get { return Enum.GetValues(typeof(PressControlEventOPValue)).Cast<PressControlEventOPValue>(); }
        }

        /// <summary>
        /// The value's Description attribute, or its name where it has none.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null
                : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute == null ? value.ToString() : attribute.Description;
        }
    }
}
