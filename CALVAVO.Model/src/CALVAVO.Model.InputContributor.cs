using System;
using CALVAVO.Model.Element;

namespace CALVAVO.Model
{
	/// <summary>
	/// Pairs an input element with whether it is left out of response time checks; the element is
	/// fixed but the exemption can change.
	/// </summary>
	public class InputContributor
	{
		private readonly Base _Element;

		/// <summary>
		/// Initializes a new instance of the <see cref="InputContributor"/> class.
		/// </summary>
		public InputContributor( Base element, bool responseTimeExempt )
		{
			if (element == null)
			    throw new ArgumentNullException("element");
			_Element = element;
            ResponseTimeExempt = responseTimeExempt;
		}

		public Base Element
		{
			get
			{
				return _Element;
			}
		}

        public bool ResponseTimeExempt { get; set; }
	}
}
