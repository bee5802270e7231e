using System.Runtime.InteropServices;

namespace CALVAVO.Common
{
    /// <summary>
    /// Byte-level conversions for packed reply structures.
    /// </summary>
    public static class Serialization
    {
        /// <summary>
        /// Copies bytes laid out as T's marshalled form into a new T.
        /// </summary>
        public static T BytesToStruct<T>(byte[] bytes) where T : struct
        {
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
