/// <summary>
/// A wall wider than one tile. Its footprint takes all its tiles, so a troop reaching any of them
/// reaches the wall.
/// </summary>
public class EntityLargeWall : EntityComponent
{
}
