namespace com.torvinex.wolf.config
{
	/// <summary>
	/// The role a building plays in the home base.
	/// </summary>
	public enum BuildingType : int
	{
		UnknownBuildingType = 0,
		Castle = 1,
		Mine = 2,
		Storage = 3,
		Shuttle = 4,
		SpaceBridge = 5,
		TroopOutpost = 6,
		TroopUpgrade = 7,
	}
}
