/// <summary>
/// A log target that Logger forwards every message to. The channel variants carry the channel name
/// given by the caller; ErrorCh carries an error code, -1 when the caller gave none.
/// </summary>
public interface Loggable
{
	void Init();

	void Log(params object[] objects);
	void Debug(params object[] objects);
	void Warn(params object[] objects);
	void Info(params object[] objects);
	void Error(int errorCode, params object[] objects);

	void LogCh(string channel, params object[] objects);
	void DebugCh(string channel, params object[] objects);
	void InfoCh(string channel, params object[] objects);
	void WarnCh(string channel, params object[] objects);
	void ErrorCh(string channel, int errorCode, params object[] objects);
}
