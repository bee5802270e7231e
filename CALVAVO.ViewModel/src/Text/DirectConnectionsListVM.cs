using System;
using System.Linq;
using System.Collections.Generic;
using CALVAVO.Model.Element;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model.Property;
using Base = CALVAVO.Model.Element.Base;

namespace CALVAVO.ViewModel.Text
{
    /// <summary>
    /// Represents a list of direct connections.
    /// </summary>
    public class DirectConnectionsListVM : MutableTextVM
    {
        /// <summary>
        /// Only the primary output node is read, and it is cast to OutputNode, so an element whose
        /// primary output is not an OutputNode throws here.
        /// </summary>
        private readonly Base _element;
        private readonly List<Scope> _childHandlers = new List<Scope>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectConnectionsListVM"/> class.
        /// </summary>
        /// <param name="element">The element to list the direct connections for.</param>
        public DirectConnectionsListVM(Base element)
        {
            _element = element;

            Base.UpdatedEventInfo.WeakSubscribe(_element, this, (t, s, e) => t.element_Updated(s, e));
            // Runs once with null arguments so the text and child subscriptions exist before any
            // update arrives.
            element_Updated(null, null);
        }

        private void element_Updated(object sender, EventArgs e)
        {
            // Clear child event handlers to avoid memory leaks.
            _childHandlers.ForEach(s => s.Dispose());
            // Disposing the old scopes before resubscribing keeps one subscription per current
            // destination, however often the element updates.
            _childHandlers.Clear();

            // We have to add for all our destinations.
            var children = _element.Properties.OutputNodePrimary.Destinations.Select(o => o.Owner.Parent).ToArray();

            foreach (Base child in children)
            {
                // Subscribe to updates of the element, to be able to refresh the connections.
                var sub = Base.UpdatedEventInfo.WeakSubscribe(child, this, (t, s, ee) => t.element_Updated(s, ee));
                // A child update runs element_Updated again, so a destination's own wiring change
                // also rebuilds the subscriptions.
                _childHandlers.Add(sub);
            }
            RefreshName();
        }

        private void childEle_Updated(object sender, EventArgs e)
        {
            RefreshName();
        }

        private void RefreshName()
        {
            // Names are kept in destination order, and duplicates stay. With no destinations the
            // text is empty.
            var names = _element.Properties.OutputNodePrimary.Destinations.Select(o => o.Owner.Parent.FullName).ToArray();

            string conc = string.Join(", ", names);

            Text = new StringTextVM(conc);
        }
    }
}
