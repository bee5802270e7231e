using System.Collections.Generic;
using System.Linq;
using CALVAVO.Common.Collections;
using CALVAVO.Model.Element;

namespace CALVAVO.Model.ExecutionOrder
{
    /// <summary>
    /// Works out the order in which the controller runs the function blocks: a block runs only
    /// after every block that feeds one of its input nodes. Blocks are grouped per safety output
    /// (in the order the outputs are given): a group holds the blocks that output needs which no
    /// earlier group already holds, in execution order, followed by the output itself. Blocks that
    /// feed no safety output make up a last group.
    /// </summary>
    public class Calculator
    {
        private readonly BulkObservableCollection<Block> _OrderedBlocks = new BulkObservableCollection<Block>();
        private readonly BulkObservableCollection<Base> _OrderedElements = new BulkObservableCollection<Base>();
        private readonly BulkObservableCollection<List<Entry>> _OrderedGroups = new BulkObservableCollection<List<Entry>>();

        public ReadOnlyBulkObservableCollection<Block> OrderedBlocks
        {
            get { return _OrderedBlocks.AsReadOnly(); }
        }

        public ReadOnlyBulkObservableCollection<Base> OrderedElements
        {
            get { return _OrderedElements.AsReadOnly(); }
        }

        public ReadOnlyBulkObservableCollection<List<Entry>> OrderedGroups
        {
            get { return _OrderedGroups.AsReadOnly(); }
        }

        public void Update(IEnumerable<Block> blocks, IEnumerable<SafetyOutput> safetyOutputs)
        {
            List<Block> allBlocks = blocks.ToList();
            var placed = new HashSet<Block>();
            var orderedBlocks = new List<Block>();
            var orderedElements = new List<Base>();
            var groups = new List<List<Entry>>();

            foreach (SafetyOutput output in safetyOutputs)
            {
                var group = new List<Entry>();
                foreach (Block block in SourceBlocks(output))
                {
                    PlaceBlock(block, allBlocks, placed, new HashSet<Block>(), group);
                }
                group.Add(new Entry(output));
                groups.Add(group);
            }

            var rest = new List<Entry>();
            foreach (Block block in allBlocks)
            {
                PlaceBlock(block, allBlocks, placed, new HashSet<Block>(), rest);
            }
            if (rest.Count > 0)
            {
                groups.Add(rest);
            }

            foreach (List<Entry> group in groups)
            {
                foreach (Entry entry in group)
                {
                    orderedElements.Add(entry.Element);
                    if (entry.Element is Block)
                    {
                        orderedBlocks.Add((Block)entry.Element);
                    }
                }
            }

            // Only replace the lists when the order changed, so views are not rebuilt needlessly.
            if (!orderedBlocks.SequenceEqual(_OrderedBlocks))
            {
                _OrderedBlocks.Clear();
                _OrderedBlocks.AddRange(orderedBlocks);
            }
            if (!orderedElements.SequenceEqual(_OrderedElements))
            {
                _OrderedElements.Clear();
                _OrderedElements.AddRange(orderedElements);
            }
            _OrderedGroups.Clear();
            _OrderedGroups.AddRange(groups);
        }

        /// <summary>
        /// Places the blocks feeding this one first (depth first), then the block itself. The
        /// visiting set stops at a loop, which the connection rules do not allow anyway; blocks
        /// that are not in the project's list are skipped.
        /// </summary>
        private static void PlaceBlock(Block block, List<Block> allBlocks, HashSet<Block> placed, HashSet<Block> visiting, List<Entry> group)
        {
            if (placed.Contains(block) || !visiting.Add(block))
            {
                return;
            }
            foreach (Block source in SourceBlocks(block))
            {
                if (allBlocks.Contains(source))
                {
                    PlaceBlock(source, allBlocks, placed, visiting, group);
                }
            }
            placed.Add(block);
            group.Add(new Entry(block));
        }

        private static IEnumerable<Block> SourceBlocks(Base element)
        {
            return element.Properties.InputNodes
                .SelectMany(node => node.ConnectedSources)
                .Select(source => source.Node.Owner.Parent)
                .OfType<Block>()
                .Distinct();
        }
    }
}
