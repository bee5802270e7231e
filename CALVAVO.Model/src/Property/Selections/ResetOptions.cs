using System.Collections.Generic;
using System.Linq;

namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// What a manual reset input resets. The list is live; callers add and clear options
    /// directly.
    /// </summary>
    public class ResetOptions : Base
    {
        private readonly List<ManualResetOptionType> _Value = new List<ManualResetOptionType>();

        public ResetOptions()
            : base(PropertyType.SELECTION_RESET_OPTIONS)
        {
        }

        /// <summary>
        /// Setting copies the given options into this property's own list.
        /// </summary>
        public List<ManualResetOptionType> Value
        {
            get { return _Value; }
            set
            {
                var options = (value ?? new List<ManualResetOptionType>()).ToList();
                _Value.Clear();
                _Value.AddRange(options);
            }
        }

        public override bool DoesValueMatch(Base Other)
        {
            ResetOptions other = Other as ResetOptions;
            return other != null && other._Value.SequenceEqual(_Value);
        }

        public override Base CreateCopy()
        {
            ResetOptions copy = new ResetOptions();
            copy._Value.AddRange(_Value);
            return copy;
        }
    }
}
