/// <summary>
/// A part of the session that the session runs each frame (Update, in the order they were added)
/// and disposes of together when it ends.
/// </summary>
public interface ISessionManaged
{
	void Update();
	void Dispose();
}
