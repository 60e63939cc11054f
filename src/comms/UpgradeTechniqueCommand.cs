/*
 * Applies one technique step to a troop for each spark path given, in the order of the list. Each
 * step adds that step's costs into per-type totals. It also takes one chunk from the spark's
 * owning troop and applies the step, and the request carries the spark ids and the summed costs.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	/// <summary>
	/// Advances a troop's technique one step for each spark chunk given, taking the chunk from the
	/// troop of its upgrade path and paying the step's costs. Callers check the costs first.
	/// </summary>
	public class UpgradeTechniqueCommand : WolfServiceCommand
	{
		private TroopLevelTO troopLevel;
		private List<TroopUpgradePath> sparks;

		public static UpgradeTechniqueCommand CreateAndEnqueue(TroopLevelTO troopLevel, List<TroopUpgradePath> sparks)
		{
			var command = new UpgradeTechniqueCommand();
			command.troopLevel = troopLevel;
			// Copied so later changes to the caller's list do not change what is applied when the
			// request is built.
			command.sparks = new List<TroopUpgradePath>(sparks);
			Session.Instance.Network.Enqueue(command);
			return command;
		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();

			PlayerTroops troops = Session.Instance.Profile.Troops;
			var costs = new List<Resource>();
			var sparkIds = new List<string>();
			foreach (TroopUpgradePath spark in sparks)
			{
				// Read before ApplyUpgradeTechnique, so each step is costed at the level it starts
				// from. If the first step returns 100 of a type and the second returns 150, costs
				// holds one entry of 250.
				foreach (Resource cost in troops.GetCostApplyUpgradeTechnique(troopLevel))
				{
					Resource total = costs.Find(c => c.type == cost.type);
					if (total == null)
					{
						// A new resource is used so that the += below never changes the one the
						// troops returned.
						costs.Add(ConfigUtils.CreateResource(cost.type, cost.amount));
					}
					else
					{
						total.amount += cost.amount;
					}
				}

				TroopLevelTO sparkOwner = troops.GetTroopLevelByUpgradePathId(spark.id);
				// A path with no owner still goes into the request; only the chunk count is
				// skipped.
				if (sparkOwner != null)
				{
					sparkOwner.sparkChunkCount--;
				}
				sparkIds.Add(spark.id);

				troops.ApplyUpgradeTechnique(troopLevel);
			}

			req.upgradeTechnique = new ReqUpgradeTechnique()
			{
				troopId = troopLevel.troopId,
				sparkUpgradePathIds = sparkIds.ToArray(),
				costs = costs.ToArray(),
			};
		}
	}
}
