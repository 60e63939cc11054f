/*
 * Contributes resources to an alliance project without using the queue: Request shows a QuickLoad
 * transition and executes with the caller's callbacks. Execute sends the template id, amount and
 * contribution time, and spends the template's required resource locally.
 */
using System;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;


namespace comms
{
	internal class ContributeToAllianceProjectCommand : WolfServiceCommand
	{
		private Transition.Lock transitionLock;

		private AllianceProjectTemplate template;
		/// <summary>
		/// Used both as the amount in the request and as the quantity spent of
		/// template.resourceRequired.
		/// </summary>
		private int amount;
		private long contributionTime;

		/// <summary>
		/// Runs the request directly with the given callbacks under a QuickLoad lock. The lock is
		/// released after base response or offline handling.
		/// </summary>
		public static void Request(AllianceProjectTemplate template, int amount, long contributionTime, System.Action<WolfServiceResp> onResponse, Action onOffline)
		{
			ContributeToAllianceProjectCommand cmd = new ContributeToAllianceProjectCommand()
			{
				transitionLock = Transition.Show(TransitionType.QuickLoad),
				template = template,
				amount = amount,
				contributionTime = contributionTime,
			};
			cmd.Execute(onResponse, onOffline);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.contributeToAllianceProject = new ReqContributeToAllianceProject() 
			{ 
				amount = amount,
				projectTemplateId = template.id,
				contributionTime = contributionTime
			};

			// Zero or negative amounts are still sent, but nothing is spent.
			if (amount > 0) {
				StoredResources playerResources = Session.Instance.Profile.Resources;
				playerResources.Spend(template.resourceRequired.type, amount);
			}
		}

		internal override void HandleResponse (WolfServiceResp resp)
		{
			base.HandleResponse (resp);
			transitionLock.Release();
		}

		internal override void HandleOffline ()
		{
			base.HandleOffline ();
			transitionLock.Release();
		}
	}
}
