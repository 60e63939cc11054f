using UnityEngine;

/// <summary>
/// Base of the HUD parts that work on the world being shown: World is the primary world.
/// </summary>
public abstract class WorldDependent : MonoBehaviour
{
	public TileWorld World
	{
		get { return TileWorld.Primary; }
	}
}
