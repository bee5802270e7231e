/*
 * Intermediate base for muting blocks that forwards element type, grid row height and initial
 * properties unchanged to FunctionBlock.
 */
using CALVAVO.Common;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.Model.Functional;

namespace CALVAVO.Model.FunctionBlock
{
	public class MutingBase : Element.FunctionBlock
	{
		protected MutingBase(
			ElementType elementType,
			int gridRowHeight, 
			Owner initialProperties
		):
		base(
			elementType,
			gridRowHeight,
			initialProperties
		)
		{ }


	}
}
