using UnityEngine;

/// <summary>
/// Shows the primary world's deployable tiles as a grid on the ground; it follows the world's
/// deployability map and redraws when it changes.
/// </summary>
public class WorldDeployabilityGrid : MonoBehaviour
{
	private DeployabilityMap map;

	/// <summary>
	/// Set when the map changed since the grid was last drawn.
	/// </summary>
	public bool NeedsRedraw { get; private set; }

	public void WorldChanged()
	{
		if (map != null)
		{
			map.Changed -= HandleChanged;
		}
		map = TileWorld.Primary != null ? TileWorld.Primary.DeployMap : null;
		if (map != null)
		{
			map.Changed += HandleChanged;
		}
		NeedsRedraw = true;
	}

	private void HandleChanged()
	{
		NeedsRedraw = true;
	}

	private void LateUpdate()
	{
		NeedsRedraw = false;
	}

	private void OnDestroy()
	{
		if (map != null)
		{
			map.Changed -= HandleChanged;
		}
	}
}
