using UnityEngine;

/// <summary>
/// Shows the mana the attacker has for its troops' techniques, out of what the defender's
/// buildings can still give. When the battle is not won by destroying the castle, the bar stays
/// hidden.
/// </summary>
public class BattleManaBar : MonoBehaviour
{
	public UILabel ManaLabel;
	public UIProgressBar ManaFill;

	/// <summary>
	/// Whether destroying the castle wins the battle.
	/// </summary>
	public bool WinFromCastleDestroy = true;

	private TileWorld world;

	public void Populate(TileWorld world)
	{
		this.world = world;
		Refresh();
	}

	private void Update()
	{
		Refresh();
	}

	private void Refresh()
	{
		if (world == null || world.AttackerState == null)
		{
			return;
		}
		int mana = world.AttackerState.Mana;
		int available = mana + world.DefensiveOwner.BuildingsMana;
		if (ManaLabel != null)
		{
			ManaLabel.text = StringUtils.AddCommasToNumber(mana);
		}
		if (ManaFill != null)
		{
			ManaFill.value = available > 0 ? mana / (float)available : 0f;
		}
		GameObjectUtils.SetActiveIfExists(ManaFill != null ? ManaFill.gameObject : null, WinFromCastleDestroy);
	}
}
