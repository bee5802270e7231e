/*
 * Holds a chain index, a fixed table of 32 type values and a count, and CreateCopy builds a new
 * instance from the same values.
 */
using System;


namespace CALVAVO.Device
{
    public class IsdChainInfo
    {
        public IsdChainInfo()
        {
            _chainindex = 0;
            _count = 0;
        }

        public IsdChainInfo(Int32 index, Int32[] types, Int32 count)
        {
            _chainindex = index;
            // types must have at least 32 entries, or Array.Copy throws ArgumentException; entries
            // past 32 are ignored.
            Array.Copy(types, _types, _types.Length);
            _count = count;
        }

        public IsdChainInfo CreateCopy()
        {
            return new IsdChainInfo(_chainindex, _types, _count);
        }

        public Int32 ChainIndex { get { return _chainindex; } }
        /// <summary>
        /// Returns the internal array. readonly blocks reassigning the array but not editing its
        /// elements.
        /// </summary>
        public Int32[] Types => _types;
        public Int32 Count { get { return _count; } }

        private readonly Int32 _chainindex;
        private readonly Int32[] _types = new Int32[0x20];
        private readonly Int32 _count;
    }
}
