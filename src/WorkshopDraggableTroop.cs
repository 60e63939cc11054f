/*
 * Specializes the generic draggable troop for WorkshopUpgradeSlot.
 */
using UnityEngine;

public class WorkshopDraggableTroop : GenericDraggableTroop<WorkshopUpgradeSlot>
{

}
