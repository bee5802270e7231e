using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Property.Selections;
using CALVAVO.Model.Terminals;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    /// <summary>
    /// ViewModel for the selection of a safety output
    /// </summary>
    public class EditPropertyOutputVM : EditPropertyVM<SafetyOutput>
    {
        /// <summary>
        /// A selectable list of available safety outputs
        /// </summary>
        private readonly List<Model.Element.SafetyOutput> _resultSet;

        /// <summary>
        /// Creates a new instance of <see cref="EditPropertyOutputVM"/>.
        /// </summary>
        /// <param name="parent">The view model of the parent page.</param>
        /// <param name="property">The property associated with this view model.</param>
        public EditPropertyOutputVM(EditPropertiesVM parent, SafetyOutput property) : base(parent, property)
        {
            // The candidate list is fetched once per dialog; later circuit changes only re-filter
            // this snapshot, they never re-query the project.
            _resultSet = _parent.Project.QueryAvailableStatusOutputSafetyOutputs(_parent.ElementType).ToList();

            // Without a circuit there is nothing to filter against, so no subscription is made and
            // the full list stays offered.
            if (property.Owner.Circuit != null)
            {
                // Subscribe to property changes of the circuit for the preferred module
                property.Owner.Circuit.PropertyChangedWeakSubscribe(this, (t, s, e) => t.Circuit_PropertyChanged(s, e));
            }
        }

        /// <summary>
        /// React on changes to the circuit of the element. Update the list of possible outputs which should only be displayed if it's valid for this output.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="PropertyChangedEventArgs"/> that contains the event data.</param>
        private void Circuit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raising PossibleValues makes the view re-read the getter, which re-filters and may
            // also change SelectedValue.
            RaisePropertyChanged(() => PossibleValues);
        }

        /// <summary>
        /// Gets or sets the currently selected safety output.
        /// </summary>
        public Model.Element.SafetyOutput SelectedValue
        {
            get { return _property.Value; }
            set
            {
                // Skips the write and notification when the same output is picked again, so
                // re-binding does not loop.
                if (value != SelectedValue)
                {
                    _property.Value = value;
                    RaisePropertyChanged(() => SelectedValue);
                }
            }
        }

        /// <summary>
        /// Gets the possible safety outputs the user can choose.
        /// </summary>
        public IEnumerable<Model.Element.SafetyOutput> PossibleValues
        {
            get
            {
                var results = _resultSet.ToArray();

                if (_property.Owner.Circuit != null)
                {
                    // only let the user choose if the safety outputs for the selected element fit with the circuit
                    results = results.Where(so => so.Properties.Circuit.TerminalsValue.Intersect(_property.Owner.Circuit.TerminalsValue).Count() == 0).ToArray();
                }

                // Reading this getter can change the selection: if the current output was filtered
                // out, the first remaining one is chosen. If none remain, the old value stays even
                // though it is not in the list.
                if (!results.Contains(SelectedValue))
                {
                    var selectableItem = results.FirstOrDefault();
                    if (selectableItem != null)
                    {
                        SelectedValue = selectableItem;
                    }
                }


                return results;
            }
        }
    }
}
