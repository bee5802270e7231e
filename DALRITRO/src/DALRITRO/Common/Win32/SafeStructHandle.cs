using System.Runtime.InteropServices;

namespace DALRITRO.Common.Win32
{
    /// <summary>
    /// Holds a blittable or marshalable struct in unmanaged memory sized by Marshal.SizeOf.
    /// </summary>
    public sealed class SafeStructHandle<T> : SafeValueHandle<T>
        where T : struct
    {
        private bool _hasValue;

        public SafeStructHandle()
        {
        }

        public SafeStructHandle(T value)
            : base(value)
        {
        }

        protected override void MarshalValue(T value)
        {
            // fDeleteOld frees any references in an old copy before overwriting. On the first write
            // that memory came from AllocHGlobal and is uninitialized, so it is only set once a copy
            // has been written.
            Marshal.StructureToPtr(value, handle, _hasValue);
            _hasValue = true;
        }

        protected override T UnmarshalValue()
        {
            return (T)Marshal.PtrToStructure(handle, typeof(T));
        }
    }
}
