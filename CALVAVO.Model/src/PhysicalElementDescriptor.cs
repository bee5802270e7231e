using System;
using CALVAVO.Model.Property;
using CALVAVO.Model.Element;

namespace CALVAVO.Model
{
    /// <summary>
    /// Base class for Physical Element (IO in a module) descriptors
    /// </summary>
    /// <remarks>
    /// Each descriptor class is reponsible for creating its corresponding Element Type.
    /// </remarks>
    public abstract class PhysicalElementDescriptor : ElementDescriptor
    {
        private readonly CircuitGroup _CircuitGroup;

        /// <summary>
        /// Each concrete descriptor builds its own element type for the given parent module.
        /// </summary>
        public abstract IPhysicalElement CreateElement(Module ParentModule, Owner InitialProperties);

        /// <summary>
        /// The circuit group is set here and never changes afterwards.
        /// </summary>
        public PhysicalElementDescriptor(
            CategoryType CategoryType,
            ElementType ElementType,
            CircuitGroup CircuitGroup,
            Owner Properties)
            : base(CategoryType, ElementType, Properties)
        {
            _CircuitGroup = CircuitGroup;
        }

        public CircuitGroup CircuitGroup
        {
            get
            {
                return _CircuitGroup;
            }
        }
    }
}
