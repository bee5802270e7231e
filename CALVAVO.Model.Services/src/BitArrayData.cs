using System;

namespace CALVAVO.Model.Services
{

    /// <summary>
    /// Holds six bit arrays of BIT_ARRAY_LENGTH bits each, addressed by the BIT_ARRAY_ID_*
    /// constants 0 to 5.
    /// </summary>
    public class BitArrayData
    {

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        public BitArrayData()
        {
            // Every slot is filled here, so the other methods never meet a null array for a valid
            // ID.
            _BitArrays[BIT_ARRAY_ID_CONTROL] = new BitArray(BIT_ARRAY_LENGTH);
            _BitArrays[BIT_ARRAY_ID_LIVE] = new BitArray(BIT_ARRAY_LENGTH);
            _BitArrays[BIT_ARRAY_ID_ALTERNATE0] = new BitArray(BIT_ARRAY_LENGTH);
            _BitArrays[BIT_ARRAY_ID_ALTERNATE1] = new BitArray(BIT_ARRAY_LENGTH);
            _BitArrays[BIT_ARRAY_ID_ALTERNATE2] = new BitArray(BIT_ARRAY_LENGTH);
            _BitArrays[BIT_ARRAY_ID_ALTERNATE3] = new BitArray(BIT_ARRAY_LENGTH);
        }

        /// <summary>
        /// Sets a bit array.
        /// </summary>
        /// <param name="bitArrayID">Identification of the bit array</param>
        /// <param name="bitArrayData">Raw data</param>
        /// <param name="bitArrayDataLength">Size of the raw data</param>
        public void SetBitArray(int bitArrayID, byte[] bitArrayData, int bitArrayDataLength)
        {
            // Only SetBitArray checks the ID range; the other accessors rely on the array index
            // check, which throws IndexOutOfRangeException instead.
            if (bitArrayID < BIT_ARRAY_ID_CONTROL || bitArrayID > BIT_ARRAY_ID_ALTERNATE3)
            {
                throw new ArgumentOutOfRangeException(nameof(bitArrayID));
            }
            // How bitArrayDataLength relates to the 32-bit length is left to
            // BitArray.SetArrayData.
            _BitArrays[bitArrayID].SetArrayData(bitArrayData, bitArrayDataLength);
        }

        /// <summary>
        /// Sets the state of a bit of a bit array.
        /// </summary>
        /// <param name="bitArrayID">Identification of the bit array</param>
        /// <param name="bitIndex">Identification of the bit within the array</param>
        /// <param name="newState">State of the bit (<c>true</c> = high, <c>false</c> = low)</param>
        public void SetBitState(int bitArrayID, int bitIndex, bool newState)
        {
            // An ID outside 0 to 5 throws IndexOutOfRangeException here rather than
            // ArgumentOutOfRangeException.
            _BitArrays[bitArrayID].SetBitState(bitIndex, newState);
        }

        /// <summary>
        /// Returns the state of a bit of a bit array.
        /// </summary>
        /// <param name="bitArrayID">Identification of the bit array</param>
        /// <param name="bitIndex">Identification of the bit within the array</param>
        /// <returns><c>true</c> = high, <c>false</c> = low</returns>
        public bool GetBitState(int bitArrayID, int bitIndex)
        {
            return _BitArrays[bitArrayID].GetBitState(bitIndex);
        }

        /// <summary>
        /// Calculates the new state for a given bit during a comparison between two bit arrays.
        /// </summary>
        /// <param name="newBitArrayData">New values for comparison</param>
        /// <param name="bitArrayID">Identification of the bit array</param>
        /// <param name="bitIndex">Identification of the bit within the array</param>
        /// <returns><see cref="CALVAVO.Model.Services.BitTransitionType"/> of the bit</returns>
        public BitTransitionType ComputeNewBitState(BitArrayData newBitArrayData, int bitArrayID, int bitIndex)
        {
            // Compares the same array ID in both instances, with this instance as the old state
            // and newBitArrayData as the new one.
            return _BitArrays[bitArrayID].ComputeNewBitState(newBitArrayData._BitArrays[bitArrayID], bitIndex);
        }

