using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using Xunit;

/// <summary>
/// The troop jobs, each on a fresh mocked start at the home base: upgrades through the game's
/// commands, the squads' shuttles and the outposts.
/// </summary>
[Collection("Engine")]
public class TroopTests : IDisposable
{
	public TroopTests()
	{
		EngineLoop.Reset();
		EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "troop-tests-" + Guid.NewGuid().ToString("N"));
		PlayerPrefs.SetString("OfflineMode", "1");
		Scenes.Start("Main");
		Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
			&& !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "the home base was not reached");
		// The mocked profile has no faction until one is chosen; the red one seeds the trooper (as a
		// confirmed faction swap does).
		Profile.Faction.SetFaction(Config.Shared.GetFactionConfigById("red"));
		Troops.SetNewTroops(Profile.Faction.Faction.seededTroops, true, 1);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
	}

	static UserProfile Profile { get { return Session.Instance.Profile; } }
	static PlayerTroops Troops { get { return Profile.Troops; } }
	static TroopLevelTO Trooper { get { return Troops.GetTroopLevelByUpgradePathId("trooper"); } }
	static int Gold { get { return Profile.Resources.Get(ResourceType.Gold); } }
	static int Premium { get { return Profile.Resources.Get(ResourceType.Premium); } }

	static void Run(float seconds)
	{
		EngineLoop.RunUntil(() => false, seconds);
	}

	/// <summary>The trooper levelled to 2 with its experience, paying level 2's gold.</summary>
	static void UpgradeInstantly()
	{
		Profile.Resources.Add(ResourceType.Gold, 1000);
		Troops.AddExperience(Trooper.troopId, 100);
		int gold = Gold;
		comms.UpgradeTroopInstantCommand.CreateAndEnqueue(Trooper);
		Run(1f);
		Assert.Equal("trooper-2", Trooper.troopId);
		Assert.Equal(gold - Config.Shared.GetTroopById("trooper-2").costs.Sum(c => c.amount), Gold);
	}

	/// <summary>The trooper put in the workshop towards level 3, paying its gold.</summary>
	static void StartStage()
	{
		Troops.AutoUnlockSlots(); // as the armoury does when it opens
		int gold = Gold;
		comms.StartUpgradeTroopStageCommand.CreateAndEnqueue(Config.Shared.GetTroopById("trooper-2"), 0);
		Run(1f);
		Assert.Equal(gold - Config.Shared.GetTroopById("trooper-3").costs.Sum(c => c.amount), Gold);
		Assert.Equal("trooper-2", Trooper.troopId);
		Assert.True(TroopUtils.IsUpgrading(Trooper));
		Assert.DoesNotContain(Config.Shared.GetTroopById("trooper-2"), Troops.GetTroopsAvailableForBattle());
	}

	[Fact]
	public void AnInstantUpgradeThenAWorkshopStageFinishedLevelTheTroopAndSpendTheirCosts()
	{
		UpgradeInstantly();
		StartStage();

		comms.FinishUpgradeTroopStageCommand.StartSequence(Trooper, ServerTime.Instance.GetCurrentTimeLong());
		Run(1f);
		Assert.Equal("trooper-3", Trooper.troopId);
		Assert.False(TroopUtils.IsUpgrading(Trooper));
	}

	[Fact]
	public void SkippingAStageCostsPremiumAndIsRefusedWithoutIt()
	{
		UpgradeInstantly();
		StartStage();
		Profile.Resources.Spend(ResourceType.Premium, Premium);

		Assert.Null(comms.PayToSkipUpgradeTroopStageCommand.StartSequence(Trooper));
		Run(1f);
		Assert.Equal("trooper-2", Trooper.troopId);
		Assert.Equal(0, Premium);

		Profile.Resources.Add(ResourceType.Premium, 500);
		Assert.NotNull(comms.PayToSkipUpgradeTroopStageCommand.StartSequence(Trooper));
		Run(1f);
		Assert.Equal("trooper-3", Trooper.troopId);
		Assert.True(Premium < 500);
	}

	[Fact]
	public void TheWorkshopRefusesAStageThePlayerCannotAfford()
	{
		UpgradeInstantly();
		Troops.AddExperience(Trooper.troopId, 200);
		Profile.Resources.Spend(ResourceType.Gold, Gold - 10);
		Troops.AutoUnlockSlots();
		bool started = false;

		// As the workshop slot's start button does.
		BasePredicate predicate = Requirements.GetTroopPredicate(Config.Shared.GetTroopById("trooper-3"), Profile, true);
		Assert.False(predicate.Evaluate(Requirements.CreateDefaultContext()));
		predicate.Act(Requirements.CreateDefaultContext(), result => started = result.Success);
		Run(1f);
		Assert.False(started);
		Assert.False(TroopUtils.IsUpgrading(Trooper));
		Assert.Equal(10, Gold);

		Profile.Resources.Add(ResourceType.Gold, 1000);
		Assert.True(predicate.Evaluate(Requirements.CreateDefaultContext()), "only the gold was short");
	}

	[Fact]
	public void SparksRaiseTheTechniqueAndSpendItsCosts()
	{
		Profile.Resources.Add(ResourceType.Gold, 1000);
		int gold = Gold;
		int level = Trooper.techniqueLevel;
		TroopUpgradePath spark = Config.Shared.GetTroopUpgradePathById("trooper");

		comms.UpgradeTechniqueCommand.CreateAndEnqueue(Trooper, new List<TroopUpgradePath> { spark, spark, spark });
		Run(1f);
		Assert.Equal(level + 1, Trooper.techniqueLevel);
		Assert.Equal(gold - 150, Gold);
	}

	[Fact]
	public void ASquadTakesATroopAndGivesItBack()
	{
		List<TroopShuttle> shuttles = Troops.GetShuttles();
		TroopTemplate trooper = Troops.GetTemplateByUpgradePath(Config.Shared.GetTroopUpgradePathById("trooper"));
		BattleTroopTO aboard = new BattleTroopTO { shuttleId = shuttles[0].template.id, troopConfigId = trooper.id, techniqueLevel = 1 };

		Troops.SaveBattleSetup(new BattleSetupTO { troops = new[] { aboard } }, true);
		Assert.Equal(new[] { trooper }, shuttles[0].GetTroops());
		Assert.Null(shuttles[1].FindHighestLevelAvailableTroop(Troops, shuttles));

		Assert.True(shuttles[0].SwapIn(null, 0, trooper));
		Assert.Empty(shuttles[0].GetTroops());
		Assert.Equal(trooper, shuttles[1].FindHighestLevelAvailableTroop(Troops, shuttles));
	}

	[Fact]
	public void AnOutpostHoldsItsTroopOnDefenceAndTheTroopIsNoLongerOfferedToOutposts()
	{
		TroopAssignableBuilding outpost = Profile.World.Entities.Entities.Select(e => e.FindComponent<TroopAssignableBuilding>()).First(c => c != null);
		TroopTemplate trooper = Troops.GetTemplateByUpgradePath(Config.Shared.GetTroopUpgradePathById("trooper"));
		Assert.Contains(trooper, Troops.GetTroopsAvailableForOutpost(outpost));

		comms.AssignTroopToBuildingCommand.Enqueue(outpost, trooper);
		Run(1f);
		Assert.Equal(trooper, outpost.GetAssignedTroop());
		Assert.True(Troops.IsAssignedToOutpost(trooper));
		Assert.True(TroopUtils.HasState(TroopUtils.GetTroopState(Trooper), TroopUtils.TroopState.IsOnDefense));
		Assert.DoesNotContain(trooper, Troops.GetTroopsAvailableForOutpost(outpost));
	}
}
