/*
 * Confirms the player's faction. CreateAndEnqueue returns null when there is no profile or no
 * faction. Otherwise it queues a command whose swap flag is set when the chosen faction differs
 * from the current one.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;


namespace comms
{
	internal class ConfirmFactionCommand : WolfServiceCommand
	{
		private bool swap;

		public static ConfirmFactionCommand CreateAndEnqueue(FactionConfig faction)
		{
			if (!Session.HasProfile)
			{
				return null;
			}

			UserProfile profile = Session.Instance.Profile;
			PlayerFaction factionInfo = profile.Faction;
			if (!factionInfo.HasFaction())
			{
				Logger.Error(LogFilter.UNKNOWN, "Cannot confirm faction, user has no faction");
				return null;
			}

			ConfirmFactionCommand cmd = new ConfirmFactionCommand { swap = factionInfo.Faction != faction };
			Session.Instance.Network.Enqueue(cmd);

			return cmd;
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.confirmFaction = new ReqConfirmFaction { swap = swap };

			UserProfile profile = Session.Instance.Profile;
			// On swap, the player moves to the current faction's rival, and the troops are
			// replaced by that rival's seeded troops. Either way, the faction-confirmed switch is
			// set.
			if (swap)
			{
				PlayerFaction factionInfo = profile.Faction;
				factionInfo.SetFaction(factionInfo.Faction.rivalFaction);

				profile.Troops.SetNewTroops( factionInfo.Faction.seededTroops, true , 1);
			}

			profile.Info.SetSwitch("faction-confirmed", true, false);
		}
	}
}
