using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
	/// <summary>
	/// A raid on another player: the server picks a base in the battle zone chosen (or the default
	/// one) and the battle loads with that zone's rewards. It costs the zone's battle stones.
	/// </summary>
	class FindPlayerToAttackPvPCommand : AttackPlayerCommand
	{
		private BattleZoneTemplate zone;
		private RespFindPlayerToAttack.FindPlayerToAttackStatus respStatus;

		public static Coroutine StartCoroutine(BattleZoneTemplate zone)
		{
			var command = new FindPlayerToAttackPvPCommand();
			command.zone = zone;
			return Session.Instance.StartCoroutine(command.GetAndFightCoroutine());
		}

		/// <summary>
		/// Rebuilds the world of a raid left unfinished, from the server's record of it; its progress
		/// is played again when the world loads. Null when the raid cannot be rebuilt.
		/// </summary>
		public static TileWorld RestorePreviousFindPlayerToAttack(PlayerToAttackTO battle)
		{
			if (battle == null || battle.player == null || battle.player.villageLayout == null)
			{
				return null;
			}
			PVPWorldSetup setup = PVPWorldSetup.Create(battle);
			setup.IsRestoredBattle = true;
			setup.PopulatePvPBattleRewards(null);
			return new TileWorld(setup);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.findPlayerToAttack = new ReqFindPlayerToAttack { battleZoneId = zone != null ? zone.id : string.Empty };
		}

		protected override void PrepareWorldSetup(PVPWorldSetup setup)
		{
			setup.PopulatePvPBattleRewards(zone);
		}

		protected override PlayerToAttackTO GetPlayerToAttack(WolfServiceResult result)
		{
			var resp = result.Response;
			if (resp == null || resp.findPlayerToAttack == null)
			{
				return null;
			}
			respStatus = resp.findPlayerToAttack.status;
			return respStatus == RespFindPlayerToAttack.FindPlayerToAttackStatus.OkFindPlayerToAttackStatus ? resp.findPlayerToAttack.playerToAttack : null;
		}

		protected override void OnFailed(WolfServiceResult result)
		{
			var data = new BasicDialog.DialogData("title-headline-2");
			data.Title = Lang.Tran("findplayertoattack-fail-title-" + respStatus, "Could not find a base");
			data.Headline = Lang.Tran("findplayertoattack-fail-headline-" + respStatus, "Sorry!");
			data.Body = Lang.Tran("findplayertoattack-fail-" + respStatus, "No base to attack was found. Please try again.");
			BasicDialog.Show(data);
		}

		protected override Resource BattleStoneCost()
		{
			return Cost(zone);
		}

		/// <summary>
		/// What a raid in the zone costs (the default zone's, null, costs the battle config's).
		/// </summary>
		public static Resource Cost(BattleZoneTemplate zone)
		{
			return zone != null && zone.battleCost != null ? zone.battleCost : Config.Shared.battleConfig.battleCost;
		}

		protected override int RecommendedPower()
		{
			return BattleZoneUtils.GetPower(zone);
		}

		protected override string GetBattleZoneId()
		{
			return zone != null ? zone.id : "NA";
		}
	}
}
