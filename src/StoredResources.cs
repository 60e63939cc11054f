using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Amounts of resources by type: a player's stock, or loot, or a reward. Amounts stay at zero or
/// above unless NegativeAllowed (a battle's losses can take away); a stock with caps keeps each
/// amount at or under its cap when adding. Every change is announced with the type, the new total
/// and the change.
/// </summary>
public class StoredResources
{
	readonly Dictionary<ResourceType, int> amounts = new Dictionary<ResourceType, int>();

	/// <summary>
	/// Type, new total, change.
	/// </summary>
	public event Action<ResourceType, int, int> Changed;

	public bool NegativeAllowed;

	/// <summary>
	/// Gives the cap for a type, -1 for none. Without it nothing is capped.
	/// </summary>
	public Func<ResourceType, int> CapProvider;

	readonly Dictionary<ResourceType, int> lastCaps = new Dictionary<ResourceType, int>();

	public Dictionary<ResourceType, int> ResourcesByType
	{
		get { return amounts; }
	}

	public int Get(ResourceType type)
	{
		int amount;
		return amounts.TryGetValue(type, out amount) ? amount : 0;
	}

	/// <summary>
	/// The most the stock can hold of a type, -1 for no limit. With recalculate false the cap
	/// found last time is given, without asking the provider again.
	/// </summary>
	public int GetCap(ResourceType type, bool recalculate = true)
	{
		int cap;
		if (!recalculate && lastCaps.TryGetValue(type, out cap)) {
			return cap;
		}
		cap = CapProvider == null ? -1 : CapProvider(type);
		lastCaps[type] = cap;
		return cap;
	}

	public bool CanAfford(ResourceType type, int amount)
	{
		return amount <= 0 || Get(type) >= amount;
	}

	public bool CanAfford(IEnumerable<Resource> costs)
	{
		if (costs == null) {
			return true;
		}
		var needed = new Dictionary<ResourceType, int>();
		foreach (var cost in costs) {
			if (cost == null) continue;
			int sum;
			needed.TryGetValue(cost.type, out sum);
			needed[cost.type] = sum + cost.amount;
		}
		foreach (var need in needed) {
			if (!CanAfford(need.Key, need.Value)) {
				return false;
			}
		}
		return true;
	}

	public void Add(ResourceType type, int amount)
	{
		if (amount == 0 || type == ResourceType.NA) {
			return;
		}
		int before = Get(type);
		long total = (long)before + amount;
		if (amount > 0) {
			int cap = GetCap(type);
			if (cap >= 0 && total > cap) {
				total = Math.Max(before, cap);
			}
		}
		if (!NegativeAllowed && total < 0) {
			total = 0;
		}
		Set(type, (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, total)));
	}

	public void Add(Resource resource)
	{
		if (resource != null) {
			Add(resource.type, resource.amount);
		}
	}

	public void Add(IEnumerable<Resource> resources)
	{
		if (resources == null) {
			return;
		}
		foreach (var resource in resources) {
			Add(resource);
		}
	}

	public void Add(StoredResources other)
	{
		if (other == null) {
			return;
		}
		foreach (var pair in new List<KeyValuePair<ResourceType, int>>(other.amounts)) {
			Add(pair.Key, pair.Value);
		}
	}

	public void Spend(ResourceType type, int amount)
	{
		Add(type, -amount);
	}

	public void Spend(Resource cost)
	{
		if (cost != null) {
			Spend(cost.type, cost.amount);
		}
	}

	public void Spend(IEnumerable<Resource> costs)
	{
		if (costs == null) {
			return;
		}
		foreach (var cost in costs) {
			if (cost != null) {
				Spend(cost.type, cost.amount);
			}
		}
	}

	public void Spend(StoredResources other)
	{
		if (other == null) {
			return;
		}
		foreach (var pair in new List<KeyValuePair<ResourceType, int>>(other.amounts)) {
			Spend(pair.Key, pair.Value);
		}
	}

	/// <summary>
	/// Replaces every amount with the given ones; types not given go to zero.
	/// </summary>
	public void SetFrom(IEnumerable<Resource> resources)
	{
		var next = new Dictionary<ResourceType, int>();
		if (resources != null) {
			foreach (var resource in resources) {
				if (resource == null || resource.type == ResourceType.NA) continue;
				int sum;
				next.TryGetValue(resource.type, out sum);
				next[resource.type] = sum + resource.amount;
			}
		}
		foreach (var type in new List<ResourceType>(amounts.Keys)) {
			if (!next.ContainsKey(type)) {
				Set(type, 0);
			}
		}
		foreach (var pair in next) {
			Set(pair.Key, pair.Value);
		}
	}

	/// <summary>
	/// The amounts that are not zero, as config resources.
	/// </summary>
	public List<Resource> GetList()
	{
		var list = new List<Resource>();
		foreach (var pair in amounts) {
			if (pair.Value != 0) {
				list.Add(new Resource { type = pair.Key, amount = pair.Value });
			}
		}
		return list;
	}

	public Resource[] CreateTos()
	{
		return GetList().ToArray();
	}

	public void Set(ResourceType type, int total)
	{
		int before = Get(type);
		if (total == 0) {
			amounts.Remove(type);
		} else {
			amounts[type] = total;
		}
		if (total != before && Changed != null) {
			Changed(type, total, total - before);
		}
	}
}
