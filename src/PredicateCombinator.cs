using System.Collections.Generic;

/// <summary>
/// Predicates joined by AND (all hold; an empty AND holds), OR (one holds; an empty OR does not)
/// or NOT (the one part fails). A combinator with a fail text tells the player that text;
/// otherwise it tells the first failing part's message.
/// </summary>
public class PredicateCombinator : BasePredicate
{
	enum Kind
	{
		And,
		Or,
		Not,
	}

	readonly Kind kind;
	readonly List<BasePredicate> parts;
	readonly string failText;

	PredicateCombinator(Kind kind, IEnumerable<BasePredicate> parts, string failText)
	{
		this.kind = kind;
		this.parts = new List<BasePredicate>();
		foreach (var part in parts) {
			if (part != null) {
				this.parts.Add(part);
			}
		}
		this.failText = failText;
	}

	public static PredicateCombinator CreateAnd(IEnumerable<BasePredicate> parts, string failText = null)
	{
		return new PredicateCombinator(Kind.And, parts, failText);
	}

	public static PredicateCombinator CreateOr(IEnumerable<BasePredicate> parts, string failText = null)
	{
		return new PredicateCombinator(Kind.Or, parts, failText);
	}

	public static PredicateCombinator CreateNot(BasePredicate part, string failText = null)
	{
		return new PredicateCombinator(Kind.Not, new[] { part }, failText);
	}

	public override bool Evaluate(RequirementContext context)
	{
		switch (kind) {
		case Kind.Or:
			return parts.Exists(p => p.Evaluate(context));
		case Kind.Not:
			return parts.Count > 0 && !parts[0].Evaluate(context);
		default:
			return parts.TrueForAll(p => p.Evaluate(context));
		}
	}

	/// <summary>
	/// An AND or OR that fails reports its failing parts (so a cost inside stays a cost); a NOT
	/// that fails, or a combinator with its own fail text, reports itself.
	/// </summary>
	public override void CollectFailures(RequirementContext context, List<BasePredicate> failures)
	{
		if (Evaluate(context)) {
			return;
		}
		if (kind == Kind.Not || !string.IsNullOrEmpty(failText)) {
			failures.Add(this);
			return;
		}
		foreach (var part in parts) {
			part.CollectFailures(context, failures);
		}
	}

	/// <summary>
	/// The goal of the first part that names one.
	/// </summary>
	public override int GetGoalProgress()
	{
		foreach (var part in parts) {
			int goal = part.GetGoalProgress();
			if (goal != 0) {
				return goal;
			}
		}
		return 0;
	}

	public override string GetShortMessage(RequirementContext context)
	{
		if (!string.IsNullOrEmpty(failText)) {
			return Lang.Tran(failText);
		}
		var failures = new List<BasePredicate>();
		if (kind == Kind.Not) {
			return Lang.Tran("requirement-not-met", "Requirement not met");
		}
		foreach (var part in parts) {
			part.CollectFailures(context, failures);
		}
		return failures.Count > 0 ? failures[0].GetShortMessage(context) : string.Empty;
	}
}
