using System;
using CALVAVO.Model.Property;

namespace CALVAVO.Model.Functional
{
	/// <summary>
	/// A wire of the functional diagram, from an output node (its start) to an input node (its
	/// end).
	/// </summary>
	public class Connection
	{
		private readonly OutputNode _Output;
		private readonly InputNode _Input;

		public Connection(OutputNode output, InputNode input)
		{
			if (output == null)
			{
				throw new ArgumentNullException("output");
			}
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}
			_Output = output;
			_Input = input;
		}

		public OutputNode Output { get { return _Output; } }

		public InputNode Input { get { return _Input; } }

		public OutputNode Start { get { return _Output; } }

		public InputNode End { get { return _Input; } }

		/// <summary>
		/// True when this connection joins the two nodes, whichever order they are given in.
		/// </summary>
		public bool HasNodes(Node node1, Node node2)
		{
			return (node1 == _Output && node2 == _Input) || (node1 == _Input && node2 == _Output);
		}
	}
}
