using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// The entries of a contest's standings that share one band of ranks, with the rewards of that
/// band.
/// </summary>
public class RewardBucket<T>
{
	public RewardBucket(int minRank, int maxRank)
	{
		MinRank = minRank;
		MaxRank = maxRank;
		Rewards = new List<BaseReward>();
		Items = new List<T>();
	}

	/// <summary>
	/// The first rank (from 1) of the band.
	/// </summary>
	public int MinRank { get; private set; }

	/// <summary>
	/// The last rank of the band; int.MaxValue for the band of entries past every reward.
	/// </summary>
	public int MaxRank { get; private set; }

	public List<BaseReward> Rewards { get; private set; }

	/// <summary>
	/// The entries in the band, best first.
	/// </summary>
	public List<T> Items { get; private set; }

	public bool HoldsRank(int rank)
	{
		return rank >= MinRank && rank <= MaxRank;
	}
}
