using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.model;

/// <summary>
/// Keeps every input a battle applied, with its tick, so that the battle can be saved as a replay
/// (with the attacker's setup, the buildings still standing and the engine and config versions)
/// and played again.
/// </summary>
public class InputRecorder : BaseInputRecorder
{
	/// <summary>
	/// Version of the battle simulation; a replay plays only on the same one.
	/// </summary>
	public const int ENGINE_VERSION = 8;

	private readonly List<PlayerInputTO> inputs = new List<PlayerInputTO>();

	public List<PlayerInputTO> Inputs
	{
		get { return inputs; }
	}

	/// <summary>
	/// Inputs are kept before they are applied, so the end input is in the replay that its own
	/// processing saves.
	/// </summary>
	public override void InputsPreApply(IEnumerable<PlayerInputTO> applied)
	{
		foreach (PlayerInputTO input in applied)
		{
			if (input != null && !inputs.Contains(input))
			{
				inputs.Add(input);
			}
		}
	}

	public override void InputsPostApply(IEnumerable<PlayerInputTO> applied)
	{
	}

	/// <summary>
	/// Puts the replay of the battle so far into a result.
	/// </summary>
	public void PopulateToTO(BattleResultTO result)
	{
		BattleReplayTO replay = new BattleReplayTO();
		PopulateToTO(replay);
		result.replay = replay;
	}

	protected override void PopulateToTO(BattleReplayTO replay)
	{
		base.PopulateToTO(replay);
		// Camera moves the tracker never finished have no position and are left out. The order by
		// tick is stable, so inputs of one tick keep the order they were applied in.
		replay.inputs = inputs.Where(i => i.type != PlayerInputTO.Type.Camera || i.camera != null).OrderBy(i => i.tickNumber).ToArray();
		replay.engineVersion = ENGINE_VERSION;
		replay.configVersion = Config.WorldConfig.battleConfigVersion;

		List<SurvivingBuildingTO> surviving = new List<SurvivingBuildingTO>();
		World.Entities.ForEachTargetableBuilding(delegate(EntityBuilding building)
		{
			TileEntity entity = building.Entity;
			if (entity.Owner == World.DefensiveOwner && entity.Status.Alive)
			{
				surviving.Add(new SurvivingBuildingTO { buildingId = entity.Id.ToString(), healthPercentage = entity.Status.HealthRatio });
			}
			return true;
		});
		replay.survivingBuildings = surviving.ToArray();
	}

	public static implicit operator bool(InputRecorder recorder)
	{
		return recorder != null;
	}
}
