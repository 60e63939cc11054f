/// <summary>
/// Source of the player inputs a battle world runs on (the player's touches, or a recording).
/// The battle setups add one; a peaceful world has none.
/// </summary>
public abstract class InputProvider : TileWorldComponent
{
}
