/// <summary>
/// The home base's troop upgrade building.
/// </summary>
public class EntityBlacksmith : EntityComponent
{
}
