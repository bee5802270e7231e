using CALVAVO.Model.Property;

namespace CALVAVO.Model
{
    /// <summary>
    /// Provides an abstract template for element factories.
    /// </summary>
    public abstract class VirtualNonSafetyInputDescriptor : ElementDescriptor
    {
        #region Member Functions

        /// <summary>
        /// A factory method used to create the elements.
        /// </summary>
        /// <param name="initialProperties">The desired initial properties</param>
        /// <returns>An instance of a virtual non-safety input (sensor) of a specific type</returns>
        public abstract CALVAVO.Model.Element.VirtualNonSafetyInput Create(Owner initialProperties);

        #endregion
        #region Constructor
        /// <summary>
        /// Constructs an abstract non-safety input descriptor.
        /// </summary>
        /// <param name="CategoryType">The category type of all element derived from this class</param>
        /// <param name="ElementType">The element type of all element derived from this class</param>
        /// <param name="Properties">The factory-defined properties of all element derived from this class</param>
        public VirtualNonSafetyInputDescriptor(CategoryType CategoryType, ElementType ElementType, Owner Properties)
            : base(CategoryType, ElementType, Properties)
        {
            // No operation
        }

        #endregion
    }
}
