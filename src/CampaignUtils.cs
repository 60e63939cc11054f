using com.torvinex.wolf.config;

/// <summary>
/// Text shown for campaigns.
/// </summary>
public static class CampaignUtils
{
	/// <summary>
	/// The title of a campaign group, translated from its name.
	/// </summary>
	public static string GetTitle(CampaignGroup group)
	{
		return group == null ? string.Empty : Lang.Tran(group.name, group.name);
	}
}
