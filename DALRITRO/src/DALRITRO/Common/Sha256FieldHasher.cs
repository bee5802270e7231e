/*
 * Joins the string values of the given properties of an object with ";" and returns the SHA-256 of
 * that text as lowercase hex, or an empty string when there is nothing to hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace DALRITRO.Common
{
	public class Sha256FieldHasher : IFieldsHasher
	{
		const string StringSeparator = ";";

		public string GetHash(List<PropertyInfo> fields, object src) {
			var builder = new StringBuilder(fields.Count());

			int i = 0;

			string hashString = string.Empty;

			foreach (var field in fields) {
				if (field != null) {
					var value = field.GetValue(src, null);
					if (value != null) {
						builder.Append(value.ToString());
					}

					// i only counts non-null fields, so it is always below Count here. Every
					// value, the last one included, is followed by a separator: values 5 and null
					// give "5;;".
					if (i < fields.Count()) {
						builder.Append(StringSeparator);
					}
					i++;
				}
			}

			// The text is empty only when the list has no non-null entries. Null values still add
			// their separators, so they are hashed.
			if (string.IsNullOrEmpty(builder.ToString())) {
				return hashString;
			}

			SHA256Managed sha = new SHA256Managed();
			byte[] bytes = Encoding.Unicode.GetBytes(builder.ToString());
			var hash = sha.ComputeHash(bytes);
			hashString = string.Empty;
			foreach (byte x in hash) {
				// Each byte becomes two hex digits, so the result always has 64 characters.
				hashString += String.Format("{0:x2}", x);
			}

			return hashString;
		}
	}
}
