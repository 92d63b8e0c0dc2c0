/*
 * Adds a dictionary check that is true only when the key exists and the value stored under it is
 * not null.
 */
using System.Collections.Generic;

namespace Velrilix.Core.Extensions
{
	public static class DictionaryExtensions
	{
		public static bool ContainsKeyAndValueNotNull<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
		{
			TValue value;
			return dictionary.TryGetValue(key, out value) && value != null;
		}
	}
}
