using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// Pays to donate to an alliance project again before the cooldown is over. The cost is spent
	/// and the player's cooldown ended here when the request is built.
	/// </summary>
	public class PayToSkipAllianceProjectCooldownCommand : WolfServiceCommand
	{
		private AllianceProjectTemplate template;
		private Resource cost;
		private int cooldownSeconds;

		public static void CreateAndEnqueue(AllianceProjectTemplate template, Resource cost, int cooldownSeconds)
		{
			PayToSkipAllianceProjectCooldownCommand cmd = new PayToSkipAllianceProjectCooldownCommand {
				template = template,
				cost = cost,
				cooldownSeconds = cooldownSeconds,
			};
			Session.Instance.Network.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.payToSkipAllianceProjectCooldown = new ReqPayToSkipAllianceProjectCooldown {
				projectTemplateId = template.id,
				cost = cost,
				cooldownSeconds = cooldownSeconds,
			};

			UserProfile profile = Session.Instance.Profile;
			if (cost != null && cost.amount > 0) {
				profile.Resources.Spend(cost.type, cost.amount);
			}
			if (profile.Alliance != null) {
				profile.Alliance.Projects.FindOrCreateStateByTemplateId(template.id).SkipMyCooldown(cooldownSeconds);
			}
		}
	}
}
