using System;
using System.Collections.Generic;
using System.Linq;
using CALVAVO.Common.Collections;
using CALVAVO.Model.Element;

namespace CALVAVO.Model
{
    /// <summary>
    /// The bit indexer provides us with an associative typology that maps bit indexes in a foundational data structure back to the model level elements that those indexes represent data for.
    /// 
    /// The model level elements of the input and output modules can store one or more signals each which are referenced by a unique bit index after being sent from the core controller
    /// 
    /// Function blocks only have 1 output each, and without any other unique identifier associated with each function block besides it's location container in a grid the 
    /// setting of an index eliminates the need to introduce a location value because the implied index already exists.
    /// </summary>
    public class BitIndexer
    {
        public BitIndexer()
        {
        }

        /// <summary>
        /// Defines a mapping between all inputs/outputs/function blocks that exist in the configuration and bit indexes that are uniquely assigned to them
        /// </summary>
        /// <param name="modules">All I/O modules that exist. Each input or output instance maps to a single bit index.</param>
        /// <param name="orderedFunctionBlocks">All function block modules. (This will include logic and safety and preprogrammed and user-defined and subprogram)</param>
        /// <param name="virtualNonSafetyInputs">All virtual non-safety inputs, placed by their virtual input and virtual reset bit indexes.</param>
        public void Define(BulkObservableCollection<Module> modules, ReadOnlyBulkObservableCollection<Block> orderedFunctionBlocks, IEnumerable<Element.VirtualNonSafetyInput> virtualNonSafetyInputs)
        {
            if (modules == null) throw new ArgumentNullException("inputs");
            if (orderedFunctionBlocks == null) throw new ArgumentNullException("functionBlocks");

            //We divide the BIT INDEXED VALUES into 3 regions that are enumerated in sequence. 
            //     1) Safety and Non-Safety inputs, including virtual inputs and virtual resets.
            //     2) Safety outputs, starting at a byte boundary.
            //     3) Function blocks, occupying the end of the bit indexer.
            int InputSignalCount = 0;
            int SafetyOutputSignalCount = 0;

            foreach (Module module in modules)
            {
                InputSignalCount += module.Inputs.Count(input => input is Element.SafetyInput || input is Element.NonSafetyInput);
            }

            foreach (Module module in modules)
            {
                SafetyOutputSignalCount += module.SafetyOutputs.Count;
            }

            if (virtualNonSafetyInputs.Where(ele => ele.Properties.VirtualInputBitIndex != null).Any())
            {
                // Virtual inputs are counted by their highest index plus one, not by how many
                // there are, because gaps in the virtual numbering still take bits.
                InputSignalCount += 1 + virtualNonSafetyInputs.Where(ele => ele.Properties.VirtualInputBitIndex != null).Max(ele => ele.Properties.VirtualInputBitIndex.Value);
            }

            if (virtualNonSafetyInputs.Where(ele => ele.Properties.VirtualResetBitIndex != null).Any())
            {
                InputSignalCount += 1 + virtualNonSafetyInputs.Where(ele => ele.Properties.VirtualResetBitIndex != null).Max(ele => ele.Properties.VirtualResetBitIndex.Value);
            }
            //0 to InputSignalCount+1
            _OffsetToSafetyOutputs = OffsetToInputs + InputSignalCount + 1;
            // The padding is always 1 to 8 bits, never 0: an offset of 16 becomes 24, an offset of
            // 13 becomes 16.
            int paddingBitsAfterInputs = 8 - (_OffsetToSafetyOutputs % 8);
            _OffsetToSafetyOutputs += paddingBitsAfterInputs;

            _EntryMap = new Base[Constants.MAXIMUM_BIT_INDEXER_SIZE_BYTES * 8];
            _EntryList.Clear();

            // Starts at 1 because DefineEntry rejects bit index 0.
            int nextAvailableBitIndex = 1;

            foreach (Module module in modules)
            {
                foreach (Input input in module.Inputs)
                {
                    // Only SafetyInput and NonSafetyInput get a bit, matching how InputSignalCount
                    // above is counted.
                    if (input is Element.SafetyInput || input is Element.NonSafetyInput)
                    {
                        DefineEntry(input, nextAvailableBitIndex++);
                    }
                }
            }


            if (virtualNonSafetyInputs.Any())
            {
                List<Tuple<Base, int>> virtualInputBitIndexedElements = virtualNonSafetyInputs.Where(ele => ele.Properties.VirtualInputBitIndex != null).Select(ele => new Tuple<Base, int>(ele, ele.Properties.VirtualInputBitIndex.Value)).OrderBy(t => t.Item2).ToList();
                List<Tuple<Base, int>> virtualResetBitIndexedElements = virtualNonSafetyInputs.Where(ele => ele.Properties.VirtualResetBitIndex != null).Select(ele => new Tuple<Base, int>(ele, ele.Properties.VirtualResetBitIndex.Value)).OrderBy(t => t.Item2).ToList();

                // Virtual inputs come first, then virtual resets, each region reserving bits up to
                // its highest index within the module.
                DefineVirtualInputIndexes(virtualInputBitIndexedElements, ref nextAvailableBitIndex);
                DefineVirtualInputIndexes(virtualResetBitIndexedElements, ref nextAvailableBitIndex);
            }

            nextAvailableBitIndex++;//An extra bit to round to the next byte so that safety outputs start at a clean offset

            // Rounds up to a multiple of 8 after the extra bit above, so with 5 inputs the index
            // goes 6, 7, then 8 and safety outputs begin at bit 8.
            while ((nextAvailableBitIndex % 8) != 0)
            {
                nextAvailableBitIndex++;
            }

            foreach (Module module in modules)
            {
                foreach (SafetyOutput output in module.SafetyOutputs)
                {
                    DefineEntry(output, nextAvailableBitIndex++);
                }
            }

            // Function blocks jump to a fixed region at the end, whatever the count of inputs and
            // outputs, so the blocks' bits do not move when modules change.
            nextAvailableBitIndex = OffsetToFunctionBlocks;

            for (int i = 0; i < orderedFunctionBlocks.Count; i++)
            {
                DefineEntry(orderedFunctionBlocks[i], nextAvailableBitIndex++);
            }
        }

