using com.torvinex.wolf.config;

/// <summary>
/// How strong a player's base is, for analytics and matchmaking: the defensive power is the sum
/// of the defensive values of the owner's buildings, the offensive power the sum of the
/// offensive power of the owner's troops standing in the base.
/// </summary>
public static class PowerLevel
{
	public static float GetDefensivePower(TileWorld world)
	{
		float power = 0f;
		foreach (TileEntity entity in world.Entities.Entities)
		{
			BuildingTemplate building = entity.TemplateAsBuilding;
			if (building != null && entity.Owner == world.DefensiveOwner && !entity.IsRemoved)
			{
				power += building.defensiveValue;
			}
		}
		return power;
	}

	public static float GetOffensivePower(TileWorld world)
	{
		float power = 0f;
		foreach (TileEntity entity in world.Entities.Entities)
		{
			TroopTemplate troop = entity.TemplateAsTroop;
			if (troop != null && entity.Owner == world.DefensiveOwner && !entity.IsRemoved)
			{
				power += TroopUtils.GetTroopPower(troop);
			}
		}
		return power;
	}
}
