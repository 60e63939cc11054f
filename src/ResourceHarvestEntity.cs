/// <summary>
/// On the home base, a producing building whose output the player harvests.
/// </summary>
public class ResourceHarvestEntity : EntityComponent
{
}
