/// <summary>
/// Where the saving of a finished battle's result stands.
/// </summary>
public enum BattleSaveState
{
	NotSaved,
	Saving,
	Saved,
}
