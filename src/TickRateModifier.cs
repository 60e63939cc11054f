/// <summary>
/// Reasons the world view runs the game faster or slower; each keeps its own rate.
/// </summary>
public enum TickRateModifier
{
	TechniqueTap,
}
