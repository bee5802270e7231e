using System.Security.Cryptography;
using System.Text;
using System;

namespace DALRITRO.Common
{
	/// <summary>
	/// Handles Managed encryption via the Microsoft DPAPI.
	/// </summary>
	public class DPAPI
	{
		/// <summary>
		/// Protect and Unprotect must use the same entropy, or data protected earlier can no longer
		/// be unprotected.
		/// </summary>
		private static byte[] _aditionalEntropy = { 1, 2, 3, 4, 5, 6, 7, 8 };

		///<summary>
		///Encrypts bytes for the local machine.
		///</summary>
		public static byte[] Protect(byte[] data)
		{
			// Machine scope: any process on this machine can unprotect the result, and it cannot
			// be unprotected on another machine.
			return ProtectedData.Protect(data, _aditionalEntropy, DataProtectionScope.LocalMachine);
		}

		///<summary>
		///Encrypts a string for the local machine and returns it as base64.
		///</summary>
		public static string Protect(string data)
		{
			return Convert.ToBase64String(Protect(Encoding.UTF8.GetBytes(data)));
		}

		/// <summary>
		///Decrypts data, if it was encrypted by us
		/// </summary>
		public static byte[] Unprotect(byte[] data) {
			return ProtectedData.Unprotect(data, _aditionalEntropy, DataProtectionScope.LocalMachine);
		}

		public static string Unprotect(string data) {
			// Expects the base64 text returned by Protect(string); other input throws.
			byte[] encUnc = Unprotect(Convert.FromBase64String(data));
			return Encoding.UTF8.GetString(encUnc);
		}
	}
}
