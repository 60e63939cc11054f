using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// What the attacker of a battle world has left to fight with: the troops in its shuttles and which
/// of them are already deployed, the boosts it brought and whether one was used, and the mana it
/// gained from the defender's fallen buildings for its troops' techniques. The battle setups add it;
/// a peaceful world has none. A replay rebuilds it from the recorded setup.
/// </summary>
public class WorldAttackerState : TileWorldComponent
{
	/// <summary>
	/// Boosts that may be cast in one battle.
	/// </summary>
	public const int MAX_BOOSTS_PER_BATTLE = 1;

	private readonly List<TroopTemplate> spentTroops = new List<TroopTemplate>();
	private readonly List<OwnedBoost> boosts = new List<OwnedBoost>();
	private int boostsSpent;

	/// <summary>
	/// The attacker's shuttles: the first comes in at the start, the others are reinforcements.
	/// They are the setup's own shuttles, so a change of troops in the setup shows here.
	/// </summary>
	public List<TroopShuttle> Shuttles { get; private set; }

	public int Mana { get; private set; }

	public override void SetWorld(TileWorld world)
	{
		base.SetWorld(world);
		Shuttles = world.Setup.Shuttles ?? new List<TroopShuttle>();
		foreach (OwnedBoost owned in world.Setup.BoostsAvailable)
		{
			if (owned != null && owned.boost != null)
			{
				boosts.Add(new OwnedBoost(owned.boost) { Count = owned.Count });
			}
		}
		world.DefensiveOwner.OwnedEntityRemoved += HandleDefensiveEntityRemoved;
	}

	/// <summary>
	/// A fallen defensive building gives the attacker the mana it held.
	/// </summary>
	private void HandleDefensiveEntityRemoved(TileEntity entity)
	{
		ManaStorage storage = entity.FindComponent<ManaStorage>();
		if (storage != null && storage.Mana > 0)
		{
			AddMana(storage.Mana);
		}
	}

	public void AddMana(int amount)
	{
		if (amount == 0)
		{
			return;
		}
		Mana = System.Math.Max(0, Mana + amount);
		World.Triggers.TriggerManaChangeEvent(Mana);
	}

	/// <summary>
	/// Takes mana for a technique. The caller checks the balance; mana never drops below zero.
	/// </summary>
	public void SpendMana(int amount)
	{
		AddMana(-amount);
	}

	public bool HasEnoughManaForTechnique(TileEntity troop)
	{
		return troop != null && troop.Technique != null && troop.Technique.HasTechnique() && Mana >= troop.Technique.GetManaCost();
	}

	/// <summary>
	/// The shuttle carrying a troop not deployed yet; null when no shuttle has it left.
	/// </summary>
	public TroopShuttle GetShuttleForTroop(string troopId)
	{
		foreach (TroopShuttle shuttle in Shuttles)
		{
			foreach (TroopTemplate troop in shuttle.GetTroops())
			{
				if (troop != null && troop.id == troopId && !spentTroops.Contains(troop))
				{
					return shuttle;
				}
			}
		}
		return null;
	}

	public void SpendTroop(TroopTemplate troop)
	{
		if (troop != null && !spentTroops.Contains(troop))
		{
			spentTroops.Add(troop);
		}
	}

	public bool HasSpentTroop(TroopTemplate troop)
	{
		return troop != null && spentTroops.Contains(troop);
	}

	/// <summary>
	/// The setup's troops were changed (before anything was deployed): the shuttles are read again.
	/// </summary>
	public void SetupTroopChanged()
	{
		Shuttles = Setup.Shuttles ?? new List<TroopShuttle>();
		spentTroops.RemoveAll(t => GetShuttleHolding(t) == null);
	}

	private TroopShuttle GetShuttleHolding(TroopTemplate troop)
	{
		return Shuttles.Find(s => s.GetTroops().Contains(troop));
	}

	/// <summary>
	/// Boosts the attacker still has, one entry per kind with its count.
	/// </summary>
	public List<OwnedBoost> GetAvailableBoosts()
	{
		return boosts.FindAll(b => b.Count > 0);
	}

	public bool CanSpendBoost()
	{
		return Setup.CanUseBoosts && boostsSpent < MAX_BOOSTS_PER_BATTLE;
	}

	/// <summary>
	/// Uses one of a boost; false when none is left or no more may be used in this battle.
	/// </summary>
	public bool SpendBoost(BattleBoost boost)
	{
		OwnedBoost owned = boosts.Find(b => b.boost == boost);
		if (owned == null || owned.Count <= 0 || !CanSpendBoost())
		{
			return false;
		}
		owned.Count--;
		boostsSpent++;
		return true;
	}

	/// <summary>
	/// Writes the attacker's troops (by shuttle, with technique levels) and boosts into a replay, so
	/// a replay of it starts with the same force.
	/// </summary>
	public void PopulateToSetupTo(BattleReplayTO replay)
	{
		List<BattleTroopTO> troops = new List<BattleTroopTO>();
		foreach (TroopShuttle shuttle in Shuttles)
		{
			foreach (KeyValuePair<TroopTemplate, int> troop in shuttle.GetTroopsAndLevels())
			{
				troops.Add(new BattleTroopTO
				{
					troopConfigId = troop.Key.id,
					shuttleId = shuttle.template != null ? shuttle.template.id : string.Empty,
					techniqueLevel = troop.Value,
				});
			}
		}
		replay.troops = troops.ToArray();

		List<OwnedBoostTO> boostTos = new List<OwnedBoostTO>();
		foreach (OwnedBoost owned in boosts)
		{
			boostTos.Add(new OwnedBoostTO { id = owned.boost.id, count = owned.Count });
		}
		replay.boosts = boostTos.ToArray();
	}

	/// <summary>
	/// Takes the troops and boosts from a recorded setup: each troop goes into the setup's shuttle
	/// of the same template (a shuttle is made when the setup has none of it).
	/// </summary>
	public void PopulateFromSetupTo(BattleReplayTO replay)
	{
		if (replay == null)
		{
			return;
		}
		if (replay.troops != null && replay.troops.Length > 0)
		{
			foreach (TroopShuttle shuttle in Shuttles)
			{
				shuttle.ClearTroops();
			}
			foreach (BattleTroopTO troopTo in replay.troops)
			{
				TroopTemplate troop = Config.Shared.GetTroopById(troopTo.troopConfigId);
				ShuttleTemplate template = Config.Shared.GetShuttleTemplateById(troopTo.shuttleId);
				if (troop == null || template == null)
				{
					continue;
				}
				TroopShuttle shuttle = Shuttles.Find(s => s.template == template);
				if (shuttle == null)
				{
					shuttle = new TroopShuttle(template, Shuttles.Count);
					Shuttles.Add(shuttle);
				}
				shuttle.AddTroop(troop, troopTo.techniqueLevel);
			}
		}
		if (replay.boosts != null && replay.boosts.Length > 0)
		{
			boosts.Clear();
			foreach (OwnedBoostTO boostTo in replay.boosts)
			{
				BattleBoost boost = Config.Shared.GetBoostById(boostTo.id);
				if (boost != null)
				{
					boosts.Add(new OwnedBoost(boost) { Count = boostTo.count });
				}
			}
		}
	}
}
