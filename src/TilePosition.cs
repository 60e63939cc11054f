/// <summary>
/// A tile coordinate of the world grid.
/// </summary>
public struct TilePosition
{
	public int x;
	public int y;

	public TilePosition(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public override string ToString()
	{
		return "(" + x + "," + y + ")";
	}
}
