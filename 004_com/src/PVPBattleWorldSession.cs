using com.torvinex.wolf.config;

/// <summary>
/// Session of a battle against another player's base: when the battle is finished its result is
/// sent, and the session waits for that save before it leaves.
/// </summary>
public class PVPBattleWorldSession : BattleWorldSession
{
	public override void InitialEntitiesPopulated()
	{
		BattleDirector director = World.BattleDirector;
		if (director != null)
		{
			director.StageChanged += HandleStageChanged;
		}
	}

	private void HandleStageChanged(BattleDirectorStage stage)
	{
		PVPWorldSetup setup = World.Setup as PVPWorldSetup;
		if (stage == BattleDirectorStage.Finished && setup != null && !World.BattleDirector.IsRestoring)
		{
			comms.FinishBattleCommand.CreateAndEnqueue(setup, World);
		}
	}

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
