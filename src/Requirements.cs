using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Checks and acts on requirements. Eval tells whether a predicate (a config requirement or a list
/// of them converts to one) holds for the player, with its failures; Act goes further: when the
/// failures are only costs the player may buy what is missing, and the callback hears whether the
/// requirement ended up met. A null predicate always holds.
/// </summary>
public static class Requirements
{
	/// <summary>
	/// The outcome of checking a predicate in a context: whether it passed, and the reasons it
	/// gives (what failed; a result made with a reason may pass and still give it).
	/// </summary>
	public class EvalResult
	{
		public readonly RequirementContext Context;
		public readonly bool Passed;
		readonly BasePredicate predicate;
		readonly List<IRequirementFailure> failures = new List<IRequirementFailure>();

		public EvalResult(BasePredicate predicate, RequirementContext context)
		{
			this.predicate = predicate;
			Context = context;
			if (predicate != null) {
				var failed = new List<BasePredicate>();
				predicate.CollectFailures(context, failed);
				failures.AddRange(failed);
			}
			Passed = failures.Count == 0;
		}

		/// <summary>
		/// A result already decided by the caller, in the default context.
		/// </summary>
		public EvalResult(BasePredicate predicate, bool passed)
		{
			this.predicate = predicate;
			Context = CreateDefaultContext();
			Passed = passed;
			if (!passed && predicate != null) {
				failures.Add(predicate);
			}
		}

		/// <summary>
		/// A result decided by the caller, with the reason to show for it.
		/// </summary>
		public EvalResult(IRequirementFailure reason, bool passed)
		{
			Context = CreateDefaultContext();
			Passed = passed;
			if (reason != null) {
				failures.Add(reason);
			}
		}

		/// <summary>
		/// True when it failed and every failure is a cost the player could buy.
		/// </summary>
		public bool IsCostRelatedRequirementOnly()
		{
			return !Passed && failures.Count > 0 && failures.TrueForAll(f => f is BasePredicate && ((BasePredicate)f).IsCostRelated);
		}

		/// <summary>
		/// What to tell the player: the first reason that is not a cost, else the first reason;
		/// empty when there is none.
		/// </summary>
		public string GetShortMessage()
		{
			if (failures.Count == 0) {
				return string.Empty;
			}
			IRequirementFailure shown = failures.Find(f => !(f is BasePredicate) || !((BasePredicate)f).IsCostRelated) ?? failures[0];
			return shown.GetShortMessage(Context);
		}

		/// <summary>
		/// Met at once when it passed; otherwise the predicate acts on its failures, or, for a
		/// result decided by the caller, the player is told the reason.
		/// </summary>
		public void Act(Action<RequirementActionResult> callback)
		{
			if (Passed) {
				if (callback != null) {
					callback(RequirementActionResult.Met);
				}
				return;
			}
			if (predicate != null) {
				predicate.Act(Context, callback);
				return;
			}
			string message = GetShortMessage();
			if (!string.IsNullOrEmpty(message)) {
				BasicDialog.Show(message);
			}
			if (callback != null) {
				callback(RequirementActionResult.NotMet);
			}
		}

		public static implicit operator bool(EvalResult result)
		{
			return result != null && result.Passed;
		}
	}

	/// <summary>
	/// The player's own context: the profile and the game's current client context.
	/// </summary>
	public static RequirementContext CreateDefaultContext()
	{
		var context = new RequirementContext();
		if (Session.Exists && Session.Instance.Context != null) {
			context.ClientContext = Session.Instance.Context.Context;
		}
		return context;
	}

	public static EvalResult Eval(BasePredicate predicate, RequirementContext context = null)
	{
		return new EvalResult(predicate, context ?? CreateDefaultContext());
	}

	/// <summary>
	/// Whether the building in the context's target may be bought or built now.
	/// </summary>
	public static EvalResult EvalBuilding(RequirementContext context)
	{
		var building = context.Target as BuildingTemplate;
		return Eval(GetBuildingPredicate(building, context.Profile, true), context);
	}

	/// <summary>
	/// The requirements of a building: its config requirement, the limit per castle level of its
	/// upgrade path for a building placed anew (one at its first level), and, when asked, its costs.
	/// </summary>
	public static BasePredicate GetBuildingPredicate(BuildingTemplate building, UserProfile profile, bool includeCosts)
	{
		if (building == null) {
			return null;
		}
		var parts = new List<BasePredicate>();
		BasePredicate requirement = building.requirement;
		if (requirement != null) {
			parts.Add(requirement);
		}
		if (building.level <= 1 && building.buildingUpgradePath != null) {
			parts.Add(new BuildingLimitPredicate(building.buildingUpgradePath));
		}
		if (includeCosts) {
			parts.Add(ResourcePredicate.Create(building.costs));
		}
		return PredicateCombinator.CreateAnd(parts);
	}

	/// <summary>
	/// The requirements of a troop level: the player's troop of its upgrade path has the experience
	/// the level needs, and, when asked, its costs.
	/// </summary>
	public static BasePredicate GetTroopPredicate(TroopTemplate troop, UserProfile profile, bool includeCosts)
	{
		if (troop == null) {
			return null;
		}
		var parts = new List<BasePredicate> { new TroopXpPredicate(troop) };
		if (includeCosts) {
			parts.Add(ResourcePredicate.Create(troop.costs));
		}
		return PredicateCombinator.CreateAnd(parts);
	}

	/// <summary>
	/// Acts on a predicate (config requirements convert to one) in the player's own context.
	/// </summary>
	public static void Act(BasePredicate predicate, Action<RequirementActionResult> callback)
	{
		Eval(predicate).Act(callback);
	}

	public static void Act(Resource cost, Action<RequirementActionResult> callback)
	{
		Eval(ResourcePredicate.Create(cost)).Act(callback);
	}

	/// <summary>
	/// Acts on costs handed over as an enumerator of Resources.
	/// </summary>
	public static void Act(System.Collections.IEnumerator costs, Action<RequirementActionResult> callback)
	{
		var list = new List<Resource>();
		while (costs != null && costs.MoveNext()) {
			var cost = costs.Current as Resource;
			if (cost != null) {
				list.Add(cost);
			}
		}
		Eval(ResourcePredicate.Create(list)).Act(callback);
	}

	/// <summary>
	/// Acts on a building's requirements and costs; amount is how many of it are to be placed (one
	/// unless given).
	/// </summary>
	public static void Act(BuildingTemplate building, Action<RequirementActionResult> callback, int amount = 1)
	{
		var context = new RequirementContext(CreateDefaultContext().Profile, building);
		var parts = new List<BasePredicate> { GetBuildingPredicate(building, context.Profile, false) };
		var costs = new List<Resource>();
		foreach (var cost in building.costs) {
			if (cost != null) {
				costs.Add(ConfigUtils.CreateResource(cost.type, cost.amount * amount));
			}
		}
		parts.Add(ResourcePredicate.Create(costs));
		Eval(PredicateCombinator.CreateAnd(parts), context).Act(callback);
	}

	/// <summary>
	/// A new building of the path may be placed: fewer of the path stand in the player's world
	/// than the castle level allows.
	/// </summary>
	class BuildingLimitPredicate : BasePredicate
	{
		readonly BuildingUpgradePath path;

		public BuildingLimitPredicate(BuildingUpgradePath path)
		{
			this.path = path;
		}

		int Limit(RequirementContext context)
		{
			int castleLevel = context != null && context.Profile != null ? context.Profile.CastleLevel : 0;
			return path.maximumPerCastleLevel.ElementAtClamped(castleLevel);
		}

		public override bool Evaluate(RequirementContext context)
		{
			if (context == null || context.Profile == null || path.maximumPerCastleLevel == null || path.maximumPerCastleLevel.Length == 0) {
				return true;
			}
			return TileWorldUtils.CountBuildingsByUpgradePath(context.Profile.World, path.id) < Limit(context);
		}

		public override string GetShortMessage(RequirementContext context)
		{
			return Lang.Tran("requirement-building-limit", "building", Lang.Tran(path.name), "Upgrade your castle to build more [building]");
		}
	}

	/// <summary>
	/// The player's troop of the level's upgrade path has at least the experience the level needs.
	/// </summary>
	class TroopXpPredicate : BasePredicate
	{
		readonly TroopTemplate troop;

		public TroopXpPredicate(TroopTemplate troop)
		{
			this.troop = troop;
		}

		public override bool Evaluate(RequirementContext context)
		{
			if (troop.xpRequired <= 0) {
				return true;
			}
			if (context == null || context.Profile == null) {
				return false;
			}
			var owned = context.Profile.Troops.GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id);
			return owned != null && owned.xp >= troop.xpRequired;
		}

		public override string GetShortMessage(RequirementContext context)
		{
			return Lang.Tran("requirement-troop-xp", "xp", StringUtils.AddCommasToNumber(troop.xpRequired), "Needs [xp] experience");
		}
	}
}
