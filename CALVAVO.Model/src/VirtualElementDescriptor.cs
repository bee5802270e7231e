using System;
using CALVAVO.Model.Property;
using CALVAVO.Model.Element;

namespace CALVAVO.Model
{
	/// <summary>
	/// Base class for Virtual Elements
	/// </summary>
	/// <remarks>
	/// Each descriptor class is reponsible for creating its corresponding Element Type.
	/// </remarks>
	public abstract class VirtualElementDescriptor: ElementDescriptor
	{

		/// <summary>
		/// Each concrete descriptor builds its own VirtualStatusOutput from the initial properties.
		/// </summary>
		public abstract VirtualStatusOutput CreateOutput(Owner InitialProperties);

		public VirtualElementDescriptor(
			CategoryType	CategoryType,
			ElementType		ElementType,
			Owner			Properties)
			:base(CategoryType, ElementType, Properties)
		{
		}
	}
}
