using com.torvinex.wolf.commands;

/// <summary>
/// What a caller of the coroutine WolfServiceCommand.Execute waits on: Finished with a Response,
/// or Offline when the command could not reach the server (mocked comms count as offline).
/// </summary>
public class WolfServiceResult
{
	public WolfServiceResp Response { get; internal set; }

	public bool Finished { get; internal set; }

	public bool Offline { get; internal set; }
}
