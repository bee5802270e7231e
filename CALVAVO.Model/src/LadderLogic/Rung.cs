using System.Collections;
using System.Collections.Generic;

namespace CALVAVO.Model.LadderLogic
{
    /// <summary>
    /// A run of ladder items in series, drawn left to right.
    /// </summary>
    public class Rung : IEnumerable<Element>
    {
        private readonly List<Element> _Elements = new List<Element>();

        public void Add(Element element)
        {
            _Elements.Add(element);
        }

        public int Count
        {
            get { return _Elements.Count; }
        }

        /// <summary>
        /// Sum of the widths of the items in the rung.
        /// </summary>
        public int GridWidths
        {
            get
            {
                int result = 0;
                foreach (Element element in _Elements)
                {
                    result += element.GridWidths;
                }
                return result;
            }
        }

        /// <summary>
        /// A rung is completed when it holds at least one item and every parallel group in it has
        /// at least one branch and is completed itself. An unconnected input node leaves an empty
        /// rung or group behind, so the logic it stands for is not yet known.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                if (_Elements.Count == 0)
                {
                    return false;
                }
                foreach (Element element in _Elements)
                {
                    ParallelRungs parallel = element as ParallelRungs;
                    if (parallel != null && (parallel.ParallelRungsList.Count == 0 || !parallel.IsCompleted))
                    {
                        return false;
                    }
                    Branch branch = element as Branch;
                    if (branch != null && !branch.BranchRung.IsCompleted)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public IEnumerator<Element> GetEnumerator()
        {
            return _Elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _Elements.GetEnumerator();
        }
    }
}
