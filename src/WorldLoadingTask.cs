/*
 * Chooses where the game opens after sync. An ongoing battle from the sync task's ActiveAttack is
 * restored only when the restoreOngoingBattle feature resolves true, with false as its default,
 * using the campaign or PvP restore by battle type. Otherwise, or if restoring gives no world, it
 * goes home or to the last attack.
 */
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

public class WorldLoadingTask : LoadingTask
{
	public SyncLoadingTask SyncTask;
	
	protected override IEnumerable Load()
	{
		var session = GetComponent<Session>();

		// SyncTask must have finished first.
		PlayerToAttackTO activeAttack = SyncTask.ActiveAttack;

		// Loading
		bool restoreAttack = activeAttack != null && Config.Features.restoreOngoingBattle.Resolve(false);
		SetText(
			restoreAttack
				? Lang.Tran("loading-previous-attack", "Returning to battle...")
				: Lang.Tran("loading-world", "Loading homeworld...")
		);
		
		yield return null;
			
		TileWorld world = null;
		if (restoreAttack)
		{
			if (activeAttack.battleType != BattleType.BTCampaign)
			{
				world = comms.FindPlayerToAttackPvPCommand.RestorePreviousFindPlayerToAttack(activeAttack);
			}
			else
			{
				world = comms.StartCampaignCommand.RestoreCampaign(activeAttack);
			}
		}

		ReleaseTransition();

		if (world != null)
		{
			yield return session.Scenes.GoToWorld(world, null, null);
		}
		else
		{
			yield return session.Scenes.GoToHomeOrLastAttack();
		}
		
		yield break;
	}
}
