/*
 * Holds the fixed description of one module kind: its category, module type, accepted element
 * kinds, terminal layout and default property set. A subclass constructor sets each of these once,
 * through read-only fields. Subclasses also supply CreateModule, which builds a module for a slot.
 */
using System.Collections.Generic;
using CALVAVO.Device;
using CALVAVO.Model.Property;
using CALVAVO.Model.Terminals;

namespace CALVAVO.Model {
    public abstract class ModuleDescriptor {
        private readonly CategoryType _CategoryType;
        private readonly ModuleType _ModuleType;
        private readonly List<ElementDescriptor> _ElementDescriptors;
        private readonly Terminals.Owner _TerminalOwner;
        private readonly Property.Owner _Properties;

        protected ModuleDescriptor(
            CategoryType categoryType,
            ModuleType moduleType,
            List<ElementDescriptor> elementDescriptors,
            Terminals.Owner terminalOwner,
            Property.Owner properties) {
            _CategoryType = categoryType;
            _ModuleType = moduleType;
            _ElementDescriptors = elementDescriptors;
            _TerminalOwner = terminalOwner;
            _Properties = properties;
        }

        public CategoryType CategoryType {
            get { return _CategoryType; }
        }

        public ModuleType ModuleType {
            get { return _ModuleType; }
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so anything added or removed through
        /// it changes what LookupElementDescriptor scans.
        /// </summary>
        public List<ElementDescriptor> ElementDescriptors {
            get { return _ElementDescriptors; }
        }

        public Terminals.Owner TerminalOwner {
            get { return _TerminalOwner; }
        }

        public Property.Owner Properties {
            get { return _Properties; }
        }

        public abstract Module CreateModule(
            ModuleDescriptor descriptor,
            int slotNumber,
            Property.Owner initialProperties,
            bool autoCreateSafetyOutputs);

        /// <summary>
        /// Hands out the result of CreateCopy on the stored set instead of the set itself.
        /// </summary>
        public Property.Owner CreateDefaultProperties() {
            return _Properties.CreateCopy();
        }

        /// <summary>
        /// Linear scan in list order. With duplicate element types the first one listed wins, and
        /// an unknown type or an empty list gives null.
        /// </summary>
        public ElementDescriptor LookupElementDescriptor(ElementType elementType) {
            foreach (ElementDescriptor elementDescriptor in _ElementDescriptors) {
                if (elementDescriptor.ElementType == elementType) {
                    return elementDescriptor;
                }
            }
            return null;
        }
    }
}
