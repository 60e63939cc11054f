using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Tells the server a battle against another player has started, with the force the attacker
	/// brought, so it can follow the battle as its inputs arrive.
	/// </summary>
	public class RecordOngoingBattleStart : WolfServiceCommand
	{
		private string battleId;
		private BattleType battleType;
		private BattleReplayTO replay;

		public static void CreateAndEnqueue(string battleId, BattleType battleType, BattleReplayTO replay)
		{
			Session.Instance.Network.Enqueue(new RecordOngoingBattleStart { battleId = battleId, battleType = battleType, replay = replay });
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.recordOngoingBattleStart = new ReqRecordOngoingBattleStart { battleId = battleId, battleType = battleType, replay = replay };
		}
	}
}