        /// <summary>
        /// Copies arrays from one instance of this type to this instance.
        /// </summary>
        /// <param name="other">Instance of this type to copy from</param>
        public void Copy(BitArrayData other)
        {
            // Null is rejected up front so that no array is copied before the failure.
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // Copies array by array into the existing objects, so this instance keeps its own
            // BitArray references.
            _BitArrays[BIT_ARRAY_ID_CONTROL].Copy(other._BitArrays[BIT_ARRAY_ID_CONTROL]);
            _BitArrays[BIT_ARRAY_ID_LIVE].Copy(other._BitArrays[BIT_ARRAY_ID_LIVE]);
            _BitArrays[BIT_ARRAY_ID_ALTERNATE0].Copy(other._BitArrays[BIT_ARRAY_ID_ALTERNATE0]);
            _BitArrays[BIT_ARRAY_ID_ALTERNATE1].Copy(other._BitArrays[BIT_ARRAY_ID_ALTERNATE1]);
            _BitArrays[BIT_ARRAY_ID_ALTERNATE2].Copy(other._BitArrays[BIT_ARRAY_ID_ALTERNATE2]);
            _BitArrays[BIT_ARRAY_ID_ALTERNATE3].Copy(other._BitArrays[BIT_ARRAY_ID_ALTERNATE3]);
        }

        /// <summary>
        /// Checks if this has the same data as <c>other</c>'s.
        /// </summary>
        /// <param name="other">Other instance to check against</param>
        /// <returns>is same or not</returns>
        public bool DoesMatch(BitArrayData other)
        {
            // A null argument throws rather than returning false.
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // Short-circuits on the first array that differs, so later arrays are not compared.
            if (_BitArrays[BIT_ARRAY_ID_CONTROL].DoesMatch(other._BitArrays[BIT_ARRAY_ID_CONTROL])
                && _BitArrays[BIT_ARRAY_ID_LIVE].DoesMatch(other._BitArrays[BIT_ARRAY_ID_LIVE])
                && _BitArrays[BIT_ARRAY_ID_ALTERNATE0].DoesMatch(other._BitArrays[BIT_ARRAY_ID_ALTERNATE0])
                && _BitArrays[BIT_ARRAY_ID_ALTERNATE1].DoesMatch(other._BitArrays[BIT_ARRAY_ID_ALTERNATE1])
                && _BitArrays[BIT_ARRAY_ID_ALTERNATE2].DoesMatch(other._BitArrays[BIT_ARRAY_ID_ALTERNATE2])
                && _BitArrays[BIT_ARRAY_ID_ALTERNATE3].DoesMatch(other._BitArrays[BIT_ARRAY_ID_ALTERNATE3]))
            {
                return true;
            }
            return false;
        }

        #region Members

        /// <summary>
        /// The size 6 must stay in step with the ID constants, since each ID is used directly as an
        /// index.
        /// </summary>
        private BitArray[] _BitArrays = new BitArray[6];

        #endregion Members

        #region Constants

        /// <summary>
        /// Number of bits in each of the six arrays.
        /// </summary>
        public static readonly int BIT_ARRAY_LENGTH = 32;

        public static readonly int BIT_ARRAY_ID_CONTROL = 0;

        public static readonly int BIT_ARRAY_ID_LIVE = 1;

        public static readonly int BIT_ARRAY_ID_ALTERNATE0 = 2;

        public static readonly int BIT_ARRAY_ID_ALTERNATE1 = 3;

        public static readonly int BIT_ARRAY_ID_ALTERNATE2 = 4;

        public static readonly int BIT_ARRAY_ID_ALTERNATE3 = 5;

        #endregion Constants
    }

}
