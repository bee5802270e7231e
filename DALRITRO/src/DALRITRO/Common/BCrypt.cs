namespace DALRITRO.Common
{
	/// <summary>
	/// Lets Hash call BCrypt by its short name: hands on to the BCrypt.Net-Next package.
	/// </summary>
	public static class BCrypt
	{
		public static string HashPassword(string input, string salt)
		{
			return global::BCrypt.Net.BCrypt.HashPassword(input, salt);
		}

		public static string GenerateSalt(int workFactor)
		{
			return global::BCrypt.Net.BCrypt.GenerateSalt(workFactor);
		}

		public static bool Verify(string text, string hash)
		{
			return global::BCrypt.Net.BCrypt.Verify(text, hash);
		}
	}
}
