/// <summary>
/// The badges ("roosters") the interface keeps per player: counts of new things, and the times a
/// screen was last looked at, against which new things are counted.
/// </summary>
public enum RoosterType
{
	InventoryViewTime,
	LogViewTime,
	TroopsViewTime,
	TroopsAvailableCount,
}
