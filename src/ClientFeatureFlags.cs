using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Switches of client behaviour that the config turns on (its clientFeatures, by the type's name):
/// each for debug builds, for other builds, or both, and only while its requirement is met.
/// A switch the config does not name is off.
/// </summary>
public static class ClientFeatureFlags
{
	public enum ClientFeatureType
	{
		Leaderboard,
		EmptyShuttleOnTroopSelect,
		ForceUserToFillShuttle,
		AlwaysRewardNodePoints,
	}

	public static bool IsFeatureEnabled(ClientFeatureType type)
	{
		if (Config.Shared == null) {
			return false;
		}
		ClientFeatureTemplate feature = Config.Shared.GetClientFeatureById(type.ToString());
		if (feature == null || !(Debug.isDebugBuild ? feature.enabledDebug : feature.enabledNonDebug)) {
			return false;
		}
		return feature.requirement == null || Requirements.Eval(BasePredicate.Create(feature.requirement));
	}
}
