/*
 * Records why an element is off: the element, a cause type and whether it was forced. All three
 * are set once in the constructor and are only read afterwards, through getters.
 */
using System;

namespace CALVAVO.Model.Services
{
    public class OffCause
    {
        #region Private Fields

        private readonly Model.Element.Base _Element = null;
        private readonly OffCauseType _Type = 0;
        private bool _Forced = false;

        #endregion Private Fields

        #region Public Constructors

        public OffCause(Model.Element.Base element, OffCauseType type, bool forced)
        {
            // Rejecting null here means Element is never null on any instance.
            if (ReferenceEquals(element, null))
            {
                throw new ArgumentNullException("element");
            }

            _Element = element;
            _Type = type;
            _Forced = forced;
        }
        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Two causes match when they refer to the very same element object and have equal types.
        /// Forced is not compared, so a forced and an unforced cause on one element with one type
        /// still match.
        /// </summary>
        public bool DoesMatch(OffCause other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            if (!ReferenceEquals(_Element, other._Element) || _Type != other._Type)
            {
                return false;
            }

            return true;
        }

        #endregion Public Methods

        #region Public Properties

        public Model.Element.Base Element { get { return _Element; } }

        public OffCauseType Type { get { return _Type; } }
        public bool Forced { get { return _Forced; } }

        #endregion Public Properties
    }
}
