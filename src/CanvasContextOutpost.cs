/*
 * Opens the troop selector for the selected outpost and queues an assign command with the troop
 * the player picks.
 */
using UnityEngine;

public class CanvasContextOutpost : CanvasContextUpgrade
{
	public void AssignTroopClicked()
	{
		TroopAssignableBuilding outpost = CurrentEntity.FindComponent<TroopAssignableBuilding>();
		TroopSelectorGrid.ShowForTroopOutpost(troop => comms.AssignTroopToBuildingCommand.Enqueue(outpost, troop), outpost.GetAssignedTroop(), outpost);
	}
}
