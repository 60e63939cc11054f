/// <summary>
/// Session of a campaign battle. The campaign setup saves the result itself when the battle is
/// finished; the session waits for that save before it leaves.
/// </summary>
public class CampaignWorldSession : BattleWorldSession
{
	public override void OnEndOfSession()
	{
		BattleDirector director = World.BattleDirector;
		if (director != null)
		{
			Session.Instance.Scenes.WaitForSaveTransitionAnd(director, base.OnEndOfSession);
		}
		else
		{
			base.OnEndOfSession();
		}
	}
}
