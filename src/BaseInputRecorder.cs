/*
 * Declares an abstract world component that is notified before and after each batch of player
 * inputs is applied. By default it fills a replay object from the attacker state's setup.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public abstract class BaseInputRecorder : TileWorldComponent
{
	public abstract void InputsPreApply(IEnumerable<PlayerInputTO> inputs);

	public abstract void InputsPostApply(IEnumerable<PlayerInputTO> inputs);

	protected virtual void PopulateToTO(BattleReplayTO replay)
	{
		World.AttackerState.PopulateToSetupTo(replay);
	}
}
