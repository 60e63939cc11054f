/// <summary>
/// Logger channel names of the tile world simulation.
/// </summary>
public static class Tile
{
	public const string Tileworld = "tileworld";
}
