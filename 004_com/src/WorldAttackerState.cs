/// <summary>
/// What the attacker of a battle world has left to fight with (troops, mana, boosts). The battle
/// setups add it; a peaceful world has none.
/// </summary>
public class WorldAttackerState : TileWorldComponent
{
}
