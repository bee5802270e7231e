using System;

namespace CALVAVO.Model.Functional
{
	/// <summary>
	/// One cell of a functional page: either an element placed on the page, or a reference to
	/// an output node of an element that sits on another page. Two entries are equal when they
	/// wrap the same element or the same output node.
	/// </summary>
	public class PageEntry
	{
		private readonly Element.Base _Element;
		private readonly Model.Property.OutputNode _OutputNode;

		public PageEntry(Element.Base element)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			_Element = element;
		}

		public PageEntry(Model.Property.OutputNode outputNode)
		{
			if (outputNode == null)
			{
				throw new ArgumentNullException("outputNode");
			}
			_OutputNode = outputNode;
		}

		/// <summary>
		/// The placed element, or null for a reference entry.
		/// </summary>
		public Element.Base Element { get { return _Element; } }

		/// <summary>
		/// The referenced output node, or null for an element entry.
		/// </summary>
		public Model.Property.OutputNode OutputNode { get { return _OutputNode; } }

		public override bool Equals(object obj)
		{
			PageEntry other = obj as PageEntry;
			if (ReferenceEquals(other, null))
			{
				return false;
			}
			return ReferenceEquals(_Element, other._Element) && ReferenceEquals(_OutputNode, other._OutputNode);
		}

		public override int GetHashCode()
		{
			return _Element != null ? _Element.GetHashCode() : _OutputNode.GetHashCode();
		}

		public static bool operator ==(PageEntry left, PageEntry right)
		{
			if (ReferenceEquals(left, null))
			{
				return ReferenceEquals(right, null);
			}
			return left.Equals(right);
		}

		public static bool operator !=(PageEntry left, PageEntry right)
		{
			return !(left == right);
		}
	}
}
