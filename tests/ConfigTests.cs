/*
 * Reads the baked GameConfig shared through Config and checks id look-ups for troops and
 * buildings, links resolved from id fields, decoding of polymorphic lists into subclasses, and the
 * exception raised when a template has no tables behind it. Every test reads the same shared
 * instance and never changes it.
 */
using System;
using com.torvinex.wolf.config;
using valvivex;
using Xunit;

/// <summary>
/// The baked game config as Config loads it from Resources, and GameConfig's look-ups.
/// </summary>
[Collection("Engine")]
public class ConfigTests
{
    [Fact]
    public void ShippedConfigLooksUpTroopsAndBuildings()
    {
        GameConfig config = Config.SharedBaked;

        TroopTemplate troop = config.GetTroopById("trooper-2");
        Assert.Equal(2, troop.level);
        // The static Config.GetTroopById returns the same object as the baked config's look-up, so
        // both paths share one template.
        Assert.Same(troop, Config.GetTroopById("trooper-2"));
        Assert.Equal("Warrior", troop.troopUpgradePath.troopIdentity.troopClass.name);
        // An id with no troop is dropped from GetTroopsList rather than returned as null, and the
        // order follows the ids given.
        Assert.Equal(new[] { "trooper-1", "trooper-2" }, Array.ConvertAll(config.GetTroopsList(new[] { "trooper-1", "missing", "trooper-2" }), t => t.id));

        BuildingTemplate castle = config.GetBuildingById("castle-2");
        Assert.Equal((BuildingType.Castle, "castle"), (castle.type, castle.buildingUpgradePath.id));
        // An unknown building id gives null rather than throwing.
        Assert.Null(config.GetBuildingById("castle-9"));
        Assert.Equal(48, Config.Globals.defaultCanvasLayout.width);
    }

    [Fact]
    public void PolymorphicListsDecodeToTheirSubclasses()
    {
        GameConfig config = Config.SharedBaked;

        Assert.Equal(1000, Assert.IsType<ResourceRequirement>(config.GetBuildingById("castle-2").requirement).resource.amount);
        var hasMine = Assert.IsType<BuildingRequirement>(config.GetRequirementById("has-goldmine"));
        Assert.Equal("goldmine", hasMine.selector.upgradePath.id);
        Assert.Equal(new[] { typeof(CurrencyReward), typeof(PlayerXPReward) }, Array.ConvertAll(config.GetTroopById("trooper-2").upgradeRewards, r => r.GetType()));
    }

    [Fact]
    public void MissingDatabaseRaisesNoTableException()
    {
        // A template on an empty ValvivexRoot has a link id but no table to resolve it in, so
        // reading the link throws.
        var troop = new TroopTemplate(new ValvivexRoot()) { troopUpgradePath_id = "trooper" };
        Assert.Throws<NoTableException>(() => troop.troopUpgradePath);
    }
}
