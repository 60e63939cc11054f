using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Sends the server inputs a running battle against another player applied, so a battle left
	/// mid-way can be resumed from them.
	/// </summary>
	public class RecordOngoingBattleInput : WolfServiceCommand
	{
		private string battleId;
		private BattleType battleType;
		private PlayerInputTO[] inputs;

		public static void CreateAndEnqueue(string battleId, BattleType battleType, IEnumerable<PlayerInputTO> inputs)
		{
			// The inputs are taken now; the sequence given may be a lazy view of a list that changes.
			Session.Instance.Network.Enqueue(new RecordOngoingBattleInput { battleId = battleId, battleType = battleType, inputs = inputs.ToArray() });
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.recordOngoingBattleInput = new ReqRecordOngoingBattleInput { battleId = battleId, battleType = battleType, inputs = inputs };
		}
	}
}
