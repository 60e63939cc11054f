/// <summary>
/// Shows the primary world's deployable tiles as an asset laid over the ground; it follows the
/// world's deployability map and redraws when it changes, as the grid does.
/// </summary>
public class WorldDeployabilityAsset : WorldDeployabilityGrid
{
}
