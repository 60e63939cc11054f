using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The player in elite mode: once over the honour threshold a player may enlist, and then serves
/// day by day; each day is won by gaining the day's honour. The contest's in-progress stages are
/// its days, in order.
/// </summary>
public abstract class EliteModeStage : ContestStageBase
{
	protected EliteModeStage(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestType Type
	{
		get { return ContestType.EliteMode; }
	}

	/// <summary>
	/// The day of service, from 1.
	/// </summary>
	public int CurrentRound
	{
		get { return To == null || To.round < 1 ? 1 : To.round; }
	}

	/// <summary>
	/// The longest service, in days.
	/// </summary>
	public int BestStreak
	{
		get { return To == null ? 0 : To.bestStreak; }
	}

	/// <summary>
	/// The stage of the given day of service (from 1): the day-th in-progress stage of the contest;
	/// null past the last.
	/// </summary>
	public ContestStage GetContestStageFromRound(int round)
	{
		ContestTemplate template = ContestTemplate ?? FindAvailableContest();
		if (template == null || template.stages == null || round < 1) {
			return null;
		}
		int day = 0;
		foreach (ContestStage stage in template.stages) {
			if (stage.type == ContestStageType.ContestStageInProgress && ++day == round) {
				return stage;
			}
		}
		return null;
	}

	/// <summary>
	/// The honour the player must hold: the threshold to enlist, plus the current day's honour while
	/// serving.
	/// </summary>
	public int GetRequiredHonor()
	{
		ContestStage stage = this is EliteModeInProgress ? StageTemplate : null;
		return Config.Globals.eliteModeHonourThreshold + (stage == null ? 0 : stage.postHonourAdjust);
	}

	public virtual string GetContextualButtonText()
	{
		return Lang.Tran("elite-enlist", "ENLIST");
	}

	public virtual bool ContextualButtonEnabled()
	{
		return false;
	}

	public virtual void ContextualButtonClicked()
	{
	}

	public override void ShowMainDialog()
	{
		ShowDialog<EliteModeDialog>("EliteModeDialog");
	}

	protected static bool HasEnoughHonour(EliteModeStage stage)
	{
		UserProfile profile = UserProfile.Current;
		return profile != null && profile.Resources.Get(ResourceType.Honour) >= stage.GetRequiredHonor();
	}
}
