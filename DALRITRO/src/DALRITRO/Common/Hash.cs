/*
 * Turns strings into hashes in two ways. The SHA-1 methods append a fixed salt, hash the result
 * and return Base64. BCryptAlgorithm uses the same fixed salt, so the same input always gives the
 * same output. BCryptWithSalt uses a new salt on each call and is checked with BCryptVerify.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DALRITRO.Common
{
	public class Hash
	{
		/// <summary>
		/// The default amount of rounds to use in the BCrypt hashing algorithm.
		/// </summary>
		const  Int32 DEFAULT_BCRYPT_WORKFACTOR = 10;

		private static readonly byte[] SaltBytes = ASCIIEncoding.ASCII.GetBytes("$2a$10$PLACEHOLDERSALT0000000");

		#region SHA1 Algorithm
		public byte[] SHA1AlgorithmWithSalt(string sourceString)
		{
			// The clone leaves the shared static array unchanged.
			byte[] byBuff = (byte[])SaltBytes.Clone();
			string salt = ASCIIEncoding.ASCII.GetString(byBuff);

			// Encoding.Default is the system code page, so non-ASCII input can hash differently
			// from one machine setting to another.
			byte[] buffer = Encoding.Default.GetBytes(sourceString + salt);

			SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
			return sha1.ComputeHash(buffer);
		}
		public string SHA1WithSalt (string sourceString)
		{
			return Convert.ToBase64String(SHA1AlgorithmWithSalt(sourceString));		
		}
		public string SHA1(string sourceString)
		{
			byte[] buffer = Encoding.Default.GetBytes(sourceString);

			SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
			return Convert.ToBase64String(sha1.ComputeHash(buffer));	
		}

		#endregion 

		public string BCryptAlgorithm(string sourceString)
		{
			byte[] byBuff = (byte[])SaltBytes.Clone();
			string salt = ASCIIEncoding.ASCII.GetString(byBuff);

			return BCrypt.HashPassword(sourceString, salt);
		}

		public static string BCryptWithSalt(string sourceString)
		{
			// The salt changes on every call, so the same input gives different strings; compare
			// them with BCryptVerify, not with string equality.
			string salt = BCrypt.GenerateSalt(DEFAULT_BCRYPT_WORKFACTOR);
			return BCrypt.HashPassword(sourceString, salt);
		}

		public static bool BCryptVerify(string sourceString, string hashedString)
		{
			return BCrypt.Verify(sourceString, hashedString);
		}
	}
}
