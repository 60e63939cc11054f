using System;

/// <summary>
/// A prompt that an action sequence has put up for the player (a tutorial hint, a dialogue).
/// </summary>
public interface IActionPrompt
{
	/// <summary>
	/// Whether troops may not be deployed while it is up.
	/// </summary>
	bool BlocksDeployment();

	/// <summary>
	/// False once the prompt's object is gone.
	/// </summary>
	bool IsValid();

	/// <summary>
	/// Whether the prompt is closed when the tutorial's context is evaluated again.
	/// </summary>
	bool GetsClosedByContextInvalidation();

	bool IsClosed();

	void Close();
}
