using com.torvinex.wolf.config;

/// <summary>
/// Session of a battle against another player's base: a raid's battle stones are spent once it
/// starts, when the battle is finished its result is sent, and the session waits for that save
/// before it leaves.
/// </summary>
public class PVPBattleWorldSession : BattleWorldSession
{
	private bool paid;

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
		// A war battle costs no stones, and a restored raid was paid for when it first started.
		if (stage == BattleDirectorStage.Started && setup != null && !setup.IsWar && !setup.IsRestoredBattle && !paid)
		{
			Session.Instance.Profile.Resources.Spend(comms.FindPlayerToAttackPvPCommand.Cost(setup.battleZone));
			paid = true;
		}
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
