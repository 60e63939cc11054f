namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Which side an ability is aimed at.
	/// </summary>
	public enum AbilityTargets : int
	{
		Enemy = 0,
		Ally = 1,
	}
}
