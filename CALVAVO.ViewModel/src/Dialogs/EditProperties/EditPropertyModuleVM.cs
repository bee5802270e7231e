using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CALVAVO.Common.WeakEvents;
using CALVAVO.ViewModel.Dialogs.EditProperties;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Query;
using CALVAVO.Model.Terminals;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    /// <summary>
    /// ViewModel for the selection of a <see cref="Module"/>.
    /// </summary>
    public class EditPropertyModuleVM : EditPropertyVM<Model.Property.Selections.Module>, IMultiSelection<Module>, IMultiSelectionVerifier
    {
        /// <summary>
        /// The possible values.
        /// </summary>
        private readonly ResultSet<Module> _possibleValues;

        /// <summary>
        /// Creates a new instance of <see cref="EditPropertyModuleVM"/>.
        /// </summary>
        /// <param name="parent">The view model of the parent page.</param>
        /// <param name="property">The property managed by this instance.</param>
        public EditPropertyModuleVM(EditPropertiesVM parent, Model.Property.Selections.Module property) : base(parent, property)
        {
            _parent.Project.QueryValidModulesForNewPhysicalElement((PhysicalElementDescriptor)_parent.ElementDescriptor);

            if (_parent.IsNew)
            {
                // New elements are checked by descriptor because no element instance exists yet;
                // existing ones are checked by the element itself.
                _possibleValues = _parent.Project.QueryValidModulesForNewPhysicalElement((PhysicalElementDescriptor)_parent.ElementDescriptor);
            }
            else
            {
                _possibleValues = _parent.Project.QueryValidModulesForExistingPhysicalElement((IPhysicalElement)_parent.ExistingElement);
            }

            // Unlike the output view model there is no null check here, so this constructor
            // requires the owner to have a circuit. The weak subscription keeps the circuit from
            // holding this view model alive.
            _property.Owner.Circuit.PropertyChangedWeakSubscribe(this, (t, s, e) => t.Circuit_PropertyChanged(s, e));
        }

        /// <summary>
        /// React on changes to the circuit of the output. Update the list of possible modules which should only be displayed if it's valid for this circuit.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="PropertyChangedEventArgs"/> that contains the event data.</param>
		private void Circuit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the notification is raised; the module set itself is not re-queried, so
            // availability changes show only if the result entries reflect them.
            RaisePropertyChanged(() => PossibleValues);
        }

        /// <summary>
        /// Gets or sets the currently selected module.
        /// </summary>
        public Module SelectedValue
        {
            get { return _property.Value; }
            set
            {
                // Compares against the stored property value directly and notifies only on a real
                // change.
                if (value != _property.Value)
                {
                    _property.Value = value;
                    RaisePropertyChanged(() => SelectedValue);
                }
            }
        }

        /// <summary>
        /// Gets the possible values the user can choose.
        /// </summary>
        public IEnumerable<Module> PossibleValues
        {
            get
            {
                // Modules marked unavailable are hidden from the list, though ValueIsSelectable
                // judges modules separately by terminal assignment.
                return _possibleValues.Where(r => r.IsAvailable).Select(r => r.Value);
            }
        }

        /// <summary>
        /// Whether the specified value can be selected.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <returns>True if the value can be selected; otherwise false.</returns>
        public bool ValueIsSelectable(object value)
        {
            // Any non-module value becomes null here and is passed on as such to the default
            // terminal lookup.
            var module = value as Module;
            var defaultTerminals = EditPropertyCircuitVM.GetDefaultTerminals(_property.Owner.Circuit, _parent.Project, module);

            // A module is selectable only if every default terminal for the circuit could be
            // resolved on it; one missing terminal rejects it. An empty terminal set counts as
            // selectable.
            return defaultTerminals.All(t => t != null);
        }
    }
}
