using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Says a line in a chat channel. Here the line shares one of the player's battles in their
	/// alliance's channel, for the alliance to replay; the channel counts as active from then.
	/// </summary>
	public class SendChatCommand : WolfServiceCommand
	{
		private ChatTO.Scope scope;
		private string channelId;
		private string text;
		private BattleResultTO sharedBattle;

		/// <summary>
		/// A battle can be shared with the player's alliance, where the config lets replays be
		/// shared, when the player fought in it and it was recorded.
		/// </summary>
		public static bool CanShareReplay(BattleResultTO battle)
		{
			if (!Config.Features.shareReplay.Resolve(false))
			{
				return false;
			}
			if (battle == null || string.IsNullOrEmpty(battle.battleId) || !Session.HasProfile || Session.Instance.MyAlliance == null)
			{
				return false;
			}
			string clide = Session.Instance.Profile.Clide;
			return battle.attackerClide == clide || battle.defenderClide == clide;
		}

		/// <summary>
		/// Shares the battle in the alliance channel at once; onDone hears whether the server took
		/// it. Offline, the player is told so and nothing is shared.
		/// </summary>
		public static void StartShareReplay(BattleResultTO battle, Action<bool> onDone)
		{
			if (!CanShareReplay(battle))
			{
				if (onDone != null)
				{
					onDone(false);
				}
				return;
			}
			Alliance alliance = Session.Instance.MyAlliance;
			var command = new SendChatCommand
			{
				scope = ChatTO.Scope.Alliance,
				channelId = alliance.Id,
				text = Lang.Tran("chat-replay-shared", new Dictionary<string, string>
				{
					{ "attacker", battle.attackerName },
					{ "defender", battle.defenderName }
				}, "[attacker] vs [defender]"),
				sharedBattle = battle
			};
			command.Execute(
				delegate(WolfServiceResp resp)
				{
					bool shared = resp != null && resp.status == RespStatus.OK;
					if (shared)
					{
						Session.Instance.Chat.GetOrAddChannel(ChatTO.Scope.Alliance, alliance.Name).LastActivity = ServerTime.Instance.GetCurrentTime();
					}
					if (onDone != null)
					{
						onDone(shared);
					}
				},
				delegate
				{
					OfflineUtils.ShowOfflineDialog();
					if (onDone != null)
					{
						onDone(false);
					}
				});
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.sendChat = new ReqSendChat
			{
				scope = scope,
				channelId = channelId,
				text = text,
				sharedBattle = sharedBattle
			};
			req.type = ReqRepType.SendChat;
		}
	}
}