        /// <summary>
        /// Walks elements sorted by their module index and skips one system bit for every unused
        /// module index. For indexes 0, 2 and 3 starting at system bit 10, the bits are 10, 12 and
        /// 13, and the ref value ends at 14.
        /// </summary>
        private void DefineVirtualInputIndexes(IEnumerable<Tuple<Base, int>> elementsAndIndexInModule, ref int nextSystemBitIndex)
        {
            int nextAssignableValueAtIndexInModule = 0;

            foreach (var tuple in elementsAndIndexInModule)
            {
                Base element = tuple.Item1;
                int indexInModule = tuple.Item2;

                // Needs ascending order; a smaller index after a larger one gets no gap and takes
                // the next bit.
                while (nextAssignableValueAtIndexInModule < indexInModule)
                {
                    nextAssignableValueAtIndexInModule++;
                    nextSystemBitIndex++;
                }

                DefineEntry(element, nextSystemBitIndex);

                //Always advance to the next bit that's available for the next Virtual Input or Virtual Reset
                nextAssignableValueAtIndexInModule++;
                nextSystemBitIndex++;
            }
        }

        /// <summary>
        /// Defines a mapping between one element and bit index
        /// </summary>
        /// <param name="element"></param>
        /// <param name="bitIndex"></param>
        public void DefineEntry(Base element, int bitIndex)
        {
            if (element == null) throw new ArgumentNullException("element");
            // Bit 0 is rejected here but accepted by GetElementViaBitIndex, where it always
            // returns null.
            if (bitIndex < 1 || bitIndex > MaximumBitIndex) throw new ArgumentOutOfRangeException("bitIndex");

            // A second element on the same bit replaces the map entry, but both stay in the list.
            _EntryMap[bitIndex] = element;
            _EntryList.Add(new BitIndexedEntry(element, bitIndex));
        }

        /// <summary>
        /// Gets an element by bit index (used for Subscriptions)
        /// </summary>
        /// <param name="bitIndex"></param>
        /// <returns></returns>
        public Base GetElementViaBitIndex(int bitIndex)
        {
            if (!IsDefined) throw new Exception("Attempt get element via bit index when not loaded");
            if (bitIndex < 0 || bitIndex > MaximumBitIndex) throw new ArgumentOutOfRangeException("bitIndex");

            return _EntryMap[bitIndex];
        }

        /// <summary>
        /// Gets the bit index for an element (used for Publishing)
        /// </summary>
        /// <param name="searchElement"></param>
        /// <returns></returns>
        public int GetBitIndexViaElement(Base searchElement)
        {
            if (searchElement == null) throw new ArgumentNullException("searchElement");
            if (!IsDefined) throw new Exception("Attempt to get bit index via element when not loaded");
            // Linear search by reference; the first matching entry wins.
            foreach (BitIndexedEntry be in _EntryList)
            {
                if (be.Element == searchElement) return be.BitIndex;
            }

            // Throws rather than returning a sentinel, so callers must only ask for defined
            // elements.
            throw new Exception("Search for element in bit index failed");
        }

        /// <summary>
        /// Have we assigned DefineEntry() and set all the element objects?
        /// </summary>
        public bool IsDefined
        {
            get
            {
                // True as soon as Define has run once; DefineEntry alone never sets the map, and
                // calling it earlier throws on the null map.
                if (_EntryMap != null) return true;
                return false;
            }
        }

        /// <summary>
        /// Offset of the inputs block - always 0.
        /// </summary>
        public int OffsetToInputs
        {
            get { return 0; }
        }

        /// <summary>
        /// Offset of the shared block of safety outputs that can be subscribed to but are only necessarily loaded at publishing time.
        /// </summary>
        public int OffsetToSafetyOutputs
        {
            get { return _OffsetToSafetyOutputs; }
        }

        /// <summary>
        /// Offset of the function block bits at the end of the bit indexer.
        /// </summary>
        public int OffsetToFunctionBlocks
        {
            // With 32 bytes and 64 blocks this is (32 - 8) * 8 = 192, leaving bits 192 to 255 for
            // blocks.
            get { return (Constants.MAXIMUM_BIT_INDEXER_SIZE_BYTES - (Constants.MAXIMUM_FUNCTION_BLOCKS / 8)) * 8; }
        }

        /// <summary>
        /// Maximum bit that we are allowed to store/use in the Indexer
        /// </summary>
        public int MaximumBitIndex
        {
            get { return Constants.MAXIMUM_BIT_INDEXER_BIT_INDEX; }
        }

        /// <summary>
        /// Size the DataStore Writer System needs to use to publish data OUT.
        /// </summary>
        public int RequiredSizeBytes
        {
            get { return Constants.MAXIMUM_BIT_INDEXER_SIZE_BYTES; }
        }

        /// <summary>
        /// Returns the live list, which Define clears and refills.
        /// </summary>
        public List<BitIndexedEntry> BitIndexedEntries
        {
            get { return _EntryList; }
        }

        private Base[] _EntryMap;
        private int _OffsetToSafetyOutputs;
        private List<BitIndexedEntry> _EntryList = new List<BitIndexedEntry>();
    }
}
