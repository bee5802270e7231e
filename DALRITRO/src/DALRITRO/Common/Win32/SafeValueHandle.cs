/*
 * Base for handles that own one block of unmanaged memory holding a copy of a struct T. The
 * constructor sizes and allocates the block, then has the derived class write the value through
 * MarshalValue; GetValue reads it back through UnmarshalValue while the handle is open, and
 * ReleaseHandle frees the block.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace DALRITRO.Common.Win32
{
    public abstract class SafeValueHandle<T> : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
        where T : struct
    {
        public int ByteLength { get; private set; }

        protected abstract void MarshalValue(T value);
        protected abstract T UnmarshalValue();

        protected SafeValueHandle(T value)
            : base(true)
        {
            // allocate memory before calling MarshalValue
            ByteLength = Marshal.SizeOf(value);
            SetHandle(Marshal.AllocHGlobal(ByteLength));

			if (handle == IntPtr.Zero)
				throw new Win32Exception(Marshal.GetLastWin32Error());

            // This virtual call runs before the derived constructor body, so derived fields still
            // hold their default values when it runs.
            MarshalValue(value);
        }

        protected SafeValueHandle()
            : this(default(T))
        {
        }

        protected override bool ReleaseHandle()
        {
            if (!IsInvalid)
            {
                Marshal.FreeHGlobal(handle);
                handle = IntPtr.Zero;
                
				return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the value from the handle
        /// </summary>
        public T GetValue()
        {
            T value;

            // A closed or invalid handle yields new T(), which is the all-default struct, instead
            // of throwing.
            if (!IsInvalid && !IsClosed)
            {
                value = UnmarshalValue();
            }
            else
            {
                value = new T();
            }

            return value;
        }
    }
}
