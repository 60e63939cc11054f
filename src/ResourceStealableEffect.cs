using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Marks a building whose stored resources an attacker can take; it lasts for good. As the
/// building loses health the attacker takes the same share of what it held when the battle began
/// (all of it when the building falls); what is taken leaves the building's storage and goes to
/// the world's offensive owner.
/// </summary>
public class ResourceStealableEffect : EntityEffect
{
	private readonly Dictionary<ResourceType, int> initial = new Dictionary<ResourceType, int>();
	private readonly Dictionary<ResourceType, int> taken = new Dictionary<ResourceType, int>();
	private EntityResourceStorage storage;

	public ResourceStealableEffect() : base(null)
	{
	}

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		storage = parent.FindComponent<EntityResourceStorage>();
		if (storage != null)
		{
			foreach (KeyValuePair<ResourceType, int> held in storage.Resources.ResourcesByType)
			{
				initial[held.Key] = held.Value;
			}
		}
		Status.HealthChanged += HandleHealthChanged;
	}

	private void HandleHealthChanged(EntityStatus status)
	{
		if (storage == null || World == null || !World.HasOffensiveOwner())
		{
			return;
		}
		float lost = status.Alive ? 1f - status.HealthRatio : 1f;
		foreach (KeyValuePair<ResourceType, int> held in initial)
		{
			int takenBefore;
			taken.TryGetValue(held.Key, out takenBefore);
			// Shares are floored, and the rest goes with the last hit, so the total taken is never
			// more than the building held.
			int shouldHave = lost >= 1f ? held.Value : (int)(held.Value * lost);
			int amount = shouldHave - takenBefore;
			if (amount <= 0)
			{
				continue;
			}
			taken[held.Key] = shouldHave;
			storage.Resources.Set(held.Key, storage.Resources.Get(held.Key) - amount);
			World.OffensiveOwner.GainResource(held.Key, amount);
		}
	}

	public override void OnRemoved()
	{
		base.OnRemoved();
		if (Status != null)
		{
			Status.HealthChanged -= HandleHealthChanged;
		}
	}
}
