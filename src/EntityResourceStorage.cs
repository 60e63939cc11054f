/// <summary>
/// Resources stored in a building: its share of its owner's resources at home, or what an attacker
/// can raid from it in battle.
/// </summary>
public class EntityResourceStorage : EntityComponent
{
	public readonly StoredResources Resources = new StoredResources();
}
