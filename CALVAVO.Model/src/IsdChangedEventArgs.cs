/*
 * Event data carrying one integer index, set once in the constructor and read-only after that.
 */
namespace CALVAVO.Model 
{
    using System;

    public class IsdChangedEventArgs : EventArgs
    {
        public readonly int Index;

        public IsdChangedEventArgs(int index) { this.Index = index; }
    }
}
