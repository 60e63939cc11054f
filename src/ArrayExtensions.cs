using System;

/// <summary>
/// Look-ups over arrays of thresholds.
/// </summary>
public static class ArrayExtensions
{
	/// <summary>
	/// The last element that passes the predicate, walking from the first; the default of T when
	/// none does. With elements ordered by ascending threshold this is the highest one reached.
	/// </summary>
	public static T GetElementAtLastPassedPredicate<T>(this T[] array, Predicate<T> predicate)
	{
		T result = default(T);
		if (array == null) {
			return result;
		}
		foreach (T element in array) {
			if (predicate(element)) {
				result = element;
			}
		}
		return result;
	}
}
