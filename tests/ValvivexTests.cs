using System;
using com.torvinex.wolf.config;
using valvivex;
using Xunit;

/// <summary>
/// Config messages through the valvivex wire encoding: written by their Write, read back by
/// their ReadKey and the ReadAndCreate factories.
/// </summary>
public class ValvivexTests
{
    static T RoundTrip<T>(T item) where T : ProtoItem { return (T)ProtoInput.FromBytes(item.ToBytes(64), typeof(T), null); }

    [Fact]
    public void DeepCopyKeepsFieldsAndRepeatedEntries()
    {
        var troop = new TroopTemplate
        {
            id = "trooper-2", level = 2, hp = -150, damageMultiplier = 1.5f, troopUpgradePath_id = "trooper",
            costs = new[] { new Resource { type = ResourceType.Gold, amount = 120 }, new Resource { type = ResourceType.Stones, amount = 3 } },
        };
        var copy = (TroopTemplate)troop.DeepCopy();

        Assert.NotSame(troop, copy);
        Assert.Equal(("trooper-2", 2, -150, 1.5f, "trooper"), (copy.id, copy.level, copy.hp, copy.damageMultiplier, copy.troopUpgradePath_id));
        Assert.Equal(new[] { (ResourceType.Gold, 120), (ResourceType.Stones, 3) }, Array.ConvertAll(copy.costs, c => (c.type, c.amount)));

        // Repeated scalars: each target is its own key-3 entry, gathered back by ReadUints.
        var area = RoundTrip(new AreaEffect { effect_id = new[] { "burn", "slow" }, targets = new[] { AbilityTargets.Ally, AbilityTargets.Enemy, AbilityTargets.Ally } });
        Assert.Equal(new[] { "burn", "slow" }, area.effect_id);
        Assert.Equal(new[] { AbilityTargets.Ally, AbilityTargets.Enemy, AbilityTargets.Ally }, area.targets);
    }

    [Fact]
    public void ReadAndCreatePicksSubclassesAndKeepsFieldsBeforeTheTag()
    {
        var quest = RoundTrip(new QuestTemplate
        {
            id = "q1",
            rewards = new BaseReward[]
            {
                new CurrencyReward { weight = 2f, message = "gold", resource = new Resource { type = ResourceType.Gold, amount = 25 } },
                new PlayerXPReward { xp = 10 },
                new BaseReward { message = "plain" },
            },
            showActions = new BaseAction[] { new HighlightUiAction { key = "shop" }, new WaitAction() },
        });

        Assert.Equal(new[] { typeof(CurrencyReward), typeof(PlayerXPReward), typeof(BaseReward) }, Array.ConvertAll(quest.rewards, r => r.GetType()));
        var gold = (CurrencyReward)quest.rewards[0];
        Assert.Equal((2f, "gold", 25), (gold.weight, gold.message, gold.resource.amount));
        Assert.Equal(10, ((PlayerXPReward)quest.rewards[1]).xp);
        Assert.Equal("plain", quest.rewards[2].message);
        Assert.Equal("shop", Assert.IsType<HighlightUiAction>(quest.showActions[0]).key);
        Assert.IsType<WaitAction>(quest.showActions[1]);
    }

    [Fact]
    public void UnknownFieldsAreSkipped()
    {
        // A newer writer's message: unknown varint, fixed32, string and nested fields around the
        // two fields a Resource knows.
        var output = new ProtoOutput();
        output.Write(40u, 7u);
        output.Write(1u, (uint)ResourceType.Onyx);
        output.Write(41u, 2.5f);
        output.Write(42u, "future");
        output.Write(43u, new Resource { type = ResourceType.Gold, amount = 9 });
        output.WriteZ(2u, -40);
        output.Write(44u, 1UL << 40);

        var resource = (Resource)ProtoInput.FromBytes(output.ToArray(), typeof(Resource), null);
        Assert.Equal((ResourceType.Onyx, -40), (resource.type, resource.amount));
    }
}
