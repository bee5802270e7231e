/*
 * Keeps one process-wide map from ElementType to its ElementDescriptor, filled either by a derived
 * class's constructor or by Add. The first registration for a type wins and later ones are
 * silently ignored. LookupByElementType throws ArgumentException for a type that was never
 * registered.
 */
using System;
using System.Collections.Generic;

namespace CALVAVO.Model
{
    public class ElementDescriptorDictionary
    {
        /// <summary>
        /// Static, so every instance and subclass shares the same map; both registration paths lock
        /// on the dictionary itself.
        /// </summary>
        private static readonly Dictionary<ElementType, ElementDescriptor> _descriptorLookup = new Dictionary<ElementType, ElementDescriptor>();

        protected ElementDescriptorDictionary(ElementType elementType, ElementDescriptor descriptor)
        {
            lock (_descriptorLookup)
            {
                if (_descriptorLookup.ContainsKey(elementType) == false)
                {
                    _descriptorLookup.Add(elementType, descriptor);
                }
            }
        }

        public static void Add(ElementType elementType, ElementDescriptor elementDescriptor)
        {
            lock (_descriptorLookup)
            {
                if (_descriptorLookup.ContainsKey(elementType) == false)
                {
                    _descriptorLookup.Add(elementType, elementDescriptor);
                }
            }
        }

        /// <summary>
        /// Unlike the registration paths, the lookup does not take the lock.
        /// </summary>
        public static ElementDescriptor LookupByElementType(ElementType elementType)
        {
            if (_descriptorLookup.ContainsKey(elementType))
            {
                return _descriptorLookup[elementType];
            }

            throw new ArgumentException("no descriptor registered for type" + elementType.ToString());
        }
    }
}
