using System;
using com.torvinex.wolf.config;

/// <summary>
/// What the simulation asks of the display: which HUD the world shows and whether it is visible.
/// The view's WorldDisplayBridgeHandler carries it out; the state stays here, so a view that comes
/// later still gets it.
/// </summary>
public class WorldDisplayBridge : TileWorldComponent
{
	public HudType Hud { get; private set; }
	public bool HudVisible { get; private set; }
	public bool HudAnimated { get; private set; }

	public event Action<WorldDisplayBridge> HudChanged;

	public void SetHud(HudType type, bool visible, bool animated = false)
	{
		Hud = type;
		HudVisible = visible;
		HudAnimated = animated;
		if (HudChanged != null)
		{
			HudChanged(this);
		}
	}
}
