/*
 * Pairs an element with a bit index, checking both at construction and exposing them read-only so
 * the pairing never changes afterward.
 */
using System ;

using CALVAVO.Model.Element;



namespace CALVAVO.Model
{
	public class BitIndexedEntry
	{
		private readonly Element.Base _Element;
		private readonly int _BitIndex;
		
		
		
		public BitIndexedEntry(Element.Base element, int bitIndex)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			// Zero is accepted; only negative indices are rejected.
			if (bitIndex < 0)
			{
				throw new ArgumentOutOfRangeException("bitIndex");
			}

			
			_Element = element;
			_BitIndex = bitIndex;
		}
		
		
		
		
		public Element.Base Element
		{
			get {return _Element; }
		}
		
		
		
		
		public int BitIndex
		{
			get {return _BitIndex; }
		}
	}
}
