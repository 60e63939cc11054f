using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// The perks a player holds in a battle or at home, named by id as the server sends them.
/// Value-modifier perks of one type add up.
/// </summary>
public class PerksCollection
{
	readonly List<PerkTemplate> perks = new List<PerkTemplate>();

	public PerksCollection(string[] perkIds)
	{
		if (perkIds == null) {
			return;
		}
		foreach (string id in perkIds) {
			PerkTemplate perk = Config.Shared.GetPerkById(id);
			if (perk != null) {
				perks.Add(perk);
			}
		}
	}

	public IList<PerkTemplate> Perks
	{
		get { return perks.AsReadOnly(); }
	}

	/// <summary>
	/// The sum of the held perks of the type, or the default when none of them is held.
	/// </summary>
	public float GetModifierValue(PerkModifierType type, float defaultValue)
	{
		bool found = false;
		float value = 0f;
		foreach (PerkTemplate perk in perks) {
			var modifier = perk as ValueModifierPerk;
			if (modifier != null && modifier.perkType == type) {
				found = true;
				value += modifier.value;
			}
		}
		return found ? value : defaultValue;
	}

	/// <summary>
	/// The value with the held perks of the type added to it.
	/// </summary>
	public float GetAddedValue(PerkModifierType type, float value)
	{
		return value + GetModifierValue(type, 0f);
	}
}
