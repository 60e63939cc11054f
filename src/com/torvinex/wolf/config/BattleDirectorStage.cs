namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Progress of a battle as the battle director runs it.
	/// </summary>
	public enum BattleDirectorStage : int
	{
		NotStarted = 0,
		Started = 1,
		Finished = 2,
	}
}
