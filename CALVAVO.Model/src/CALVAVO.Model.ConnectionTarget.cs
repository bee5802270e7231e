using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;

namespace CALVAVO.Model
{
	/// <summary>
	/// ConectionTarget is used when collecting connections from a Controllable, 
	/// Output, or a FunctionBlock.
	/// </summary>
	public class ConnectionTarget
	{
		/// <summary>
		/// Immutable triple of the element, the node it connects to and how it connects.
		/// </summary>
		private readonly Element.Base _Element;
		private readonly Node _Target;
		private readonly ConnectionFlags _Flags;

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectionTarget"/> class.
		/// </summary>
		public ConnectionTarget( Element.Base element, Node target, ConnectionFlags flags )
		{
			_Element = element;
			_Target = target;
			_Flags = flags;
		}

		public Element.Base Element
		{
			get
			{
				return _Element;
			}
		}

		public Node Target
		{
			get
			{
				return _Target;
			}
		}

		public ConnectionFlags Flags
		{
			get
			{
				return _Flags;
			}
		}
	}

}
