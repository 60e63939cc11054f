using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// The assets a troop needs before it can be shown: the bundles of its model and effects, and its
/// deploy sound. A troop identity's deploy sound is the audio asset named "&lt;identity id&gt;_deploy",
/// and the sound event it holds has the same name.
/// </summary>
public static partial class TroopUtils
{
	const string DEPLOY_SFX_SUFFIX = "_deploy";

	/// <summary>
	/// Adds the bundles that hold the troop's model for the faction and the effects of both its
	/// forms. Assets in no bundle add nothing.
	/// </summary>
	public static void GetCanvasAssetBundles(TroopTemplate troop, FactionConfig faction, List<string> assetBundleNames)
	{
		if (troop == null || !ResourceLoader.HasInstance())
		{
			return;
		}
		UnityAsset prefab = EntityTemplateCommonUtils.GetPrefab(troop, faction);
		if (prefab != null)
		{
			AssetBundleUtility.AddBestMatchAssetBundleName(assetBundleNames, prefab.id);
		}
		AddVFXSetBundles(GetMainVFXSet(troop), faction, assetBundleNames);
		AddVFXSetBundles(GetAltVFXSet(troop), faction, assetBundleNames);
	}

	public static void GetCanvasAssetBundles(IEnumerable<TroopTemplate> troops, FactionConfig faction, List<string> assetBundleNames)
	{
		if (troops == null)
		{
			return;
		}
		foreach (TroopTemplate troop in troops)
		{
			GetCanvasAssetBundles(troop, faction, assetBundleNames);
		}
	}

	static void AddVFXSetBundles(VFXSetTemplate vfxSet, FactionConfig faction, List<string> assetBundleNames)
	{
		if (vfxSet == null)
		{
			return;
		}
		foreach (VFXTemplate vfx in vfxSet.vfx)
		{
			if (vfx == null)
			{
				continue;
			}
			UnityAsset asset = vfx.vfxEffect ?? FactionUtils.Resolve(vfx.factionPrefab, faction);
			if (asset != null)
			{
				AssetBundleUtility.AddBestMatchAssetBundleName(assetBundleNames, asset.id);
			}
		}
	}

	/// <summary>
	/// The audio asset of the deploy sound of the troop identity; null when the config has none.
	/// </summary>
	public static UnityAsset GetTroopDepolySFXAsset(string troopIdentityId)
	{
		if (string.IsNullOrEmpty(troopIdentityId) || Config.Shared == null)
		{
			return null;
		}
		return Config.Shared.GetUnityAssetById(troopIdentityId + DEPLOY_SFX_SUFFIX);
	}

	/// <summary>
	/// The sound event played when a troop of the path is deployed; empty when it has no identity.
	/// </summary>
	public static string GetTroopDeploySoundEvent(TroopUpgradePath upgradePath)
	{
		if (upgradePath == null || upgradePath.troopIdentity == null)
		{
			return string.Empty;
		}
		return upgradePath.troopIdentity.id + DEPLOY_SFX_SUFFIX;
	}
}
