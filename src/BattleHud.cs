using UnityEngine;

/// <summary>
/// HUD of a battle the player fights: the shared battle HUD (timer, loot bars, retreat) with the
/// deploy bar its view carries. The battle world sessions show it.
/// </summary>
public class BattleHud : BaseBattleHud
{
	public static BattleHud Show()
	{
		GameObject prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.battleHud) as GameObject;
		return RootUI.AddPrefab<BattleHud>(prefab);
	}

	public override string GetExitText()
	{
		return Lang.Tran("question-retreat-battle", "Retreat from battle?");
	}

	public override string GetExitButtonText()
	{
		return Lang.Tran("button-retreat-battle", "Retreat");
	}
}
