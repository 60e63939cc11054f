/// <summary>
/// A building that produces a resource over time (its template's production per second).
/// </summary>
public class ProductionEntity : EntityComponent
{
}
