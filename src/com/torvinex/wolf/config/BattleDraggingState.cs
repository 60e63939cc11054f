namespace com.torvinex.wolf.config
{
	/// <summary>
	/// What the player is dragging during a battle. AnyDraggingState matches every state in a
	/// context test.
	/// </summary>
	public enum BattleDraggingState : int
	{
		AnyDraggingState = 0,
		NotDragging = 1,
		DraggingTroopDeploy = 2,
		DraggingBoostDeploy = 3,
		SpellDragging = 4,
		SpaceShipDragging = 5,
	}
}
