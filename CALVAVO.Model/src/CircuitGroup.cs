/*
 * Wraps a list of circuit definitions so it can be enumerated and searched by circuit type. The
 * list is kept by reference, not copied, so later changes to it show through here.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CALVAVO.Model
{
    public class CircuitGroup : IEnumerable<CircuitDefinition>
    {
        public CircuitGroup(List<CircuitDefinition> allowableCircuits)
        {
            if (allowableCircuits == null) throw new ArgumentNullException("allowableCircuits", "CircuitGroup");

            _AllowableCircuits = allowableCircuits;
        }

        /// <summary>
        /// Linear scan returning the first definition whose Type matches, so later duplicates are
        /// never reached. Returns null when none match, so callers must check for it.
        /// </summary>
        public CircuitDefinition LookupCircuit(CircuitType CircuitType)
        {
            foreach (CircuitDefinition cd in _AllowableCircuits)
            {
                if (cd.Type == CircuitType) return cd;
            }

            return null;
        }

        public IEnumerator<CircuitDefinition> GetEnumerator()
        {
            return _AllowableCircuits.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _AllowableCircuits.GetEnumerator();
        }

        private readonly List<CircuitDefinition> _AllowableCircuits;
    }
}
