using System.Collections.Generic;
using CALVAVO.Model.Property.TextStrings;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    /// <summary>
    /// ViewModel for the editing of a <see cref="Name"/> value.
    /// </summary>
    public class EditPropertyNameVM : EditPropertyTextVM
    {
        /// <summary>
        /// The original name.
        /// </summary>
        private readonly string _originalNameValue;

        /// <summary>
        /// Creates a new instance of <see cref="EditPropertyNameVM"/>.
        /// </summary>
        /// <param name="parent">The view model of the parent page.</param>
        /// <param name="property">The property associated with this view model.</param>
        public EditPropertyNameVM(EditPropertiesVM parent, Name property) : base(parent, property)
        {
            // Captured before any edit so that keeping the element's own name is never reported as
            // a duplicate.
            _originalNameValue = property.Value;
        }

        protected override IEnumerable<EditPropertyProblem> ValidationProblemsGenerate()
        {
            foreach (var problem in base.ValidationProblemsGenerate())
            {
                yield return problem;
            }

            var problemFound = false;
            // The project is queried only when the name differs from the starting value; an
            // unchanged name always passes this check.
            if (Value != _originalNameValue)
            {
                // The existing element is passed so the lookup can leave it out; for a new element
                // this may be null. A module's element is checked against its module's elements.
                var module = Parent.PropertyOwner.Module;
                problemFound = Parent.Project.IsElementNameUsed(module == null ? null : module.Value, Value, _parent.ExistingElement);
            }

            if (problemFound)
            {
                yield return new EditPropertyProblem(new KeyTextVM(Language.TextKey.Error_ProjectElementName_Exists));
            }
        }
    }
}
