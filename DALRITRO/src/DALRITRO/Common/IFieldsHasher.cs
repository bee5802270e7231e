using System.Collections.Generic;
using System.Reflection;

namespace DALRITRO.Common
{
	/// <summary>
	/// Hashes the values that the given properties have on an object.
	/// </summary>
	public interface IFieldsHasher
	{
		string GetHash(List<PropertyInfo> fields, object src);
	}
}
