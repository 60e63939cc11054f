using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Lets a battle shuttle's troops out: troops queued for deployment come out where they were sent
/// once the shuttle has landed, one per tick, entering the field if they have an entrance.
/// </summary>
public class ShuttleTroopDeployer : EntityComponent
{
	private class QueuedTroop
	{
		public TroopTemplate Troop;
		public Vector2 Position;
		public int TechniqueLevel;
	}

	private readonly List<QueuedTroop> queue = new List<QueuedTroop>();
	private ShuttleTemplate shuttle;

	public void SetShuttle(ShuttleTemplate template)
	{
		shuttle = template;
	}

	public bool HasQueuedTroops
	{
		get { return queue.Count > 0; }
	}

	public void QueueTroop(TroopTemplate troop, Vector2 position, int techniqueLevel)
	{
		if (troop != null)
		{
			queue.Add(new QueuedTroop { Troop = troop, Position = position, TechniqueLevel = techniqueLevel });
		}
	}

	public override void Tick(float deltaTime)
	{
		ShuttleNavigation nav = Navigation as ShuttleNavigation;
		if (queue.Count == 0 || nav == null || nav.state != ShuttleNavigation.State.Landed)
		{
			return;
		}
		QueuedTroop next = queue[0];
		queue.RemoveAt(0);
		TileEntity troop = World.Factory.Add(next.Troop, Owner, World.Factory.GenerateId(), next.Position.x, next.Position.y, 0f);
		if (troop.Technique != null)
		{
			troop.Technique.TechniqueLevel = next.TechniqueLevel;
		}
		EntityEntrance entrance = troop.FindComponent<EntityEntrance>();
		if (entrance != null)
		{
			entrance.StartEntrance(next.Position.x, next.Position.y);
		}
	}
}
