/// <summary>
/// A projectile entity in flight.
/// </summary>
public class EntityProjectile : EntityComponent
{
}
