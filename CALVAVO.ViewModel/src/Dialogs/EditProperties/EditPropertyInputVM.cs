using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CALVAVO.Model.Property.Selections;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    /// <summary>
    /// ViewModel for the selection of an <see cref="Model.Element.Input"/>
    /// </summary>
    public class EditPropertyInputVM : EditPropertyVM<Input>
    {
        /// <summary>
        /// A selectable list of available inputs
        /// </summary>
        private readonly List<Model.Element.Input> _resultSet;

        /// <summary>
        /// Creates a new instance of <see cref="EditPropertyInputVM"/>.
        /// </summary>
        /// <param name="parent">The view model of the parent page.</param>
        /// <param name="property">The property associated with this view model.</param>
        public EditPropertyInputVM(EditPropertiesVM parent, Input property) : base(parent, property)
        {
            // Built once at construction, so the offered inputs do not follow later project
            // changes while the dialog is open.
            _resultSet = parent.Project.QueryAvailableStatusOutputInputs(parent.ElementType, true).ToList();
        }

        /// <summary>
        /// Gets or sets the currently selected input.
        /// </summary>
        public Model.Element.Input SelectedValue
        {
            get { return _property.Value; }
            set
            {
                if (value != SelectedValue)
                {
                    _property.Value = value;
                    RaisePropertyChanged(() => SelectedValue);
                }
            }
        }

        /// <summary>
        /// Gets the possible inputs the user can choose.
        /// </summary>
        public IEnumerable<Model.Element.Input> PossibleValues
        {
            get
            {
                // Yields from the live list on each enumeration, so every binding pass sees the
                // list's current contents, not a copy.
                foreach (Model.Element.Input result in _resultSet)
                {
                    yield return result;
                }
            }
        }
    }
}
