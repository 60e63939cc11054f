using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Health, life and business of an entity. Anything may hold the entity busy (a cast, a peaceful
/// defence); it stays busy until every locker lets go.
/// </summary>
public class EntityStatus : EntityComponent
{
	/// <summary>
	/// A damaged building repairs from empty to full in this many seconds.
	/// </summary>
	public const float REPAIR_SECONDS = 60f;

	private readonly List<object> busyLockers = new List<object>();
	private float health;
	private bool healthSet;

	public event Action<EntityStatus, AttackData> ReceivedAttack;
	public event Action<EntityStatus> HealthChanged;
	public event Action<EntityStatus> Died;

	public bool Alive { get; private set; }

	public EntityStatus()
	{
		Alive = true;
	}

	public float MaxHealth
	{
		get { return Template != null ? Mathf.Max(1f, Template.hp) : 1f; }
	}

	public float Health
	{
		get { return healthSet ? health : MaxHealth; }
	}

	public float HealthRatio
	{
		get { return Mathf.Clamp01(Health / MaxHealth); }
	}

	/// <summary>
	/// How much an attacker should care about this entity; 0 once it can no longer be fought.
	/// </summary>
	public float Threat
	{
		get { return Alive && Entity.Targetable ? 1f : 0f; }
	}

	public override bool Busy
	{
		get { return busyLockers.Count > 0; }
	}

	/// <summary>
	/// True when locker is one of the things holding the entity busy.
	/// </summary>
	public bool BusyFor(object locker)
	{
		return busyLockers.Contains(locker);
	}

	public void AddBusyLocker(object locker)
	{
		if (!busyLockers.Contains(locker))
		{
			busyLockers.Add(locker);
		}
	}

	public void RemoveBusyLocker(object locker)
	{
		busyLockers.Remove(locker);
	}

	public void SetHealth(float value)
	{
		health = Mathf.Clamp(value, 0f, MaxHealth);
		healthSet = true;
		if (HealthChanged != null)
		{
			HealthChanged(this);
		}
		if (health <= 0f && Alive)
		{
			Die();
		}
	}

	/// <summary>
	/// Takes a hit: the attacker's and own effects change it, resistance to its type lowers it,
	/// and listeners hear of it before the health drops.
	/// </summary>
	public void ReceiveAttack(AttackData attack)
	{
		if (!Alive || Entity.IsRemoved)
		{
			return;
		}
		if (attack.Attacker != null && attack.Attacker.Effects != null)
		{
			attack.Attacker.Effects.ModifyProduceAttack(attack);
		}
		if (Effects != null)
		{
			Effects.ModifyReceiveAttack(attack);
			attack.Damage *= Mathf.Max(0f, 1f - Effects.GetResistance(attack.Type));
		}
		TileLogger.Log(this, () => "Received " + attack);
		if (ReceivedAttack != null)
		{
			ReceivedAttack(this, attack);
		}
		if (attack.Damage != 0f)
		{
			SetHealth(Health - attack.Damage);
		}
	}

	/// <summary>
	/// Takes a share of the maximum health, but never leaves less than minThreshold of it: a ratio
	/// of 0.05 with a threshold of 0.1 stops at 10% health.
	/// </summary>
	public void DoRatioDamage(float ratio, float minThreshold)
	{
		if (!Alive)
		{
			return;
		}
		float floor = minThreshold * MaxHealth;
		float newHealth = Health - ratio * MaxHealth;
		if (newHealth < floor)
		{
			newHealth = Mathf.Min(Health, floor);
		}
		SetHealth(newHealth);
	}

	/// <summary>
	/// Regains health over world time until full.
	/// </summary>
	public IEnumerator Repair()
	{
		while (Alive && Health < MaxHealth)
		{
			yield return null;
			SetHealth(Health + MaxHealth * World.TickDeltaTime / REPAIR_SECONDS);
		}
	}

	private void Die()
	{
		Alive = false;
		TileLogger.Log(this, () => "Died");
		if (Died != null)
		{
			Died(this);
		}
		Entity.Remove();
	}
}
