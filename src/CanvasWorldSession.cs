using System.Collections;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Session of the player's home base. The base is changed from the UI outside the engine's ticks,
/// so it keeps no battle validation log. Once the view is loaded it gets the home HUD and the home
/// music, and on arrival the camera comes to the castle.
/// </summary>
public class CanvasWorldSession : WorldSessionTyped<CanvasWorldSetup>
{
	public CanvasWorldSession()
	{
		CanRecordLogs = false;
	}

	public override IEnumerator OnAfterWorldViewLoaded(WorldView worldView)
	{
		worldView.HudUi = CanvasHud.Load();
		World.DisplayBridge.SetHud(HudType.Selectable, true);
		Sound.SwitchMusic(Sound.Music.Canvas);
		yield break;
	}

	public override IEnumerator OnWorldViewArrival(WorldView worldView, SceneFlightPlan flightPlan)
	{
		TileEntity castle = World.DefensiveOwner != null ? World.DefensiveOwner.Castle : null;
		if (castle != null && worldView && worldView.Camera)
		{
			Vector3 pos = castle.CenterPosition;
			worldView.Camera.HardPanToPosition(pos.x, pos.y, 0);
		}
		yield break;
	}
}
