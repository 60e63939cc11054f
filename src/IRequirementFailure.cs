/// <summary>
/// A reason a requirement check gives, with the text to show the player for it.
/// </summary>
public interface IRequirementFailure
{
	string GetShortMessage(RequirementContext context);
}
