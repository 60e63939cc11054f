/// <summary>
/// Something that holds a draggable troop, a slot for one: a troop dragged out of it and dropped
/// elsewhere is either swapped with the troop of the slot it lands on or handed back to it.
/// </summary>
public interface ITroopContainer
{
	/// <summary>
	/// Takes the draggable back as the one it holds; troopActive false keeps it hidden.
	/// </summary>
	void ReclaimDraggableTroop(BaseDraggableTroop draggableTroop, bool troopActive);

	/// <summary>
	/// Exchanges troops with the other container; false when the two cannot swap.
	/// </summary>
	bool TrySwapWith(ITroopContainer otherTroopContainer);
}
