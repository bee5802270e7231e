using System;
using System.Linq;
using System.Collections.Generic;
using CALVAVO.Model.Element;
using CALVAVO.Common.WeakEvents;
using CALVAVO.ViewModel.Messages;
using CALVAVO.Model.Property;
using GalaSoft.MvvmLight;
using Base = CALVAVO.Model.Element.Base;

namespace CALVAVO.ViewModel.Text
{
    /// <summary>
    /// Represents a list of safety outputs controlled by a safety input or muting input.
    /// </summary>
    public class AffectedSafetyOutputsListVM : MutableTextVM
    {
        private readonly Base _safetyInput;
        private SafetyOutput[] _outputsControlled;
        private readonly List<Scope> _scopes = new List<Scope>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AffectedSafetyOutputsListVM"/> class.
        /// </summary>
        /// <param name="safetyInput">The safety input for which we want to display the outputs it controls.</param>
        public AffectedSafetyOutputsListVM(Base safetyInput)
        {
            _safetyInput = safetyInput;

            // Registers with the messenger so that any change in wiring recomputes the list.
            MessengerInstance.Register<ConnectionsChangedMessage>(this, ConnectionsChangedHandler);
            Refresh(false);
        }

        private void ConnectionsChangedHandler(ConnectionsChangedMessage message)
        {
            Refresh(false);
        }

        private void Refresh(bool isPropertyChanged)
        {
            // Distinct plus sorting by FullName gives a stable order, so the SequenceEqual check
            // below compares like with like.
            SafetyOutput[] outputsControlled = _safetyInput.Properties.OutputNodePrimary.SafetyOutputsContolled()
                .Distinct()
                .OrderBy(so => so.FullName)
                .ToArray();

            // The early return only applies after the first run and when the call did not come
            // from an output update. A renamed output keeps the same set, but its text must still
            // be rebuilt.
            if (_outputsControlled != null && outputsControlled.SequenceEqual(_outputsControlled) && !isPropertyChanged)
                return; //Outputs controlled did not change, no need to update.

            _outputsControlled = outputsControlled;

            var strings = _outputsControlled.Select(so => new StringTextVM(so.FullName));

            // Each name becomes its own text, joined with ", ". Three outputs show as "A, B, C".
            Text = new ConcatTextVM(strings, new StringTextVM(", "));

            // Clear scopes of previous outputs.
            foreach (Scope scope in _scopes)
            {
                scope.Dispose();
            }
            // Scopes are rebuilt only when the list changes or an output updates, so removed
            // outputs no longer trigger refreshes.
            _scopes.Clear();

            // Add scopes for new outputs.
            foreach (SafetyOutput output in _outputsControlled)
            {
                // Subscribe to updates of the element, to be able to refresh the connections.
                var sub = Base.UpdatedEventInfo.WeakSubscribe(output, this, (t, s, e) => t.output_Updated(s, e));
                _scopes.Add(sub);
            }
        }

        private void output_Updated(object sender, EventArgs e)
        {
            Refresh(true);
        }
    }
}
