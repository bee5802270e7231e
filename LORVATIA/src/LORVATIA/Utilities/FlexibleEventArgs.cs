using System;

namespace LORVATIA.Utilities
{
    /// <summary>
    /// Event data that carries one value.
    /// </summary>
    public class FlexibleEventArgs<T> : EventArgs
    {
        public FlexibleEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
