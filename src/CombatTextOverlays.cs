using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating combat text over the primary world's entities: each hit shows its damage for a moment.
/// Destroy takes the texts and the listening down.
/// </summary>
public class CombatTextOverlays
{
	public const float SHOW_SECONDS = 1f;

	public class Text
	{
		public TileEntity Entity;
		public int Damage;
		public float TimeShown;
	}

	private readonly TileWorld world;
	public readonly List<Text> Texts = new List<Text>();

	public CombatTextOverlays()
	{
		world = TileWorld.Primary;
		if (world != null)
		{
			world.Entities.Added += HandleEntityAdded;
			foreach (TileEntity entity in world.Entities.Entities)
			{
				HandleEntityAdded(entity);
			}
		}
	}

	private void HandleEntityAdded(TileEntity entity)
	{
		entity.Status.ReceivedAttack += HandleReceivedAttack;
	}

	private void HandleReceivedAttack(EntityStatus status, AttackData attack)
	{
		Texts.RemoveAll(t => Time.time - t.TimeShown > SHOW_SECONDS);
		Texts.Add(new Text { Entity = status.Entity, Damage = Mathf.RoundToInt(attack.Damage), TimeShown = Time.time });
	}

	public void Destroy()
	{
		if (world != null)
		{
			world.Entities.Added -= HandleEntityAdded;
			foreach (TileEntity entity in world.Entities.Entities)
			{
				entity.Status.ReceivedAttack -= HandleReceivedAttack;
			}
		}
		Texts.Clear();
	}
}
