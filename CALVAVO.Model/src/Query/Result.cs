/*
 * Pairs a value with an availability flag, and keeps such pairs in a list that can be added to and
 * searched by value. AddResult wraps an item, appends it and returns the wrapper so the caller can
 * still change its flag; LookupByValue scans the pairs in insertion order.
 */
using System;

namespace CALVAVO.Model.Query
{
    public class Result<T>
    {
        private readonly T _Value;

        /// <summary>
        /// Unlike the value, this flag can change after construction through IsAvailable.
        /// </summary>
        private bool _IsAvailable;

        public Result(T ResultValue, bool isAvailable)
        {
            _Value = ResultValue;

            _IsAvailable = isAvailable;
        }

        public T Value
        {
            get
            {
                return _Value;
            }
        }

        public bool IsAvailable
        {
            get
            {
                return _IsAvailable;
            }
            set
            {
                _IsAvailable = value;
            }
        }
    }

    public class ResultSet<T> : System.Collections.Generic.List<Result<T>>
    {
        #region PRIVATE INSTANCE METHODS

        private void AddValidResult(Result<T> NewResult)
        {
            Add(NewResult);
        }

        #endregion PRIVATE INSTANCE METHODS
        #region PUBLIC INSTANCE METHODS

        public Result<T> AddResult(T item, bool isAvailable)
        {
            Result<T>   resultItem = new Result<T>(item, isAvailable);

            this.Add(resultItem);

            return resultItem;
        }

        /// <summary>
        /// Linear scan that uses the stored value's Equals. The first match wins, duplicates are
        /// allowed, and null is returned when nothing matches.
        /// </summary>
        public Result<T> LookupByValue(T SearchValue)
        {
            foreach (Result<T> result in this)
            {
                if (result.Value.Equals(SearchValue))
                {
                    return result;
                }
            }
            return null;
        }

        #endregion PUBLIC INSTANCE METHODS
    }
}
