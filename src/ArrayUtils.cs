using System;
using System.Collections.Generic;

/// <summary>
/// List operations on the plain arrays that config items and transfer objects hold. A null array
/// counts as empty; the "ref" operations replace the array with a new one.
/// </summary>
public static class ArrayUtils
{
	public static T Find<T>(T[] array, Predicate<T> match)
	{
		return array == null ? default(T) : Array.Find(array, match);
	}

	public static T[] FindAll<T>(this T[] array, Predicate<T> match)
	{
		return array == null ? new T[0] : Array.FindAll(array, match);
	}

	public static bool Exists<T>(T[] array, Predicate<T> match)
	{
		return array != null && Array.Exists(array, match);
	}

	public static bool Contains<T>(T[] array, T item)
	{
		return IndexOf(array, item) >= 0;
	}

	public static int IndexOf<T>(T[] array, T item)
	{
		return array == null ? -1 : Array.IndexOf(array, item);
	}

	public static void AddToArray<T>(ref T[] array, T item)
	{
		int length = array == null ? 0 : array.Length;
		var result = new T[length + 1];
		if (length > 0) {
			Array.Copy(array, result, length);
		}
		result[length] = item;
		array = result;
	}

	public static void AddToArray<T>(ref T[] array, IEnumerable<T> items)
	{
		var result = new List<T>();
		if (array != null) {
			result.AddRange(array);
		}
		if (items != null) {
			result.AddRange(items);
		}
		array = result.ToArray();
	}

	/// <summary>
	/// Removes the first occurrence; an item that is not there leaves the array as it was.
	/// </summary>
	public static void RemoveFromArray<T>(ref T[] array, T item)
	{
		int index = IndexOf(array, item);
		if (index < 0) {
			return;
		}
		var result = new T[array.Length - 1];
		Array.Copy(array, 0, result, 0, index);
		Array.Copy(array, index + 1, result, index, array.Length - index - 1);
		array = result;
	}

	public static void ClearArray<T>(ref T[] array)
	{
		array = new T[0];
	}

	/// <summary>
	/// The element at the index, the index held within the array: below 0 gives the first, past
	/// the end the last; default for an empty array.
	/// </summary>
	public static T ElementAtClamped<T>(this T[] array, int index)
	{
		if (array == null || array.Length == 0) {
			return default(T);
		}
		return array[Math.Max(0, Math.Min(index, array.Length - 1))];
	}
}
