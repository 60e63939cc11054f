/// <summary>
/// Mana a building holds. While it stands, its mana counts for its owner.
/// </summary>
public class ManaStorage : EntityComponent
{
	public int Mana { get; private set; }

	public ManaStorage(int mana)
	{
		Mana = mana;
	}
}
