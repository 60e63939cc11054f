using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Sits on the world view and carries out what the world's display bridge asks: the HUD the world
/// session gave the view is shown or hidden as the world says. When the view takes on another
/// world, the previous world's HUD goes.
/// </summary>
public class WorldDisplayBridgeHandler : MonoBehaviour
{
	private TileWorld world;

	public void SetWorld(TileWorld newWorld)
	{
		if (newWorld == world)
		{
			return;
		}
		if (world != null)
		{
			world.DisplayBridge.HudChanged -= HandleHudChanged;
			BaseSceneView view = GetComponent<BaseSceneView>();
			if (view)
			{
				view.HudUi = null;
			}
		}
		world = newWorld;
		if (world != null)
		{
			world.DisplayBridge.HudChanged += HandleHudChanged;
		}
	}

	private void HandleHudChanged(WorldDisplayBridge bridge)
	{
		BaseSceneView view = GetComponent<BaseSceneView>();
		if (view && view.HudUi)
		{
			view.HudUi.SetVisible(bridge.HudVisible && bridge.Hud != HudType.NoHud, bridge.HudAnimated);
		}
	}

	private void OnDestroy()
	{
		if (world != null)
		{
			world.DisplayBridge.HudChanged -= HandleHudChanged;
		}
	}
}
