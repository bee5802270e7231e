using System;
using CALVAVO.Model.Property;
using CALVAVO.Model.Element;

namespace CALVAVO.Model
{
	/// <summary>
	/// Base class for Logic Elements
	/// </summary>
	/// <remarks>
	/// Each descriptor class is reponsible for creating its corresponding Element Type.
	/// </remarks>
    public abstract class BlockElementDescriptor: ElementDescriptor
	{
		/// <summary>
		/// Each concrete descriptor builds its own Block from the initial properties.
		/// </summary>
		public abstract Block CreateBlock(Owner InitialProperties);

        public BlockElementDescriptor(
			CategoryType CategoryType,
			ElementType ElementType,
			Owner Properties)
			:base(CategoryType, ElementType, Properties)
		{
		}	
	}
}
