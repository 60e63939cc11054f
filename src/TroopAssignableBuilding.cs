using com.torvinex.wolf.config;

/// <summary>
/// An outpost building that a troop can be assigned to. Until an assignment is made here, it holds
/// the troop its owner's profile assigns to it.
/// </summary>
public class TroopAssignableBuilding : EntityComponent
{
	private TroopTemplate assignedTroop;
	private bool assignedHere;

	public TroopTemplate GetAssignedTroop()
	{
		if (!assignedHere && Owner != null && Owner.PlayerInfo != null && Owner.PlayerInfo.Profile != null && Owner.PlayerInfo.Profile.Troops != null)
		{
			return Owner.PlayerInfo.Profile.Troops.GetTroopAssignedToBuilding(this);
		}
		return assignedTroop;
	}

	/// <summary>
	/// Assigns troop (null to empty the outpost) and tells the owner.
	/// </summary>
	public void SetAssignedTroop(TroopTemplate troop)
	{
		assignedTroop = troop;
		assignedHere = true;
		if (Owner != null)
		{
			Owner.NotifyOutpostUpdated(this);
		}
	}
}
