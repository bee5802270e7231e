using System;

namespace CALVAVO.Model
{
    /// <summary>
    /// A Descriptor Object is a static definition of a block in the CALVAVO environment, and is referenced by many parts of the code
    /// 
    /// For example, the "SR Latch" function block is defined by a single "Logic Block Descriptor" which then gets instantiated a bunch of times
    /// 
    /// This class ALSO defines "Module Descriptors" which are the same concept for I/O modules and control modules. 
    /// "XS1 DC 3A3B MODULE" is a module descriptor that then gets instantiated
    /// </summary>
    public abstract class ElementDescriptor
    {
        /// <summary>
        /// Registers itself by element type on construction, so each element type should have one
        /// descriptor; creating a second is subject to whatever the dictionary does with duplicate
        /// keys.
        /// </summary>
        protected ElementDescriptor(CategoryType CategoryType, ElementType ElementType, Property.Owner Properties)
        {
            _CategoryType = CategoryType;
            _ElementType = ElementType;
            _Properties = Properties;

            ElementDescriptorDictionary.Add(_ElementType, this);
        }

        /// <summary>
        /// Hands out a copy so each instance can change its properties without touching the shared
        /// defaults.
        /// </summary>
        public Property.Owner CreateDefaultProperties()
        {
            return _Properties.CreateCopy();
        }

        public CategoryType CategoryType
        {
            get { return _CategoryType; }
        }

        public ElementType ElementType
        {
            get { return _ElementType; }
        }

        private readonly CategoryType _CategoryType;
        private readonly ElementType _ElementType;

        private readonly Property.Owner _Properties;
    }
}
