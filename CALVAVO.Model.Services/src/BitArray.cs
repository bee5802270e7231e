using System;

namespace CALVAVO.Model.Services
{
    /// <summary>
    /// Packed bit store: bit n lives in byte n/8 at position n%8, least significant bit first, so
    /// the array holds eight bits per byte of the length fixed at construction.
    /// </summary>
    public class BitArray
    {
        /// <summary>
        /// Backing bytes; their count never changes after construction, which the length checks in
        /// the copy and compare methods rely on.
        /// </summary>
        readonly byte[] _ArrayData;

        readonly int _ArrayLength;

        public BitArray(int arrayLength)
        {
            // Zero or negative lengths are rejected, so every instance holds at least 8 bits.
            if (arrayLength < 1)
                throw new ArgumentOutOfRangeException("arrayLength");

            _ArrayData = new byte[arrayLength];
            _ArrayLength = arrayLength;

            for (int i = 0; i < _ArrayLength; i++)
            {
                _ArrayData[i] = 0x0;
            }
        }

        // convert buffer to bits
        public void SetArrayData(byte[] arrayData, int arrayDataLength)
        {
            if (arrayData == null)
                throw new ArgumentNullException("arrayID");

            // The stated length must equal the construction length exactly, and arrayData must
            // hold at least that many bytes, since the loop reads that many without checking the
            // buffer itself.
            if (arrayDataLength != _ArrayLength)
                throw new ArgumentOutOfRangeException("arrayLength");

            // copy bits over to our array
            for (int i = 0; i < _ArrayLength; i++)
            {
                _ArrayData[i] = arrayData[i];
            }
        }

        // true set array bit to one
        // false set array bit to zero
        public void SetBitState(int bitIndex, bool newBitState)
        {
            if ((bitIndex < 0) || (bitIndex >= (_ArrayLength * 8)))
                throw new ArgumentOutOfRangeException("bitIndex");

            byte mask = 0x01;
            // Example: bitIndex 11 gives mask 0x08 applied to byte 1.
            mask = (byte)(mask << (bitIndex % 8));

            if (newBitState == true)
            {
                _ArrayData[bitIndex / 8] |= mask; // set mask
            }
            else
            {
                // Inverting the mask, so 0x08 becomes 0xF7, clears only the target bit and leaves
                // the other seven bits of that byte unchanged.
                mask = (byte)~mask;               // clear mask
                _ArrayData[bitIndex / 8] &= mask;
            }
        }

        public bool GetBitState(int bitIndex)
        {
            if ((bitIndex < 0) || (bitIndex >= (_ArrayLength * 8)))
                throw new ArgumentOutOfRangeException("bitIndex");

            byte mask = 0x01;

            mask = (byte)(mask << (bitIndex % 8));
            // The mask has a single bit, so the AND result is either zero or that bit's value, at
            // most 128, and any nonzero result means the bit is set.
            return Convert.ToByte(_ArrayData[bitIndex / 8] & mask) > 0 ? true : false;
        }

        // ComputeNewBitState
        // reads current bit state and new state and creates
        // a BitTransitionType based on the change
        public BitTransitionType ComputeNewBitState(BitArray newBitArray, int bitIndex)
        {
            if (newBitArray == null)
                throw new ArgumentNullException("newBitArray");

            // The index is checked only against this array's length, so newBitArray must hold at
            // least as many bytes for the same byte to be read from it.
            if ((bitIndex < 0) || (bitIndex >= (_ArrayLength * 8)))
                throw new ArgumentOutOfRangeException("bitIndex");

            bool isBitOn;
            bool willBitBeOn;

            byte mask = 0x01;
            mask = (byte)(mask << (bitIndex % 8));
            isBitOn = Convert.ToByte(_ArrayData[bitIndex / 8] & mask) > 0 ? true : false;
            willBitBeOn = Convert.ToByte(newBitArray._ArrayData[bitIndex / 8] & mask) > 0 ? true : false;

            // This array is the old state and newBitArray the new one; neither is modified.
            // Example: old bit 1 and new bit 0 gives BIT_CHANGED_OFF.
            if (isBitOn == true)
            {
                if (willBitBeOn == true)
                    return BitTransitionType.BIT_SAME_ON;
                else
                    return BitTransitionType.BIT_CHANGED_OFF;
            }
            else
            {
                if (willBitBeOn == true)
                    return BitTransitionType.BIT_CHANGED_ON;
                else
                    return BitTransitionType.BIT_SAME_OFF;
            }
        }

        public void Copy(BitArray other)
        {
            if (other == null)
                throw new ArgumentNullException("other");

            // Equal lengths are required, so a copy always replaces every byte and never leaves
            // stale bytes behind.
            if (_ArrayLength != other._ArrayLength)
                throw new Exception("array size mismatch");

            for (int i = 0; i < _ArrayLength; i++)
            {
                _ArrayData[i] = other._ArrayData[i];
            }
        }

        public void CopyTo(byte[] bytes)
        {
            // The target buffer must be exactly as long as this array.
            if (_ArrayLength != bytes.Length)
                throw new Exception("array size mismatch");

            for (int i = 0; i < _ArrayLength; i++)
            {
                bytes[i] = _ArrayData[i];
            }
        }

        public bool DoesMatch(BitArray other)
        {
            if (other == null)
                throw new ArgumentNullException("other");

            if (_ArrayLength != other._ArrayLength)
                throw new Exception("array size mismatch");

            // Compares byte by byte and returns at the first difference, so true means every bit
            // of both arrays matches.
            for (int i = 0; i < _ArrayLength; i++)
            {
                if (_ArrayData[i] != other._ArrayData[i])
                {
                    return false;
                }
            }
            return true;
        }

        public int ArrayLength { get { return _ArrayLength; } }
    }
}
