/// <summary>
/// Guards the deterministic simulation: work that must be replayed the same way (such as casting
/// effects) only happens while the world runs inside its engine, that is while it is being built
/// or ticked; outside of that, determinism is paused.
/// </summary>
public class WorldDeterminism : TileWorldComponent
{
	public bool Paused
	{
		get { return World == null || !World.WithinEngine; }
	}
}
