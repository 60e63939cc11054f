/// <summary>
/// How a contest's new state reached the client: Live while playing (pushed by the server), AtSync
/// with the login sync or an answer to a request.
/// </summary>
public enum ContestStateUpdatePeriod
{
	Live,
	AtSync,
}
