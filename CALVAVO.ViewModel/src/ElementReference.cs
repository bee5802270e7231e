/*
 * Pairs an output node with its page; both are required at construction and neither can be
 * reassigned afterwards.
 */
namespace CALVAVO.ViewModel
{
    using System;
    using CALVAVO.Model.Functional;
    using CALVAVO.Model.Property;

    public class ElementReference
    {
        public OutputNode OutputNode { get; private set; }
        public Page Page { get; private set; }
        /// <summary>
        /// Throws ArgumentNullException for a null node or page.
        /// </summary>
        public ElementReference(OutputNode outputNode, Page page)
        {
            if (outputNode == null) {
                throw new ArgumentNullException("outputNode");
            }
            if (page == null) {
                throw new ArgumentNullException("page");
            }
            this.OutputNode = outputNode;
            this.Page = page;
        }
    }
}
