namespace com.torvinex.wolf.config
{
	/// <summary>
	/// The kind of battle a replay or result belongs to.
	/// </summary>
	public enum BattleType : int
	{
		BTUnknown = 0,
		BTCampaign = 1,
		BTPvP = 2,
		BTWar = 3,
	}
}
