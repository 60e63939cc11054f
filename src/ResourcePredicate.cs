using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using comms;

/// <summary>
/// A cost: the player holds at least the amount of the resource. Acting on a shortfall offers to
/// buy the missing amount with premium currency (for resources that can be bought so), at the
/// rate the resource's config gives for that amount.
/// </summary>
public class ResourcePredicate : BasePredicate
{
	public readonly Resource Cost;

	ResourcePredicate(Resource cost)
	{
		Cost = cost;
	}

	/// <summary>
	/// Null for no cost (a null resource or an amount of 0 or less).
	/// </summary>
	public static ResourcePredicate Create(Resource cost)
	{
		if (cost == null || cost.amount <= 0 || cost.type == ResourceType.NA) {
			return null;
		}
		return new ResourcePredicate(cost);
	}

	/// <summary>
	/// Every cost in the list, joined by AND.
	/// </summary>
	public static BasePredicate Create(IEnumerable<Resource> costs)
	{
		var parts = new List<BasePredicate>();
		if (costs != null) {
			foreach (var cost in costs) {
				var part = Create(cost);
				if (part != null) {
					parts.Add(part);
				}
			}
		}
		return PredicateCombinator.CreateAnd(parts);
	}

	public override bool IsCostRelated
	{
		get { return true; }
	}

	public override bool Evaluate(RequirementContext context)
	{
		return Missing(context) <= 0;
	}

	/// <summary>
	/// How much of the resource the player lacks (0 or less when there is enough).
	/// </summary>
	public int Missing(RequirementContext context)
	{
		if (context == null || context.Profile == null) {
			return Cost.amount;
		}
		return Cost.amount - context.Profile.Resources.Get(Cost.type);
	}

	public override int GetGoalProgress()
	{
		return Cost.amount;
	}

	public override string GetShortMessage(RequirementContext context)
	{
		return Lang.Tran("requirement-resource", new Dictionary<string, string> {
			{ "resource", WolfLang.GetName(Cost.type) },
			{ "amount", StringUtils.AddCommasToNumber(Math.Max(0, Missing(context))) },
		}, "You need [amount] more [resource]");
	}

	public override void Act(RequirementContext context, Action<RequirementActionResult> callback)
	{
		int missing = Missing(context);
		if (missing <= 0) {
			Report(callback, RequirementActionResult.Met);
			return;
		}
		if (context == null || context.Profile == null || Cost.type == ResourceType.Premium || !ConfigUtils.CanBeTransferedFromPremium(Cost.type)) {
			BasicDialog.Show(GetShortMessage(context));
			Report(callback, RequirementActionResult.NotMet);
			return;
		}

		UserProfile profile = context.Profile;
		Resource shortfall = ConfigUtils.CreateResource(Cost.type, missing);
		Resource price = ConfigUtils.CreateResource(ResourceType.Premium, GetPremiumCost(Cost.type, missing));
		string question = Lang.Tran("requirement-buy-missing", new Dictionary<string, string> {
			{ "missing", WolfLang.String(shortfall.type, shortfall.amount) },
			{ "price", WolfLang.String(price.type, price.amount) },
		}, "You need [missing] more. Buy them for [price]?");

		BasicDialog.Show(question, new Dictionary<string, Action> {
			{ Lang.Tran("yes", "Yes"), () => {
				if (profile.Resources.Get(ResourceType.Premium) < price.amount) {
					BasicDialog.Show(Lang.Tran("requirement-premium", "resource", WolfLang.GetName(ResourceType.Premium), "You do not have enough [resource]"));
					Report(callback, RequirementActionResult.NotMet);
					return;
				}
				BuyResourceCommand.CreateAndEnqueue(shortfall, price);
				Report(callback, RequirementActionResult.Met);
			} },
			{ Lang.Tran("no", "No"), () => Report(callback, RequirementActionResult.CancelledByPlayer) },
		});
	}

	/// <summary>
	/// The premium price of an amount of a resource: the resource's cost lookups give how much of
	/// it one premium unit buys, by the amount bought (the lookup with the highest fromAmount not
	/// above the amount); without lookups the price is costToBuyBase plus costToBuyCo per unit,
	/// and without either one premium unit per unit. The price is rounded up and at least 1.
	/// </summary>
	public static int GetPremiumCost(ResourceType type, int amount)
	{
		ResourceTemplate template = ConfigUtils.GetResourceTemplateByType(type);
		double price = amount;
		if (template != null) {
			ResourceCostLookup best = null;
			foreach (var lookup in template.costLookups) {
				if (lookup != null && lookup.currencyPerDiamond > 0 && lookup.fromAmount <= (ulong)Math.Max(0, amount) && (best == null || lookup.fromAmount > best.fromAmount)) {
					best = lookup;
				}
			}
			if (best != null) {
				price = (double)amount / best.currencyPerDiamond;
			} else if (template.costToBuyBase > 0f || template.costToBuyCo > 0f) {
				price = template.costToBuyBase + template.costToBuyCo * amount;
			}
		}
		return Math.Max(1, (int)Math.Ceiling(price));
	}
}
