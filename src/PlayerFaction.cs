using com.torvinex.wolf.config;

/// <summary>
/// The faction a player fights for; none until the player has chosen.
/// </summary>
public class PlayerFaction
{
	public FactionConfig Faction { get; private set; }

	public PlayerFaction(FactionConfig faction = null)
	{
		Faction = faction;
	}

	public bool HasFaction()
	{
		return Faction != null;
	}

	public void SetFaction(FactionConfig faction)
	{
		Faction = faction;
	}
}
