using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// What has happened to the player: the rewards applied, the shield and stone timers, the battle
/// streak and the last war node fought. ApplyReward gives the player what a reward holds.
/// </summary>
public class UserRecords
{
	/// <summary>
	/// What applying a reward did.
	/// </summary>
	public struct RewardResults
	{
		public BaseReward reward;
		/// <summary>False when the reward is of a kind the profile cannot apply by itself.</summary>
		public bool applied;

		/// <summary>
		/// The reward as the server is told of it: claimed when the profile applied it.
		/// </summary>
		public com.torvinex.wolf.commands.RewardTO PopulateToTO()
		{
			return new com.torvinex.wolf.commands.RewardTO { rewardTemplate = reward, claimed = applied };
		}
	}

	readonly UserProfile profile;

	/// <summary>
	/// Raised for each reward applied.
	/// </summary>
	public event Action<BaseReward> OnRewardApplied;

	/// <summary>
	/// The rewards applied since login, oldest first.
	/// </summary>
	public readonly List<BaseReward> AppliedRewards = new List<BaseReward>();

	/// <summary>
	/// Reward dialogs waiting to be shown, grouped as they will be shown.
	/// </summary>
	public readonly List<RewardDialog.RewardDialogCollection> QueuedRewards = new List<RewardDialog.RewardDialogCollection>();

	/// <summary>
	/// The rewards the server has given since login, oldest first.
	/// </summary>
	public readonly List<com.torvinex.wolf.commands.RewardTO> RecentRewards = new List<com.torvinex.wolf.commands.RewardTO>();

	/// <summary>
	/// The battles fought against the player's base, and by the player, oldest first.
	/// </summary>
	public readonly List<BattleResultTO> RecentDefences = new List<BattleResultTO>();
	public readonly List<BattleResultTO> RecentAttacks = new List<BattleResultTO>();

	const string LAST_AUTO_REPLAY_KEY = "LastAutoReplayedDefence";

	public DateTime ShieldExpiryTime;
	public DateTime stonesHarvestTime;
	public int BattleStreak;
	public bool LastBattleWonInCurrentSession;
	public int LastWarNodeIndex = -1;

	/// <summary>
	/// When the alliance's message of the day last put in the alliance chat was set.
	/// </summary>
	DateTime allianceMotdShown;

	public UserRecords(UserProfile profile)
	{
		this.profile = profile;
	}

	public void PopulateFromTO(ProfileTO to)
	{
		if (to == null) {
			return;
		}
		ShieldExpiryTime = DateUtils.UnixTimeStampToDateTime(to.shieldExpiry);
		stonesHarvestTime = DateUtils.UnixTimeStampToDateTime(to.stonesHarvestTime);
		BattleStreak = to.battleStreak;
	}

	public void PopulateToTO(ProfileTO to)
	{
		to.shieldExpiry = ShieldExpiryTime.Ticks == 0 ? 0 : DateUtils.DateTimeToUnixMSTimestamp(ShieldExpiryTime);
		to.stonesHarvestTime = stonesHarvestTime.Ticks == 0 ? 0 : DateUtils.DateTimeToUnixMSTimestamp(stonesHarvestTime);
		to.battleStreak = BattleStreak;
	}

	/// <summary>
	/// Puts the alliance's message of the day in the alliance chat, once for each message set.
	/// </summary>
	public void InsertAllianceMotDIfRequired()
	{
		Alliance alliance = profile.Alliance;
		if (alliance == null || string.IsNullOrEmpty(alliance.Info.MotD) || alliance.Info.MotdDate <= allianceMotdShown) {
			return;
		}
		allianceMotdShown = alliance.Info.MotdDate;
		ChatNotification.AddToAllianceChat(alliance.Info.MotD, alliance.Info.MotdDate);
	}

	/// <summary>
	/// Replaces the battle log with the given battles.
	/// </summary>
	public void PopulateBattleLog(BattleResultTO[] defences, BattleResultTO[] attacks)
	{
		RecentDefences.Clear();
		RecentAttacks.Clear();
		if (defences != null) {
			RecentDefences.AddRange(defences.Where(b => b != null).OrderBy(b => b.timestamp));
		}
		if (attacks != null) {
			RecentAttacks.AddRange(attacks.Where(b => b != null).OrderBy(b => b.timestamp));
		}
	}

	/// <summary>
	/// How many attacks the player has made since a server time, in milliseconds.
	/// </summary>
	public int GetAttackCountSinceTime(long serverTimeMs)
	{
		return RecentAttacks.Count(b => (long)b.timestamp > serverTimeMs);
	}

	/// <summary>
	/// The latest attack on the player's base that the player has not been shown yet, if it can be
	/// replayed (it was against the base, not a campaign battle, and its inputs were kept). It counts
	/// as shown once returned, so each attack is replayed to the player once.
	/// </summary>
	public BattleResultTO TryGetAutoReplayableDefence()
	{
		if (RecentDefences.Count == 0) {
			return null;
		}
		var latest = RecentDefences[RecentDefences.Count - 1];
		if (latest.replay == null || latest.replay.inputs == null || latest.replay.inputs.Length == 0
			|| !string.IsNullOrEmpty(latest.campaignId)) {
			return null;
		}
		if (EnvironmentPrefs.GetString(LAST_AUTO_REPLAY_KEY, null) == latest.battleId) {
			return null;
		}
		EnvironmentPrefs.SetString(LAST_AUTO_REPLAY_KEY, latest.battleId);
		return latest;
	}

	/// <summary>
	/// Gives the player what the reward holds: resources, a battle boost, experience, a switch, a
	/// troop, or stones refilled to their cap. Rewards of other kinds (chests, buildings, alliance
	/// rewards) come through the server and are reported as not applied.
	/// </summary>
	public RewardResults ApplyReward(BaseReward reward, UserInventory inventory)
	{
		var results = new RewardResults { reward = reward };
		if (reward == null) {
			return results;
		}

		if (reward is CurrencyReward) {
			var resource = ((CurrencyReward)reward).resource;
			if (resource != null) {
				profile.Resources.Add(resource.type, resource.amount);
				results.applied = true;
			}
		} else if (reward is BattleBoosterReward) {
			profile.Boosts.AddBoost(((BattleBoosterReward)reward).boost_id);
			results.applied = true;
		} else if (reward is PlayerXPReward) {
			profile.Info.AddXp(((PlayerXPReward)reward).xp);
			results.applied = true;
		} else if (reward is SwitchReward) {
			profile.Info.SetSwitch(((SwitchReward)reward).playerSwitch_id, true, false);
			results.applied = true;
		} else if (reward is TroopUnlockReward) {
			results.applied = profile.Troops.UnlockTroop((TroopUnlockReward)reward);
		} else if (reward is AdminTroopXpReward) {
			results.applied = profile.Troops.AddXpTroopXpReward((AdminTroopXpReward)reward);
		} else if (reward is RefillStonesReward) {
			var stones = Config.Shared.battleConfig.battleCost;
			if (stones != null) {
				int cap = profile.Resources.GetCap(stones.type);
				if (cap > 0) {
					profile.Resources.Add(stones.type, cap - profile.Resources.Get(stones.type));
				}
				results.applied = true;
			}
		} else {
			Logger.InfoCh("rewards", "Reward ", reward.GetType().Name, " is applied by the server");
		}

		if (results.applied) {
			AppliedRewards.Add(reward);
			if (OnRewardApplied != null) {
				OnRewardApplied(reward);
			}
		}
		return results;
	}
}
