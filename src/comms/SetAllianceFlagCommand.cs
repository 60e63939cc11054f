using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// Gives the player's alliance a new flag. The flag changes here when the request is built, so
	/// every emblem of the alliance shows it at once.
	/// </summary>
	public class SetAllianceFlagCommand : WolfServiceCommand
	{
		private AllianceFlag flag;

		public static void CreateAndEnqueue(AllianceFlag flag)
		{
			SetAllianceFlagCommand cmd = new SetAllianceFlagCommand {
				flag = flag,
			};
			Session.Instance.Network.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.setAllianceFlag = new ReqSetAllianceFlag {
				flag = flag,
			};

			Alliance alliance = Session.Instance.MyAlliance;
			if (alliance != null) {
				alliance.Info.Flag = flag;
			}
		}
	}
}
