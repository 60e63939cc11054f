using com.torvinex.wolf.commands;

namespace comms
{
	/// <summary>
	/// Sends the settings of the player's alliance (join policy, motto, message of the day) as they
	/// stand in its Info, where the settings panel has already changed them.
	/// </summary>
	public class UpdateAllianceSettingsCommand : WolfServiceCommand
	{
		public static void CreateAndEnqueue()
		{
			Session.Instance.Network.Enqueue(new UpdateAllianceSettingsCommand());
		}

		/// <summary>
		/// The settings are read when the request is built, so the latest edit is the one sent.
		/// </summary>
		protected override void Execute(WolfServiceReq req)
		{
			AllianceInfo info = Session.Instance.MyAlliance.Info;
			req.updateAllianceSettings = new ReqUpdateAllianceSettings {
				type = info.Type,
				motto = info.Motto ?? string.Empty,
				motd = info.MotD ?? string.Empty,
				motdDate = info.MotdDate == default(System.DateTime) ? 0L : info.MotdDate.DateTimeToUnixMSTimestamp(),
			};
		}
	}
}
