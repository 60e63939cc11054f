using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// Gives the player a new flag, which the profile takes when the request is built.
	/// </summary>
	public class SetPersonalFlagCommand : WolfServiceCommand
	{
		private PersonalFlag flag;

		public static void CreateAndEnqueue(PersonalFlag flag)
		{
			SetPersonalFlagCommand cmd = new SetPersonalFlagCommand {
				flag = flag,
			};
			Session.Instance.Network.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.setPersonalFlag = new ReqSetPersonalFlag {
				flag = flag,
			};

			UserProfile profile = Session.Instance.Profile;
			profile.Info.SetPersonalFlag(flag);
			if (profile.AllianceMembership != null) {
				profile.AllianceMembership.Flag = flag;
				profile.AllianceMembership.OnChanged();
			}
		}
	}
}
