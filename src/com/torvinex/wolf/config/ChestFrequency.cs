namespace com.torvinex.wolf.config
{
	/// <summary>
	/// How rare a chest is; each value picks its own opening sound.
	/// </summary>
	public enum ChestFrequency : int
	{
		Common = 0,
		Uncommon = 1,
		Rare = 2,
	}
}
