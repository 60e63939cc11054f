namespace com.torvinex.wolf.config
{
	/// <summary>
	/// How hard an ability hits a troop, for the reaction the target troop plays; abilities that
	/// draw no reaction are NotApplicable.
	/// </summary>
	public enum TroopAttackType : int
	{
		NotApplicable = 0,
		Low = 1,
		Medium = 2,
		High = 3,
	}
}
