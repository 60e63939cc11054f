using System;
using System.Collections.Generic;

/// <summary>
/// Picks one entry at random, each as likely as its weight; entries of no weight are never picked.
/// </summary>
public class DropTable<T>
{
	private readonly List<T> entries = new List<T>();
	private readonly List<int> weights = new List<int>();
	private int totalWeight;

	public DropTable(IEnumerable<T> items, Func<T, int> weight)
	{
		if (items == null) {
			return;
		}
		foreach (T item in items) {
			int w = weight(item);
			if (w > 0) {
				entries.Add(item);
				weights.Add(w);
				totalWeight += w;
			}
		}
	}

	/// <summary>
	/// A random entry by weight; the default of T when no entry has weight.
	/// </summary>
	public T Evaluate()
	{
		if (totalWeight <= 0) {
			return default(T);
		}
		int roll = UnityEngine.Random.Range(0, totalWeight);
		for (int i = 0; i < entries.Count; i++) {
			roll -= weights[i];
			if (roll < 0) {
				return entries[i];
			}
		}
		return entries[entries.Count - 1];
	}
}
