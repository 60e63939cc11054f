/// <summary>
/// A building that provides builder drones; the drone controller sends them out from it.
/// </summary>
public class DronePadEntity : EntityComponent
{
}
