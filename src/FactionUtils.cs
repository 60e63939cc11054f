using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The player's side in the game and what depends on it: assets and sounds made per faction,
/// chosen from lists that give one entry per faction (an entry without a faction serves all).
/// </summary>
public static class FactionUtils
{
	public enum Factions
	{
		Neutral,
		Autobot,
		Decepticon,
	}

	const string AMBIANCE_EVENT = "ambiance";

	/// <summary>
	/// A faction config as one of the two sides: by its id when the id names a side, otherwise by
	/// its place in the config (the first faction is Autobot, the second Decepticon). No faction
	/// is Neutral.
	/// </summary>
	public static Factions ResolveFaction(FactionConfig faction)
	{
		if (faction == null) {
			return Factions.Neutral;
		}
		foreach (Factions side in Enum.GetValues(typeof(Factions))) {
			if (string.Equals(faction.id, side.ToString(), StringComparison.OrdinalIgnoreCase)) {
				return side;
			}
		}
		int index = Array.IndexOf(Config.Shared.factionConfigs, faction);
		if (index < 0) {
			index = Array.FindIndex(Config.Shared.factionConfigs, f => f != null && f.id == faction.id);
		}
		return index == 0 ? Factions.Autobot : index == 1 ? Factions.Decepticon : Factions.Neutral;
	}

	public static Factions ResolveFaction(TroopTemplate troop)
	{
		return ResolveFaction(troop == null ? null : TroopUtils.GetTroopFaction(troop));
	}

	public static Factions ResolveFaction(UserProfile profile)
	{
		return ResolveFaction(profile == null ? null : profile.Faction.Faction);
	}

	/// <summary>
	/// The faction of the world's owner (the defender).
	/// </summary>
	public static Factions ResolveFaction(TileWorld world)
	{
		return ResolveFaction(world == null || world.DefensiveOwner == null ? null : world.DefensiveOwner.Faction);
	}

	/// <summary>
	/// The asset for a faction from a per-faction list; without a faction given, the player's.
	/// An entry for no faction is the fallback; null when nothing fits.
	/// </summary>
	public static UnityAsset Resolve(FactionPrefab[] prefabs, FactionConfig faction)
	{
		if (prefabs == null) {
			return null;
		}
		UnityAsset fallback = null;
		foreach (var entry in prefabs) {
			if (entry == null) continue;
			if (string.IsNullOrEmpty(entry.faction_id)) {
				if (fallback == null) fallback = entry.prefab;
			} else if (faction != null && entry.faction_id == faction.id) {
				return entry.prefab;
			}
		}
		return fallback;
	}

	public static UnityAsset Resolve(FactionPrefab[] prefabs)
	{
		return Resolve(prefabs, CurrentFaction());
	}

	/// <summary>
	/// The sprite for a faction from a per-faction list, picked as Resolve picks a prefab.
	/// </summary>
	public static ScalingSprite Resolve(this FactionScalingSprite[] sprites, FactionConfig faction)
	{
		if (sprites == null) {
			return null;
		}
		ScalingSprite fallback = null;
		foreach (var entry in sprites) {
			if (entry == null) continue;
			if (string.IsNullOrEmpty(entry.faction_id)) {
				if (fallback == null) fallback = entry.scalingSprite;
			} else if (faction != null && entry.faction_id == faction.id) {
				return entry.scalingSprite;
			}
		}
		return fallback;
	}

	/// <summary>
	/// Posts a sound event; a faction-specific one is posted with the player's faction's audio
	/// prefix (e.g. "red_" + "battle_button"), falling back to the plain event when the faction has
	/// no prefix.
	/// </summary>
	public static bool PostSoundEvent(string eventName, bool factionSpecific)
	{
		var faction = CurrentFaction();
		if (factionSpecific && faction != null && !string.IsNullOrEmpty(faction.audioPrefix)) {
			return Sound.PostPrefixed(faction.audioPrefix, eventName);
		}
		return Sound.PostEvent(eventName);
	}

	public static void StartAmbiance()
	{
		PostSoundEvent(AMBIANCE_EVENT, true);
	}

	public static void StopAmbiance()
	{
		var faction = CurrentFaction();
		var prefix = faction == null ? string.Empty : faction.audioPrefix;
		Sound.PostStopEvent(prefix + AMBIANCE_EVENT, null);
	}

	/// <summary>
	/// Registers the player's faction's sound effects with the sound engine, by their keys.
	/// </summary>
	public static void LoadSFXForFaction()
	{
		var faction = CurrentFaction();
		if (faction == null || faction.sfxConfig == null) {
			return;
		}
		foreach (var entry in faction.sfxConfig.sfx) {
			if (entry == null) continue;
			foreach (var pair in entry.sfx) {
				if (pair == null || pair.value == null) continue;
				var asset = ResourceLoader.Instance.Load(pair.value);
				if (asset != null) {
					Sound.AddAudioPrefab(pair.key, asset, false);
				}
			}
		}
	}

	/// <summary>
	/// Adds the bundles a faction's start needs: those of its characters' portraits and of its
	/// sound effects' home scene.
	/// </summary>
	public static void GetPreloadAssetBundleNames(FactionConfig faction, List<string> bundleNames)
	{
		if (faction == null) {
			return;
		}
		foreach (var character in faction.preloadBundlesByCharacter) {
			if (character != null) {
				AddBundleOf(character.portrait3DPrefab_id, bundleNames);
			}
		}
		if (faction.sfxConfig != null) {
			AddBundleOf(faction.sfxConfig.canvas_id, bundleNames);
		}
	}

	static void AddBundleOf(string assetId, List<string> bundleNames)
	{
		if (string.IsNullOrEmpty(assetId)) {
			return;
		}
		var bundle = ResourceLoader.Instance.GetBestMatchAssetBundleName(assetId);
		if (!string.IsNullOrEmpty(bundle) && !bundleNames.Contains(bundle)) {
			bundleNames.Add(bundle);
		}
	}

	static FactionConfig CurrentFaction()
	{
		return Session.HasProfile ? Session.Instance.Profile.Faction.Faction : null;
	}
}
