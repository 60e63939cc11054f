/// <summary>
/// Lets the world editor select the entity.
/// </summary>
public class EntitySelectable : EntityComponent
{
}
