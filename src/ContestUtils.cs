using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Helpers shared by the contests: league names and icons, and the standings split into bands of
/// ranks by their rewards. Ranks count from 1; a reward applies to the ranks from its minRank to
/// its maxRank.
/// </summary>
public static class ContestUtils
{
	/// <summary>
	/// The name of an alliance league level, from the language key league-N.
	/// </summary>
	public static string GetAllianceLeagueName(int level)
	{
		return Lang.Tran("league-" + level);
	}

	/// <summary>
	/// The name of a personal league level, from the language key personal-league-N.
	/// </summary>
	public static string GetPersonalLeagueName(int level)
	{
		return Lang.Tran("personal-league-" + level);
	}

	/// <summary>
	/// The icon of an alliance league level: the config asset league-icon-N; null when there is none.
	/// </summary>
	public static UnityAsset GetAllianceLeagueIcon(int level)
	{
		return Config.Shared.GetUnityAssetById("league-icon-" + level);
	}

	/// <summary>
	/// The rewards whose rank range holds the rank.
	/// </summary>
	public static BaseReward[] GetRewardsForRank(BaseReward[] rewards, int rank)
	{
		return ArrayUtils.FindAll(rewards, r => r != null && rank >= r.minRank && rank <= r.maxRank);
	}

	/// <summary>
	/// Splits the standings (best first) into one bucket per band of ranks that the rewards name,
	/// in rank order, each with its rewards; entries past every band fall into a last bucket
	/// without rewards.
	/// </summary>
	public static List<RewardBucket<T>> GenerateRewardBucket<T>(T[] standings, BaseReward[] rewards)
	{
		var buckets = new List<RewardBucket<T>>();
		if (rewards != null) {
			foreach (BaseReward reward in rewards) {
				if (reward == null) {
					continue;
				}
				RewardBucket<T> bucket = buckets.Find(b => b.MinRank == reward.minRank && b.MaxRank == reward.maxRank);
				if (bucket == null) {
					bucket = new RewardBucket<T>(reward.minRank, reward.maxRank);
					buckets.Add(bucket);
				}
				bucket.Rewards.Add(reward);
			}
		}
		buckets.Sort((a, b) => a.MinRank != b.MinRank ? a.MinRank.CompareTo(b.MinRank) : a.MaxRank.CompareTo(b.MaxRank));

		RewardBucket<T> rest = null;
		if (standings != null) {
			for (int i = 0; i < standings.Length; i++) {
				int rank = i + 1;
				RewardBucket<T> bucket = buckets.Find(b => b.HoldsRank(rank));
				if (bucket == null) {
					if (rest == null) {
						rest = new RewardBucket<T>(rank, int.MaxValue);
					}
					bucket = rest;
				}
				bucket.Items.Add(standings[i]);
			}
		}
		if (rest != null) {
			int at = buckets.FindIndex(b => b.MinRank > rest.MinRank);
			buckets.Insert(at < 0 ? buckets.Count : at, rest);
		}
		return buckets;
	}

	/// <summary>
	/// The entries of each bucket, one section per bucket.
	/// </summary>
	public static List<List<T>> RewardBucketToSectionList<T>(List<RewardBucket<T>> buckets)
	{
		return buckets.ConvertAll(b => b.Items);
	}

	/// <summary>
	/// The rank (from 1) of the entry over all buckets; 0 when it is in none.
	/// </summary>
	public static int FindPosition<T>(List<RewardBucket<T>> buckets, T item)
	{
		int position = 0;
		foreach (RewardBucket<T> bucket in buckets) {
			int index = bucket.Items.IndexOf(item);
			if (index >= 0) {
				return position + index + 1;
			}
			position += bucket.Items.Count;
		}
		return 0;
	}
}
