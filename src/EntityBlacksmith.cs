using UnityEngine;

/// <summary>
/// The home base's troop upgrade building. Where the world shows overlays, its view gets the
/// blacksmith's marker.
/// </summary>
public class EntityBlacksmith : EntityComponent
{
	private BlacksmithOverlay overlay;

	public override void PopulateViewComponents(GameObject go)
	{
		base.PopulateViewComponents(go);
		if (overlay == null && World != null && World.Setup.ShowUIOverlays)
		{
			overlay = BlacksmithOverlay.Create(Entity);
		}
	}
}
