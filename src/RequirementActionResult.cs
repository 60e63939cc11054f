/// <summary>
/// How acting on a requirement ended: met (at once, or after the player bought what was missing),
/// not met, or cancelled by the player.
/// </summary>
public class RequirementActionResult
{
	public static readonly RequirementActionResult Met = new RequirementActionResult(true, false);
	public static readonly RequirementActionResult NotMet = new RequirementActionResult(false, false);
	public static readonly RequirementActionResult CancelledByPlayer = new RequirementActionResult(false, true);

	public readonly bool Success;
	public readonly bool Cancelled;

	RequirementActionResult(bool success, bool cancelled)
	{
		Success = success;
		Cancelled = cancelled;
	}

	public override string ToString()
	{
		return Success ? "Met" : (Cancelled ? "Cancelled" : "NotMet");
	}
}
