using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The league is over; the final standings stand until the cooldown ends.
/// </summary>
public class KingdomLeaguePost : KingdomLeagueStage
{
	public KingdomLeaguePost(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStagePost; }
	}

	public override void ShowMainDialog()
	{
		ShowDialog<KingdomLeaguePostDialog>("KingdomLeaguePostDialog");
	}

	protected override string GetUiPanelName()
	{
		return "KingdomLeaguePostPanel";
	}

	/// <summary>
	/// An alliance that played the league to its end hears its place and rewards.
	/// </summary>
	internal override void OnTransitionedIn(ContestStageBase previous, ContestStateUpdatePeriod period)
	{
		if (previous is KingdomLeagueInProgress) {
			ContestFinishedDialog dialog = ShowDialog<ContestFinishedDialog>("ContestFinishedDialog");
			if (dialog != null) {
				dialog.SetupKingdomLeague(this);
			}
		}
	}
}
