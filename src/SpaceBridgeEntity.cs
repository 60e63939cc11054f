/// <summary>
/// The home base's space bridge.
/// </summary>
public class SpaceBridgeEntity : EntityComponent
{
}
