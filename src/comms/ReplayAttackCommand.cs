using System;
using System.Collections;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
	/// <summary>
	/// Plays a recorded battle again: the server sends the battle with the base and troop levels it
	/// was fought against, and the replay world loads. An attack on the player's own base is
	/// replayed against the player's base as it is now.
	/// </summary>
	public class ReplayAttackCommand : WolfServiceCommand
	{
		private BattleReplayId replayId;

		public static Coroutine StartCoroutine(BattleReplayId replayId, Action onReturn = null)
		{
			return Session.Instance.StartCoroutine(ReplayTask(replayId, onReturn));
		}

		private static IEnumerator ReplayTask(BattleReplayId replayId, Action onReturn)
		{
			if (replayId == null)
			{
				yield break;
			}
			Transition.Lock transition = Transition.Show(TransitionType.Battle);
			var result = new WolfServiceResult();
			yield return Session.Instance.StartCoroutine(new ReplayAttackCommand { replayId = replayId }.Execute(result));

			RespReplayAttack resp = result.Response != null ? result.Response.replayAttack : null;
			if (result.Offline || resp == null || resp.status != RespReplayAttack.ReplayAttackStatus.OkReplayAttackStatus || resp.battleResult == null)
			{
				transition.Release();
				if (result.Offline)
				{
					OfflineUtils.ShowOfflineDialog();
				}
				else
				{
					BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
					{
						Title = Lang.Tran("replay-not-available-title", "Replay"),
						Headline = Lang.Tran("replay-not-available-headline", "Sorry!"),
						Body = Lang.Tran("replay-not-available", "Replay not available."),
					});
				}
				yield break;
			}

			ReplayWorldSetup setup = new ReplayWorldSetup(resp.villageLayout, resp.battleResult, resp.troops);
			setup.ReplayId = replayId;
			setup.IsUserAttackedReplay = Session.HasProfile && resp.battleResult.defenderClide == Session.Instance.Profile.Clide;
			if (onReturn != null)
			{
				setup.EndedReplayOverride = onReturn;
				setup.CancelledReplayOverride = onReturn;
			}
			while (Transition.State == TranstionState.FadingIn)
			{
				yield return null;
			}
			yield return Session.Instance.Scenes.GoToWorldSetup(setup, null, transition);
		}

		/// <summary>
		/// Replays an attack on the player's own base, which the client already has, so nothing is
		/// asked of the server.
		/// </summary>
		public static Coroutine StartUserBeingAttacked(BattleResultTO attack)
		{
			UserProfile profile = Session.Instance.Profile;
			VillageLayout layout = profile.World != null ? profile.World.Factory.PopulateLayoutTO() : null;
			ReplayWorldSetup setup = new ReplayWorldSetup(layout, attack, profile.Troops.PopulateToTroopTO());
			setup.IsUserAttackedReplay = true;
			setup.ReplayId = new BattleReplayId { AttackClide = attack.attackerClide, ReplayId = attack.battleId, battleType = attack.type };
			return Session.Instance.Scenes.GoToWorldSetup(setup, null, null);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.replayAttack = new ReqReplayAttack
			{
				attackerClide = replayId.AttackClide,
				replayId = replayId.ReplayId,
				battleType = replayId.battleType,
			};
		}
	}
}
