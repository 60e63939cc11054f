/*
 * Records a player-versus-player battle as it happens. When the battle director reaches Started on
 * a fresh battle, it copies the attacker setup into a replay object and enqueues a start record.
 * After each batch of inputs is applied, it drops end and camera inputs and enqueues the rest.
 * Both records use the battle id and type read from a PVP world setup, so nothing is queued for
 * any other setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;

public class AuditInputRecorder : BaseInputRecorder
{
	BattleDirector director;

	string battleId;

	com.torvinex.wolf.config.BattleType battleType;

	public AuditInputRecorder()
	{
	}

	public override void SetWorld(TileWorld world)
	{
		base.SetWorld(world);
		director = world.FindComponent<BattleDirector>();
		// SetWorld must run before any stage change or input batch, because it wires this handler
		// and caches the director that the later checks read.
		director.StageChanged += HandleStageChanged;

		if (Setup is PVPWorldSetup)
		{
			battleId = ((PVPWorldSetup)Setup).battleId;
			battleType = ((PVPWorldSetup)Setup).battleType;
		}
	}

	private void HandleStageChanged(BattleDirectorStage stage)
	{
		// Restored battles and battles resumed from saved progress do not send a start record.
		if (stage == BattleDirectorStage.Started && !director.IsRestoring)
		{
			if (World.BattleSetup != null && World.BattleSetup.PreviousProgress == null)
			{
				BattleReplayTO replay = new BattleReplayTO();
				World.AttackerState.PopulateToSetupTo(replay);
				if (battleId != null)
				{
					RecordOngoingBattleStart.CreateAndEnqueue(battleId, battleType, replay);
				}
			}
		}
	}

	private static bool ShouldSendInput(PlayerInputTO input)
	{
		switch (input.type)
		{
			case PlayerInputTO.Type.Ended:
			case PlayerInputTO.Type.Camera:
				return false;
		}
		return true;
	}

	public override void InputsPreApply(IEnumerable<PlayerInputTO> inputs)
	{
	}

	public override void InputsPostApply(IEnumerable<PlayerInputTO> inputs)
	{
		// Inputs that arrive before Started, after Finished or while the director is restoring are
		// not recorded.
		if (battleId == null || inputs == null || director.IsRestoring || director.Stage == BattleDirectorStage.Finished || director.Stage == BattleDirectorStage.NotStarted)
		{
			return;
		}
		inputs = inputs.Where(ShouldSendInput);
		if (!inputs.Any())
		{
			return;
		}
		RecordOngoingBattleInput.CreateAndEnqueue(battleId, battleType, inputs);
	}
}
