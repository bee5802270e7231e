using System;
using System.Runtime.InteropServices;

namespace DALRITRO.Common.Win32.APIs
{
	public static class Kernel32
	{
		/// <summary>
		/// SetLastError lets Marshal.GetLastWin32Error explain a false result.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool CloseHandle(IntPtr handle);
	}
}
