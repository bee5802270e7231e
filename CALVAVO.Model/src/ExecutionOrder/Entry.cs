using System;

namespace CALVAVO.Model.ExecutionOrder
{
    /// <summary>
    /// One element in an execution group.
    /// </summary>
    public class Entry
    {
        private readonly Element.Base _Element;

        public Entry(Element.Base element)
        {
            if (element == null) { throw new ArgumentNullException("element"); }
            _Element = element;
        }

        public Element.Base Element
        {
            get { return _Element; }
        }
    }
}
