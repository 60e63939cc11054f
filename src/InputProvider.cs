using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Source of the player inputs a battle world runs on (the player's touches, or a recording). The
/// battle setups add one; a peaceful world has none. Inputs given between ticks wait for the next
/// tick of the provider, which stamps them with the tick number, shows them to the recorders and
/// has the world's input processor apply them. So a recording applied at the same ticks plays the
/// battle out the same way.
/// </summary>
public abstract class InputProvider : TileWorldComponent
{
	private readonly List<PlayerInputTO> queued = new List<PlayerInputTO>();
	private readonly List<PlayerInputTO> applying = new List<PlayerInputTO>();

	/// <summary>
	/// Queues an input for the next tick.
	/// </summary>
	public void AddInput(PlayerInputTO input)
	{
		if (input != null)
		{
			queued.Add(input);
		}
	}

	public void AddDeployTroop(TroopTemplate troop, float x, float y, int techniqueLevel)
	{
		AddInput(new PlayerInputTO
		{
			type = PlayerInputTO.Type.DeployTroop,
			deployTroop = new PlayerInputDeployTroopTO { troopId = troop.id, x = x, y = y, techniqueLevel = techniqueLevel },
		});
	}

	public void AddDeployBoost(BattleBoost boost, float x, float y)
	{
		AddInput(new PlayerInputTO
		{
			type = PlayerInputTO.Type.DeployBoost,
			deployBoost = new PlayerInputDeployBattleBoostTO { boostId = boost.id, x = x, y = y },
		});
	}

	public void AddUnitTechnique(TroopTemplate troop, float x, float y)
	{
		AddInput(new PlayerInputTO
		{
			type = PlayerInputTO.Type.UnitTechnique,
			unitTechnique = new PlayerInputUnitTechniqueTO { troopId = troop.id, x = x, y = y },
		});
	}

	/// <summary>
	/// Ends the battle at the next tick (retreat, time up, or nothing left to fight).
	/// </summary>
	public void AddBattleEnded()
	{
		AddInput(new PlayerInputTO { type = PlayerInputTO.Type.Ended });
	}

	/// <summary>
	/// Hands a camera movement to the recorders. The camera tracker keeps filling the input in as
	/// the camera moves, and the view is already where the player put it, so it is not applied.
	/// </summary>
	public void TrackCamera(PlayerInputTO input)
	{
		if (input == null)
		{
			return;
		}
		if (input.tickNumber == 0)
		{
			input.tickNumber = World.TickNumber;
		}
		List<PlayerInputTO> single = new List<PlayerInputTO> { input };
		World.ForEachComponent<BaseInputRecorder>(r => r.InputsPreApply(single));
		World.ForEachComponent<BaseInputRecorder>(r => r.InputsPostApply(single));
	}

	/// <summary>
	/// Inputs queued since the last tick; providers that play back a recording add theirs.
	/// </summary>
	protected virtual void CollectInputs(List<PlayerInputTO> inputs)
	{
		inputs.AddRange(queued);
		queued.Clear();
	}

	public override void Tick(float deltaTime)
	{
		applying.Clear();
		CollectInputs(applying);
		if (applying.Count == 0)
		{
			return;
		}
		for (int i = 0; i < applying.Count; i++)
		{
			applying[i].tickNumber = World.TickNumber;
		}
		// The list is copied so recorders can keep what they are given.
		List<PlayerInputTO> inputs = new List<PlayerInputTO>(applying);
		World.ForEachComponent<BaseInputRecorder>(r => r.InputsPreApply(inputs));
		for (int i = 0; i < inputs.Count; i++)
		{
			World.InputProcessor.Process(inputs[i]);
		}
		World.ForEachComponent<BaseInputRecorder>(r => r.InputsPostApply(inputs));
	}
}
