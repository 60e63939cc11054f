/// <summary>
/// A prompt that an action sequence has put up for the player (a tutorial hint, a dialogue).
/// </summary>
public interface IActionPrompt
{
	/// <summary>
	/// Whether troops may not be deployed while it is up.
	/// </summary>
	bool BlocksDeployment();
}
