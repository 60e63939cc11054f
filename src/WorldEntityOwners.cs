using System.Collections.Generic;

/// <summary>
/// The players of a world, one owner per player of the setup, each held by its own player entity.
/// Owner 0 defends, owner 1 attacks.
/// </summary>
public class WorldEntityOwners : TileWorldComponent
{
	public readonly List<EntityOwner> AllOwners = new List<EntityOwner>();

	public override void SetWorld(TileWorld world)
	{
		base.SetWorld(world);
		foreach (WorldPlayerInfo player in world.Setup.Players)
		{
			AllOwners.Add(world.Factory.CreatePlayerEntity(player));
		}
	}

	/// <summary>
	/// The owner at index, or null when the world has no such player.
	/// </summary>
	public EntityOwner GetOwner(int index)
	{
		if (index < 0 || index >= AllOwners.Count)
		{
			return null;
		}
		return AllOwners[index];
	}

	/// <summary>
	/// The signed-in player's owner. In the player's own home world that is the defender even
	/// before a profile is signed in.
	/// </summary>
	public EntityOwner UserOwner
	{
		get
		{
			WorldPlayerInfo user = Setup.UserPlayer;
			if (user != null)
			{
				EntityOwner owner = AllOwners.Find(o => o.PlayerInfo == user);
				if (owner != null)
				{
					return owner;
				}
			}
			return Setup.IsUserHomeworld ? GetOwner(WorldSetup.DEFENDER_IDX) : null;
		}
	}

	/// <summary>
	/// Targetable entities that are enemies of owner.
	/// </summary>
	public int GetEnemyEntitiesCount(EntityOwner owner)
	{
		if (owner == null)
		{
			return 0;
		}
		int count = 0;
		List<TileEntity> entities = World.Entities.Entities;
		for (int i = 0; i < entities.Count; i++)
		{
			if (owner.IsEnemy(entities[i]) && entities[i].Targetable)
			{
				count++;
			}
		}
		return count;
	}
}
