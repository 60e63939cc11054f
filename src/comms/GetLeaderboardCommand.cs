using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// Asks for one page of a leaderboard: Count items from rank Offset on. The page comes in
	/// resp.leaderboard.
	/// </summary>
	public class GetLeaderboardCommand : WolfServiceCommand
	{
		public LeaderboardType Type;
		public int Offset;
		public int Count;

		protected override void Execute(WolfServiceReq req)
		{
			req.leaderboard = new ReqLeaderboard {
				type = Type,
				offset = Offset,
				count = Count,
			};
		}
	}
}
