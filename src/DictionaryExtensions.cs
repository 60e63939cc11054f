using System.Collections.Generic;

/// <summary>
/// Helpers on dictionaries used by the game's lookups.
/// </summary>
public static class DictionaryExtensions
{
	/// <summary>
	/// The value stored under the key; a new, empty one is stored first when the key is absent.
	/// </summary>
	public static TValue Ensure<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key) where TValue : new()
	{
		TValue value;
		if (!dictionary.TryGetValue(key, out value)) {
			value = new TValue();
			dictionary.Add(key, value);
		}
		return value;
	}
}
