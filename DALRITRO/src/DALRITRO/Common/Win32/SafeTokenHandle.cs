/*
 * Owns a Windows token handle and closes it with CloseHandle when disposed or finalized; zero and
 * -1 count as invalid.
 */
using System;
using DALRITRO.Common.Win32.APIs;

namespace DALRITRO.Common.Win32
{
	public class SafeTokenHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
	{
		private SafeTokenHandle()
			: base(true)
		{
		}

		public SafeTokenHandle(IntPtr handle)
			: base(true)
		{
			SetHandle(handle);
		}

		protected override bool ReleaseHandle()
		{
			return Kernel32.CloseHandle(handle);
		}
	}
}
