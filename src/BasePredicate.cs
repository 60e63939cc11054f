using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// A condition on the player's situation (a RequirementContext). It tells whether it holds, which
/// of its parts fail, what to tell the player about a failure, and how to act on it: by default
/// acting only tells the player why it is not met, while a cost can be made up for by buying what
/// is missing. Config requirements become predicates through Create, or implicitly.
/// </summary>
public abstract class BasePredicate : IRequirementFailure
{
	public abstract bool Evaluate(RequirementContext context);

	/// <summary>
	/// Adds the parts of this predicate that fail for the context, in order.
	/// </summary>
	public virtual void CollectFailures(RequirementContext context, List<BasePredicate> failures)
	{
		if (!Evaluate(context)) {
			failures.Add(this);
		}
	}

	/// <summary>
	/// True for a cost: a failure the player can make up for by buying.
	/// </summary>
	public virtual bool IsCostRelated
	{
		get { return false; }
	}

	/// <summary>
	/// The amount the predicate asks for: a level or count to reach, or a cost; 0 when it names
	/// none.
	/// </summary>
	public virtual int GetGoalProgress()
	{
		return 0;
	}

	/// <summary>
	/// What to tell the player when this predicate fails.
	/// </summary>
	public abstract string GetShortMessage(RequirementContext context);

	/// <summary>
	/// Reports Met when the predicate holds. When only costs fail, each is acted on in turn (the
	/// player may buy what is missing), and the first that is not made up for ends the action with
	/// its result. Any other failure is told to the player and reports NotMet. The callback may be
	/// null.
	/// </summary>
	public virtual void Act(RequirementContext context, Action<RequirementActionResult> callback)
	{
		var failures = new List<BasePredicate>();
		CollectFailures(context, failures);
		if (failures.Count == 0) {
			Report(callback, RequirementActionResult.Met);
			return;
		}
		var blocking = failures.Find(f => !f.IsCostRelated);
		if (blocking != null) {
			BasicDialog.Show(blocking.GetShortMessage(context));
			Report(callback, RequirementActionResult.NotMet);
			return;
		}
		ActOnCosts(failures, 0, context, callback);
	}

	static void ActOnCosts(List<BasePredicate> costs, int index, RequirementContext context, Action<RequirementActionResult> callback)
	{
		if (index >= costs.Count) {
			Report(callback, RequirementActionResult.Met);
			return;
		}
		costs[index].Act(context, result => {
			if (result.Success) {
				ActOnCosts(costs, index + 1, context, callback);
			} else {
				Report(callback, result);
			}
		});
	}

	protected static void Report(Action<RequirementActionResult> callback, RequirementActionResult result)
	{
		if (callback != null) {
			callback(result);
		}
	}

	/// <summary>
	/// The config requirement as a predicate; null for null.
	/// </summary>
	public static BasePredicate Create(RequirementTemplate template)
	{
		if (template == null) {
			return null;
		}
		var combinator = template as RequirementCombinator;
		if (combinator != null) {
			var parts = new List<BasePredicate>();
			foreach (var part in combinator.requirements) {
				if (part != null) {
					parts.Add(Create(part));
				}
			}
			switch (combinator.Operator) {
			case RequirementOperator.Or:
				return PredicateCombinator.CreateOr(parts, combinator.failText);
			case RequirementOperator.Not:
				return PredicateCombinator.CreateNot(PredicateCombinator.CreateAnd(parts), combinator.failText);
			default:
				return PredicateCombinator.CreateAnd(parts, combinator.failText);
			}
		}
		var resource = template as ResourceRequirement;
		if (resource != null) {
			return (BasePredicate)ResourcePredicate.Create(resource.resource) ?? PredicateCombinator.CreateAnd(new BasePredicate[0]);
		}
		return new RequirementTemplatePredicate(template);
	}

	/// <summary>
	/// All of the config requirements as one predicate; null for null.
	/// </summary>
	public static BasePredicate Create(RequirementTemplate[] templates)
	{
		if (templates == null) {
			return null;
		}
		var parts = new List<BasePredicate>();
		foreach (var template in templates) {
			if (template != null) {
				parts.Add(Create(template));
			}
		}
		return PredicateCombinator.CreateAnd(parts);
	}

	public static implicit operator BasePredicate(RequirementTemplate template)
	{
		return Create(template);
	}

	public static implicit operator BasePredicate(RequirementTemplate[] templates)
	{
		return Create(templates);
	}
}
