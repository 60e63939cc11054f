using UnityEngine;

/// <summary>
/// HUD shown while visiting another player's base: the visited player's name and a button to
/// leave, which ends the visit.
/// </summary>
public class VisitHud : BaseHudUi
{
	public UILabel NameLabel;

	public static VisitHud Show()
	{
		GameObject prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.visitHud) as GameObject;
		return RootUI.AddPrefab<VisitHud>(prefab);
	}

	private void Start()
	{
		TileWorld world = TileWorld.Primary;
		if (NameLabel != null && world != null && world.Setup.Defender != null)
		{
			NameLabel.text = world.Setup.Defender.Name;
		}
	}

	public void ExitClicked()
	{
		TileWorld world = TileWorld.Primary;
		if (world != null && world.WorldSession != null)
		{
			world.WorldSession.OnEndOfSession();
		}
	}
}
