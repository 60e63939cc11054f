/// <summary>
/// Marks a building whose stored resources an attacker can take; it lasts for good.
/// </summary>
public class ResourceStealableEffect : EntityEffect
{
	public ResourceStealableEffect() : base(null)
	{
	}
}
