using System.Collections.Generic;
using System.Linq;
using CALVAVO.Model.Functional;

namespace CALVAVO.Model.Property.Locations
{
    /// <summary>
    /// The places on other pages where an element's output is shown again as a reference. The
    /// list is live; callers add and remove placements directly.
    /// </summary>
    public class References : Base
    {
        private readonly List<GridPlacement> _Value = new List<GridPlacement>();

        public References()
            : base(PropertyType.LOCATION_REFERENCES)
        {
        }

        public List<GridPlacement> Value
        {
            get { return _Value; }
        }

        /// <summary>
        /// Matches when both lists hold the same placements in the same order.
        /// </summary>
        public override bool DoesValueMatch(Base Other)
        {
            References other = Other as References;
            return other != null
                && other._Value.Count == _Value.Count
                && _Value.Zip(other._Value, (a, b) => a.DoesMatch(b)).All(m => m);
        }

        public override Base CreateCopy()
        {
            References copy = new References();
            copy._Value.AddRange(_Value.Select(gp => new GridPlacement(gp.Page, gp.Row, gp.Column)));
            return copy;
        }
    }
}
