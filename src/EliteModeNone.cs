using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The player serves in no elite mode; with enough honour the player may enlist.
/// </summary>
public class EliteModeNone : EliteModeStage
{
	public EliteModeNone(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStageNone; }
	}

	public override bool ContextualButtonEnabled()
	{
		return CanStartContest() && HasEnoughHonour(this);
	}

	public override void ContextualButtonClicked()
	{
		if (ContextualButtonEnabled()) {
			StartContest();
		}
	}
}
