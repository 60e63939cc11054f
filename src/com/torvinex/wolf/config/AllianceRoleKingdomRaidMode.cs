namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Whether holders of an alliance role may raid from the kingdom map.
	/// </summary>
	public enum AllianceRoleKingdomRaidMode : int
	{
		AllowOnRaidMap = 0,
	}
}
