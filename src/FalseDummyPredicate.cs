using System;

/// <summary>
/// A predicate that never holds, carrying the message to show for it (e.g. an item that is in its
/// cooldown). Acting on it tells the player the message.
/// </summary>
public class FalseDummyPredicate : BasePredicate
{
	readonly string message;

	public FalseDummyPredicate(string message)
	{
		this.message = message;
	}

	public override bool Evaluate(RequirementContext context)
	{
		return false;
	}

	public override string GetShortMessage(RequirementContext context)
	{
		return message;
	}
}
