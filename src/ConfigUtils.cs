/*
 * Static helpers that answer gameplay and UI questions from the shared game configuration
 * (Config.Shared) and the current session. They cover entity ids and upgrade levels, PvP stage
 * configs, avatar and alliance flag picks, reward messages and aggregation, shop badge counts and
 * analytics events. Most lookups scan a Config.Shared list and take the first match or null, so
 * results follow config order and need the config to be loaded. The seeded pickers turn an int
 * seed or a string hash into repeatable choices. The Resolve overloads share MatchesEnv's scoring
 * to pick the most specific environment-dependent value.
 */
using System;
using System.Collections.Generic;
using valvivex;
using System.Linq;
using UnityEngine;
using JsonFx.Json;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;

public static class ConfigUtils
{
	/// <summary>
	/// Seconds per simulation tick. Headless sessions use a fixed constant instead of Unity's
	/// Time.fixedDeltaTime, and GetTimeTaken multiplies replay tick numbers by this value.
	/// </summary>
	public static float fixedDeltaTime {
		get {
			return Session.IsHeadless ? 0.066666667F : Time.fixedDeltaTime;
		}
	}
		
	/// <summary>
	/// Returns the id field for the three known template kinds. Any other type falls back to its
	/// ToString text, and a null template gives an empty string because concatenating null with ""
	/// yields "".
	/// </summary>
	public static string GetId(EntityTemplate template)
	{
		if(template is BuildingTemplate)
			return (template as BuildingTemplate).id;
		if(template is TroopTemplate)
			return (template as TroopTemplate).id;
		if(template is ProjectileTemplate)
			return (template as ProjectileTemplate).id;
		return template + "";
	}
		
	/// <summary>
	/// A chest context is identified by its chest item's id, or by an empty string when it has no
	/// chest item; every other context uses the id of its Target template.
	/// </summary>
	public static string GetId(RequirementContext context)
	{
		if(context is ChestRequirementContext)
		{
			var chest = context as ChestRequirementContext;
			if(chest.ChestItem != null)
				return chest.ChestItem.id;
			return string.Empty;
		}
		
		return GetId(context.Target);
	}
		
	/// <summary>
	/// A resource counts as a cost only when it exists, has a positive amount and a real type; a
	/// zero amount or type NA means free.
	/// </summary>
	public static bool HasCost(Resource res)
	{
		return res != null && res.amount > 0 && res.type != ResourceType.NA;
	}
		
	/// <summary>
	/// False when no resource template is configured for the type, so unknown types are treated as
	/// uncapped.
	/// </summary>
	public static bool HasCap(ResourceType type)
	{
		var template = GetResourceTemplateByType(type);
		return template != null && template.capped;
	}
		
	/// <summary>
	/// A range whose min and max are both zero is treated as unset. For example, (0,5) and (-1,0)
	/// have a range, while (0,0) does not.
	/// </summary>
	public static bool HasRange(IntRange range)
	{
		return range != null && (range.min != 0 || range.max != 0);
	}
		
	public static bool HasRange(FloatRange range)
	{
		return range != null && (range.min != 0F || range.max != 0F);
	}
		
	/// <summary>
	/// Reads the flag from the resource template and gives false when the type has no template.
	/// </summary>
	public static bool CanBeTransferedFromPremium(ResourceType type)
	{
		var template = GetResourceTemplateByType(type);
		return template != null && template.canBeTransferedFromPremium;
	}
		
	public static Resource CreateResource(ResourceType type, int amount)
	{
		var res = new Resource();
		res.amount = amount;
		res.type = type;
		return res;
	}
		
	public static bool SameUpgradePath(string id1, string id2)
	{
		return GetIdPrefix(id1) == GetIdPrefix(id2);
	}
		
	/// <summary>
	/// DontCare matches any value; otherwise the bool must equal the requirement, so True matches
	/// true and False matches false.
	/// </summary>
	public static bool MatchesBooleanOrDontCare(bool value, BooleanOrDontCare requirement)
	{
		if(requirement == BooleanOrDontCare.DontCare)
			return true;
		return requirement == BooleanOrDontCare.True && value != false || requirement == BooleanOrDontCare.False && value == false;
	}
		
	/// <summary>
	/// Applies a tri-state override. DontCare keeps the current value, True forces true, and any
	/// other value forces false.
	/// </summary>
	public static bool NewValueIfWeCare(bool currentValue, BooleanOrDontCare newValue)
	{
		switch(newValue)
		{
		case BooleanOrDontCare.DontCare:
			return currentValue;
		case BooleanOrDontCare.True:
			return true;
		default:
			return false;
		}
	}
		
	/// <summary>
	/// Strips a trailing numeric level suffix. The substring starts at the dash itself, so "-3"
	/// parses as a negative int and "barracks-3" becomes "barracks". "a-b" and "x-" stay unchanged
	/// because "-b" and "-" do not parse. A null id throws.
	/// </summary>
	public static string GetIdPrefix(string id)
	{
		string prefix = id;
		int lastIndex = id.LastIndexOf('-');
		if(lastIndex >= 0)
		{
			string afterDash = id.Substring(lastIndex, id.Length - lastIndex);
			int value = 0;
			if(int.TryParse(afterDash, out value))
			{
				prefix = id.Substring(0, lastIndex);
			}
		}
		return prefix;
	}
		
	/// <summary>
	/// Builds an id that GetIdPrefix reverses, e.g. ("barracks", 3) gives "barracks-3".
	/// </summary>
	public static string GetIdLevel(string idPrefix, int level)
	{
		return idPrefix + "-" + level;
	}
		
	/// <summary>
	/// Finds the level-1 template on the same upgrade path id. It returns null for templates that
	/// are neither troops nor buildings, or when the path has no level 1.
	/// </summary>
	public static EntityTemplate GetFirstLevelOfEntity(EntityTemplate template)
	{
		var troop = template as TroopTemplate;
		if(troop != null)
		{
			return Config.Shared.troops.FirstOrDefault(t => (t.troopUpgradePath_id == troop.troopUpgradePath_id && t.level == 1));
		}
		var building = template as BuildingTemplate;
		if(building != null)
		{
			return Config.Shared.buildings.FirstOrDefault(t => (t.buildingUpgradePath_id == building.buildingUpgradePath_id && t.level == 1));
		}
		return null;
	}
		
	/// <summary>
	/// Collects every troop on the same upgrade path, using == on troopUpgradePath, whose level is
	/// at or below the given one, so the template itself is included. The list is sorted ascending
	/// by level, e.g. levels 3,1,2 become 1,2,3.
	/// </summary>
	public static List<TroopTemplate> GetAllLevelsBelow(TroopTemplate template)
	{
		var levels = new List<TroopTemplate>();
		foreach(var troop in Config.Shared.troops)
		{
			if(troop.troopUpgradePath == template.troopUpgradePath && 
				troop.level <= template.level)
			{
				levels.Add(troop);
			}
		}
		levels.Sort(new Comparison<TroopTemplate>((a,b) => a.level - b.level));
		return levels;
	}

	/// <summary>
	/// Battle duration is taken from replay tick numbers. With a tick time of 0.02, a first input
	/// at tick 100 and a last at tick 600, the result is (600-100)*0.02 = 10 s, or 600*0.02 = 12 s
	/// when the pre-battle stage is kept. With no replay or no inputs it returns zero.
	/// </summary>
	public static TimeSpan GetTimeTaken(this BattleResultTO result, bool ignorePreBattleStage = true)
	{
		TimeSpan timeSpent = TimeSpan.Zero;
		if(result.replay != null && result.replay.inputs.Length > 0)
		{
			var lastInput = result.replay.inputs.Last();
			float time = lastInput.tickNumber * fixedDeltaTime;
			if(ignorePreBattleStage)
			{
				var startInput = result.replay.inputs.First();
				// With a single input the first and last input are the same object, so nothing is
				// subtracted and the time is measured from tick zero.
				if(startInput != lastInput)
				{
					time -= startInput.tickNumber * fixedDeltaTime;
				}
			}
			timeSpent = TimeSpan.FromSeconds(time);
		}
		return timeSpent;
	}
		
	/// <summary>
	/// Each raided entry becomes one resource whose amount is mine plus storage, e.g. 300 + 700 =
	/// 1000. Entries are not merged by type, and a result without raided data yields an empty list.
	/// </summary>
	public static List<Resource> GetRaidedResources(this BattleResultTO resultTo)
	{
		List<Resource> resources = new List<Resource>();
		if(resultTo.raided != null)
		{
			foreach(var resource in resultTo.raided.resources)
			{
				resources.Add(new Resource{type = resource.type, amount = resource.mineAmount + resource.storageAmount});
			}
		}
		return resources;
	}
		
	public static AlliancePortalTemplate GetAlliancePortalLevel(int level)
	{
		return Config.Shared.alliancePortals.FirstOrDefault (p => p.portalLevel == level);
	}
		
	/// <summary>
	/// Finds the project template one level above on the same upgrade path id, or null at the top
	/// level.
	/// </summary>
	public static AllianceProjectTemplate GetNextLevel(this AllianceProjectTemplate template)
	{
		return Config.Shared.allianceProjects.FirstOrDefault(t => (t.upgradePath_id == template.upgradePath_id && t.level == template.level + 1));
	}
		
	/// <summary>
	/// Finds the project template one level below on the same upgrade path id, or null at level 1.
	/// </summary>
	public static AllianceProjectTemplate GetPreviousLevel(this AllianceProjectTemplate template)
	{
		return Config.Shared.allianceProjects.FirstOrDefault(t => (t.upgradePath_id == template.upgradePath_id && t.level == template.level - 1));
	}

	/// <summary>
	/// Uses the seed as a mixed-radix number. It picks seed % Count and then divides the seed by
	/// Count so the next pick uses fresh digits. For example, seed 17 with four items picks index 1
	/// and leaves seed 4, and a following three-item pick takes index 1 and leaves 1. Empty lists
	/// give default(T), single-item lists consume nothing, and the seed must be non-negative for
	/// the index to be valid.
	/// </summary>
	public static T PickSeeded<T>(ICollection<T> list, ref int seed)
	{
		if (list.Count == 0)
		{
			return default(T);
		}
		if (list.Count == 1)
		{
			return list.ElementAt(0);
		}
		int index = seed % list.Count;
		seed = seed / list.Count;
		return list.ElementAt(index);
	}

	/// <summary>
	/// Makes the seed non-negative, then spends it across three successive picks, so the same seed
	/// yields the same emblem and colours.
	/// </summary>
	public static AllianceFlag RandomAllianceFlag(int seed)
	{
		if (seed < 0)
		{
			seed = -seed;
		}
		AllianceFlag allianceFlag = new AllianceFlag();
		allianceFlag.emblem_id = PickSeeded<EmblemLayer>(Config.Shared.emblems, ref seed).id;
		allianceFlag.background_id = PickSeeded<FlagColour>(Config.Shared.flagColours, ref seed).id;
		allianceFlag.foreground_id = PickSeeded<FlagColour>(Config.Shared.flagColours, ref seed).id;
		return allianceFlag;
	}

	public static PersonalFlag RandomPersonalFlag(string clide)
	{
		PersonalFlag personalFlag = new PersonalFlag();
		personalFlag.avatar_id = RandomAvatarId(clide);
		return personalFlag;
	}
		
	public static PersonalFlag RandomPersonalFlag(int seed)
	{
		PersonalFlag personalFlag = new PersonalFlag();
		personalFlag.avatar_id = RandomAvatarId(seed);
		return personalFlag;
	}

	/// <summary>
	/// A null or empty string falls back to a random seed in [0, 1000000). Otherwise the string's
	/// hash code is the seed, so equal strings map to the same avatar within a run.
	/// </summary>
	public static string RandomAvatarId(string clide)
	{
		if (string.IsNullOrEmpty(clide))
		{
			return RandomAvatarId(UnityEngine.Random.Range(0, 1000000));
		}
		return RandomAvatarId(clide.GetHashCode());
	}

	/// <summary>
	/// Picks from non-hidden avatars in config order by |seed| modulo their count. For example, 7
	/// visible avatars and seed -23 give index 2. It returns an empty string when every avatar is
	/// hidden or none exist.
	/// </summary>
	public static string RandomAvatarId(int seed)
	{
		IEnumerable<AvatarTemplate> enumerable = from a in Config.Shared.avatars
			where !a.hidden
			select a;
		if (!enumerable.Any())
		{
			return string.Empty;
		}
		int index = Mathf.Abs(seed) % enumerable.Count();
		return enumerable.ElementAt(index).id;
	}

	public static PersonalFlag RandomPersonalFlagForFaction(string clide, FactionConfig faction)
	{
		PersonalFlag personalFlag = new PersonalFlag();
		personalFlag.avatar_id = RandomAvatarIdForFaction(clide, faction, false);
		return personalFlag;
	}

	/// <summary>
	/// Follows the same seed rules as RandomAvatarId(string), but limited to avatars that
	/// IsAvatarAvailable accepts.
	/// </summary>
	public static string RandomAvatarIdForFaction(string clide, FactionConfig faction, bool allowNeutral)
	{
		if (string.IsNullOrEmpty(clide))
		{
			return RandomAvatarIdForFaction(UnityEngine.Random.Range(0, 1000000), faction, allowNeutral);
		}
		return RandomAvatarIdForFaction(clide.GetHashCode(), faction, allowNeutral);
	}

	/// <summary>
	/// Uses the same |seed| % count selection as RandomAvatarId(int) over the avatars available for
	/// the faction. It returns an empty string when none qualify.
	/// </summary>
	public static string RandomAvatarIdForFaction(int seed, FactionConfig faction, bool allowNeutral)
	{
		IEnumerable<AvatarTemplate> enumerable = from a in Config.Shared.avatars
			where IsAvatarAvailable(a, faction, allowNeutral)
			select a;
		if (!enumerable.Any())
		{
			return string.Empty;
		}
		int index = Mathf.Abs(seed) % enumerable.Count();
		return enumerable.ElementAt(index).id;
	}

	/// <summary>
	/// Hidden avatars never qualify. A factionless avatar qualifies when neutral ones are allowed,
	/// and otherwise the factions must be equal, so a factionless avatar also passes when the
	/// faction argument is null.
	/// </summary>
	public static bool IsAvatarAvailable(AvatarTemplate avatar, FactionConfig faction, bool allowNeutral)
	{
		if (avatar.hidden)
		{
			return false;
		}
		if (avatar.faction == null && allowNeutral)
		{
			return true;
		}
		return avatar.faction == faction;
	}

	/// <summary>
	/// The flag's explicit avatar decides when present. Otherwise the avatar the player would get
	/// from the string's hash is looked up, so the answer matches RandomAvatarId(clide) for
	/// non-empty strings. Anything else gives false.
	/// </summary>
	public static bool IsFemale(PersonalFlag flag, string clide = null)
	{
		if(flag != null && !string.IsNullOrEmpty(flag.avatar_id))
		{
			var avatarTemplate = Config.Shared.GetAvatarById(flag.avatar_id);
			return avatarTemplate != null && avatarTemplate.female;
		}
		else if(clide != null)
		{
			var avatarTemplate = Config.Shared.GetAvatarById(RandomAvatarId(clide.GetHashCode()));
			return avatarTemplate != null && avatarTemplate.female;
		}
		return false;
	}
		
	/// <summary>
	/// Returns the applicable config with the largest castle level, breaking ties by the largest
	/// battle stage, among configs not above the given level and stage. For example, at castle 5
	/// stage 3, the candidates (4,1), (5,0) and (5,2) give (5,2), while (5,4) is excluded. Returns
	/// null if none apply.
	/// </summary>
	public static PVPBattleConfig FindPvpBattleConfig(int castleLevel, int battleStage)
	{
		PVPBattleConfig cfg = null;
		foreach(var config in Config.Shared.pvpBattleConfig)
		{
			if(config.castleLevel <= castleLevel && config.battleStage <= battleStage)
			{
				// A higher castle level wins outright, even with a lower stage. Only within the
				// same castle level does the higher stage replace the current pick.
				if(cfg == null || 
					(config.castleLevel > cfg.castleLevel ||
					(config.castleLevel >= cfg.castleLevel && config.battleStage > cfg.battleStage)))
				{
					cfg = config;
				}
			}
		}
		return cfg;
	}
		
	public static PVPBattleConfig FindNextPvpBattleConfigWithChest(int castleLevel, int currentStage)
	{
		// Starts from the config that would apply after one more win.
		PVPBattleConfig next = FindPvpBattleConfig(castleLevel, currentStage + 1);
		if(next != null && next.chest == null)
		{
			// Falls forward to the lowest later stage at the same castle level that has a chest,
			// or null if none does. The query runs inside FirstOrDefault before next is
			// reassigned, so the lambda still sees the chestless config.
			next = Config.Shared.pvpBattleConfig.Where(c => c.castleLevel == next.castleLevel && 
				c.battleStage > next.battleStage && c.chest != null).OrderBy(c => c.battleStage).FirstOrDefault();
		}
		return next;
	}
		
	/// <summary>
	/// Walks stages 0, 1, 2… at this castle level and stops at the first stage that is missing or
	/// has attackLossHonor above zero. For example, if stages 0 and 1 have zero and stage 2 has 5,
	/// the result is 2.
	/// </summary>
	public static int GetStreakWhereHonourAwarded(int castleLevel)
	{
		int streakNumber = 0;
		while(true)
		{
			var battle = Config.Shared.pvpBattleConfig.FirstOrDefault(c => c.castleLevel == castleLevel && c.battleStage == streakNumber);
			
			if(battle == null)
				break;
			else if(battle.attackLossHonor > 0)
				break;
			
			++streakNumber;
		}
		
		return streakNumber;
	}
		
	public static bool MatchesClientContext(BuildingSelector selector, BuildingSelector clientContextSelector)
	{
		Logger.InfoCh("actions", "Testing selector " + 
			ValvivexJson.Serialize(selector) + 
			" against client context " + 
			JsonWriter.Serialize(clientContextSelector));
		
		// Both null counts as a match and exactly one null as a mismatch, so the expression below
		// only dereferences clientContextSelector when the selector is set.
		if((selector == null) != (clientContextSelector == null))
			return false; // if they don't pass null checks, they can't pass the match
		
		// Unset selector fields act as wildcards. The upgrade path ids must be equal, each
		// tri-state flag must be equal or DontCare, and the client's level range must lie inside
		// the selector's. For example, a selector range 1–5 accepts a client range 2–4 but not
		// 2–6.
		return 
			(selector == null || 
				(
					(selector.upgradePath == null || selector.upgradePath_id == clientContextSelector.upgradePath_id) &&
					(selector.underConstruction == clientContextSelector.underConstruction || selector.underConstruction == BooleanOrDontCare.DontCare) &&
					(selector.readyToFinish == clientContextSelector.readyToFinish || selector.readyToFinish == BooleanOrDontCare.DontCare) &&
					(selector.levelRange == null || 
						(clientContextSelector.levelRange.min >= selector.levelRange.min && 
						clientContextSelector.levelRange.max <= selector.levelRange.max)
					)
				)
			);
	}
		
	/// <summary>
	/// Builds a localized reward text. An empty configured message is treated as missing so that a
	/// default key is chosen. Any configured message still receives the per-reward arguments. The
	/// result is null when no message key applies.
	/// </summary>
	public static string GetRewardMessage(this BaseReward rewardTemplate, UserProfile profile)
    {
        var message = rewardTemplate.message;
        if (message != null && message.Length == 0)
			message = null;

		string def = null; // this is unlocalized debug text
		var args = new Dictionary<string, string>();

		if(rewardTemplate is CurrencyReward)
        {
            var resource = (rewardTemplate as CurrencyReward).resource;

			if(message == null)
			{
				message = "reward-resource-received";
				def = "[Amount] [Currency] received!";
			}

			args["Currency"] = WolfLang.GetName(resource.type);
			args["Amount"] = StringUtils.AddCommasToNumber(resource.amount);		
        }
		else if(rewardTemplate is BattleBoosterReward)
        {
			var id = (rewardTemplate as BattleBoosterReward).boost_id;
			var booster = Config.Shared.GetBoostById(id);
			// When the booster id is not found and no message is configured, message stays null
			// and the method returns null.
			if(booster != null)
			{
				if(message == null)
				{
					message = "reward-battle-booster-received";
					def = "Booster: [Booster] received!";
				}

				args["Booster"] = Lang.Tran(booster.name);
			}
		}
		else if(rewardTemplate is LeagueLevelReward)
        {
			if(message == null)
			{
				var level = (rewardTemplate as LeagueLevelReward).level;

				// Levels above zero read as a promotion, while zero and negative levels read as a
				// demotion.
				if (level > 0)
				{
					message = "reward-league-gained";
					def = "You were promoted in league!";
				}
				else
				{
					message = "reward-league-lost";
					def = "You were demoted in league!";
				}
			}
		}
		else
		{
			// Unknown reward types get no default key, so only a configured message produces text
			// for them.
			Logger.WarnCh("notification", "Unknown reward " + JsonWriter.Serialize(rewardTemplate));
		}

		return message == null ? null : Lang.Tran(message, args, def);
    }

	/// <summary>
	/// Scores how well an entry matches the running build: 0 means no match, otherwise 1 plus one
	/// point for each field that is set and matches. Null or empty fields are wildcards, the client
	/// env matches only "ptr", and the platform matches only Android. For example, a matching
	/// server env with everything else unset scores 2.
	/// </summary>
	private static int MatchesEnv(string serverEnv, string clientEnv, DevicePlatform platform, string envGroup)
	{
		int specificity = 1; // default value matches, with no specificity

		if (serverEnv == EnvironmentPrefs.environment)
			specificity++;
		else if (!string.IsNullOrEmpty(serverEnv))
			return 0; // does not match

		if (envGroup == AppConfig.Selected().group)
			specificity++;
		else if (!string.IsNullOrEmpty(envGroup))
			return 0; // does not match

		if (clientEnv == "ptr")
			specificity++;
		else if (!string.IsNullOrEmpty(clientEnv))
			return 0; // does not match

		if (platform != DevicePlatform.DontCare)
		{
			if (platform == DevicePlatform.Android)
				specificity++;
			else
				return 0; // does not match
		}

		return specificity;
	}

    /// <summary>
    /// Keeps the value of the highest-scoring entry. Because the comparison is strict, the earlier
    /// entry wins a tie, and def is returned when no entry scores above 0. For example, a wildcard
    /// entry scoring 1 loses to an entry whose environment matches and scores 2.
    /// </summary>
    public static string Resolve(this ICollection<EnvironmentString> envs, string def = null)
	{
		int bestScore = 0;

		foreach (var env in envs)
		{
			var score = MatchesEnv(env.environment, env.buildEnv, env.platform, env.envGroup);
            
			if (score > bestScore)
			{
				bestScore = score;
				def = env.value;
			}
		}

        return def;
	}

    /// <summary>
    /// Uses the same selection as the string overload, applied to booleans.
    /// </summary>
    public static bool Resolve(this ICollection<EnvironmentBool> envs, bool def = false)
    {
        int bestScore = 0;

        foreach (var env in envs)
        {
            var score = MatchesEnv(env.environment, env.buildEnv, env.platform, env.envGroup);
            
            if (score > bestScore)
            {
                bestScore = score;
                def = env.value;
            }
        }

        return def;
    }

    /// <summary>
    /// Uses the same selection as the string overload, applied to longs.
    /// </summary>
    public static long Resolve(this ICollection<EnvironmentLong> envs, long def = 0L)
    {
        int bestScore = 0;

        foreach (var env in envs)
        {
            var score = MatchesEnv(env.environment, env.buildEnv, env.platform, env.envGroup);
            
            if (score > bestScore)
            {
                bestScore = score;
                def = env.value;
            }
        }

        return def;
    }

    /// <summary>
    /// Uses the same selection as the string overload, applied to ints.
    /// </summary>
    public static int Resolve(this ICollection<EnvironmentInt> envs, int def = 0)
    {
        int bestScore = 0;

        foreach (var env in envs)
        {
            var score = MatchesEnv(env.environment, env.buildEnv, env.platform, env.envGroup);
            
            if (score > bestScore)
            {
                bestScore = score;
                def = env.value;
            }
        }

        return def;
    }

    /// <summary>
    /// Uses the same selection as the string overload. The selected value is returned as an int
    /// count of seconds.
    /// </summary>
    public static int Resolve(this ICollection<EnvironmentSeconds> envs, int def = 0)
    {
        int bestScore = 0;

        foreach (var env in envs)
        {
            var score = MatchesEnv(env.environment, env.buildEnv, env.platform, env.envGroup);
            
            if (score > bestScore)
            {
                bestScore = score;
                def = env.value;
            }
        }

        return def;
    }

	/// <summary>
	/// When the chest is unknown or has no name, the translation key falls back to the id plus
	/// "-name".
	/// </summary>
	public static string GetChestName(string chestId)
	{
		ClientChestTemplate chestTemplate = Config.Shared.GetClientChestById(chestId);
		return Lang.Tran((chestTemplate == null || string.IsNullOrEmpty(chestTemplate.name)) ? (chestId + "-name") : chestTemplate.name);
	}

    /// <summary>
    /// Rewards can be merged only when they have the same concrete type and identical payload.
    /// Currency needs the same type and the same amount, so 100 gold and 200 gold stay separate.
    /// Chest quantity is not compared, and every other reward type returns false.
    /// </summary>
    public static bool CanAggregate(BaseReward o1, BaseReward o2)
    {
		if (o1 is CurrencyReward && o2 is CurrencyReward)
        {
            var r1 = (o1 as CurrencyReward).resource;
            var r2 = (o2 as CurrencyReward).resource;
            return (r1.type == r2.type && r1.amount == r2.amount);
        }
        else if (o1 is BattleBoosterReward && o2 is BattleBoosterReward)
        {
            return (o1 as BattleBoosterReward).boost_id == (o2 as BattleBoosterReward).boost_id;
        }
        else if (o1 is ChestReward && o2 is ChestReward)
        {
            return (o1 as ChestReward).chestId_id == (o2 as ChestReward).chestId_id;
        }
        return false;
    }
    
	/// <summary>
	/// Adds an equal sourceType check before the content comparison.
	/// </summary>
	public static bool CanAggregateWithSource(BaseReward o1, BaseReward o2)
    {
        if (o1.sourceType != o2.sourceType)
            return false;

		return CanAggregate(o1, o2);
    }

	public static int DonationChunkAmount(this AllianceProjectTemplate template)
	{
		// Rounds each chunk up so the chunks cover the full requirement, e.g. 1000 over 3 chunks
		// is 333.33, rounded up to 334. A missing template or requirement gives 0.
		return template == null || template.resourceRequired == null ? 0 : Mathf.CeilToInt((float)template.resourceRequired.amount / (float)template.donationChunks);
	}
	
	/// <summary>
	/// An item is scheduled only when it has a positive cooldown and an item id.
	/// </summary>
	public static bool IsScheduled(this ShopCategoryItem item)
	{
		return item.scheduledCoolDownInHours > 0 && !string.IsNullOrEmpty(item.itemId);
	}

	/// <summary>
	/// Counts shop items that deserve attention. A building qualifies when it is not tagged hidden,
	/// costs no Premium, and either passes its requirements or fails them only on cost. A chest
	/// qualifies when its scheduled cooldown is ready. A category whose own requirement fails
	/// counts 0, and the session needs a profile.
	/// </summary>
	public static int GetRoosterCountForShopCategory(this com.torvinex.wolf.config.ShopCategory category)
	{
        if (category == null || !Requirements.Eval(category.requirement))
        {
			return 0;
        }

		int roosterCount = 0;

        UserProfile profile = Session.Instance.Profile;
        RequirementContext ctx = new RequirementContext(profile);

		foreach (com.torvinex.wolf.config.ShopCategoryItem categoryItem in category.items)
		{
			com.torvinex.wolf.config.BuildingTemplate building = categoryItem.building;
			if (building != null && !ArrayUtils.Contains<string>(EntityTemplateCommonUtils.GetTags(building), "hidden") && !ArrayUtils.Exists<com.torvinex.wolf.config.Resource>(building.costs, (com.torvinex.wolf.config.Resource c) => c.type == com.torvinex.wolf.config.ResourceType.Premium))
			{
              	// One context is reused for all items, so Target must be reset before each
              	// evaluation.
              	ctx.Target = building;
                Requirements.EvalResult result = Requirements.EvalBuilding(ctx);

              	if (result.Passed || result.IsCostRelatedRequirementOnly())
                {
                  	roosterCount++;
                }
            }
            else
			{
              	// This branch also runs for buildings rejected above, so such an item counts only
              	// if it also carries a ready scheduled chest.
              	com.torvinex.wolf.config.ShopChestItem chest = categoryItem.chest;
              	if (chest != null && categoryItem.IsScheduled() && profile.ScheduledItems.IsItemReady(categoryItem))
				{
                  roosterCount++;
                }
            }
        }
      return roosterCount;
    }

	public static int GetRoosterCountForChestShopCategory()
	{
		com.torvinex.wolf.config.ShopCategory chestShopCategory = GetChestShopCategory();
		if (chestShopCategory != null)
		{
			return GetRoosterCountForShopCategory(chestShopCategory);
		}
		return 0;
	}

	/// <summary>
	/// Returns the first category in config order that contains any chest item, or null.
	/// </summary>
	public static com.torvinex.wolf.config.ShopCategory GetChestShopCategory()
	{
		foreach (com.torvinex.wolf.config.ShopCategory shopCategory in Config.Shared.shopCategories)
		{
			foreach (com.torvinex.wolf.config.ShopCategoryItem item in shopCategory.items)
			{
				if (item.chest != null)
				{
					return shopCategory;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Parses the role's hex colour, or returns null when none is set.
	/// </summary>
	public static Color? GetRoleColor(com.torvinex.wolf.config.AllianceRole role)
	{
		string color = role.color;
		if (!string.IsNullOrEmpty(color))
		{
			return StringUtils.GetColorFromHexString(color);
		}
		return null;
	}

	/// <summary>
	/// Searches the alliance's completed projects that have perks. For each perk it gathers the
	/// role requirements, either given directly or referenced by id from a combinator, where
	/// non-role requirements are skipped. It returns the localized text of the first perk tied to
	/// this role, or an empty string. It needs Session.Instance.MyAlliance to be set.
	/// </summary>
	public static string GetRoleBonusDescription(com.torvinex.wolf.config.AllianceRole role)
	{
		Alliance myAlliance = Session.Instance.MyAlliance;
		List<AllianceProjects.ProjectStatusPair> projectStatusPairs = myAlliance.Projects.GetProjectStatusPairs();
		List<com.torvinex.wolf.config.AllianceProjectTemplate> completedProjects = projectStatusPairs.FindAll((AllianceProjects.ProjectStatusPair p) => p.Current != null && p.Current.Complete && p.Current.Template.perks != null && p.Current.Template.perks.Length > 0).ConvertAll((AllianceProjects.ProjectStatusPair a) => a.Current.Template);
		foreach (com.torvinex.wolf.config.AllianceProjectTemplate projectTemplate in completedProjects)
		{
			com.torvinex.wolf.config.PerkTemplate[] perks = projectTemplate.perks;
			foreach (com.torvinex.wolf.config.PerkTemplate perkTemplate in perks)
			{
				if (perkTemplate != null && perkTemplate.requirement != null)
				{
					List<com.torvinex.wolf.config.AllianceRoleRequirement> roleRequirements = new List<com.torvinex.wolf.config.AllianceRoleRequirement>();
					if (perkTemplate.requirement is com.torvinex.wolf.config.AllianceRoleRequirement)
					{
						roleRequirements.Add(perkTemplate.requirement as com.torvinex.wolf.config.AllianceRoleRequirement);
					}
					else if (perkTemplate.requirement is com.torvinex.wolf.config.RequirementCombinator)
					{
						com.torvinex.wolf.config.RequirementCombinator requirementCombinator = perkTemplate.requirement as com.torvinex.wolf.config.RequirementCombinator;
						string[] requirements_id = requirementCombinator.requirements_id;
						foreach (string requirementId in requirements_id)
						{
							com.torvinex.wolf.config.AllianceRoleRequirement allianceRoleRequirement = Config.Shared.GetRequirementById(requirementId) as com.torvinex.wolf.config.AllianceRoleRequirement;
							if (allianceRoleRequirement != null)
							{
								roleRequirements.Add(allianceRoleRequirement);
							}
						}
					}
					if (roleRequirements.Any((com.torvinex.wolf.config.AllianceRoleRequirement r) => r.role_id == role.id))
					{
						return GetLocalisedPerk(perkTemplate);
					}
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Only value-modifier perks produce text, and other kinds give an empty string. Keys are
	/// "perk-&lt;type&gt;-name" and "perk-&lt;type&gt;-desc". The name falls back to the lowercased
	/// type, and the description falls back to "[PerkName] +[PerkValue]%".
	/// </summary>
	public static string GetLocalisedPerk(com.torvinex.wolf.config.PerkTemplate perk)
	{
		string result = string.Empty;
		if (perk != null && perk is com.torvinex.wolf.config.ValueModifierPerk)
		{
			com.torvinex.wolf.config.ValueModifierPerk valueModifierPerk = perk as com.torvinex.wolf.config.ValueModifierPerk;
			string perkName = Lang.Tran("perk-" + valueModifierPerk.perkType.ToString() + "-name", valueModifierPerk.perkType.ToString().ToLower());
			Dictionary<string, string> args = new Dictionary<string, string>
			{
				{
					"PerkName",
					perkName
				},
				{
					"PerkValue",
					StringUtils.Percent(valueModifierPerk.value, "###")
				}
			};
			result = Lang.Tran("perk-" + valueModifierPerk.perkType.ToString() + "-desc", args, "[PerkName] +[PerkValue]%");
		}
		return result;
	}

	/// <summary>
	/// Does nothing when there is no sprite to colour.
	/// </summary>
	public static void SetRaritySpriteColour(UISprite raritySprite, com.torvinex.wolf.config.Rarity rarity)
	{
		if (raritySprite != null)
		{
			raritySprite.color = CmsConverter.ParseColor(rarity.colour);
		}
	}

	/// <summary>
	/// Sends one analytics event describing an award. The reward type picks the item id and
	/// quantity, and quantity stays 1 for types that have none. Without a reward, a non-empty
	/// duplicateTroop reports a Spark grant instead. With neither, the event carries empty strings
	/// and quantity 1.
	/// </summary>
	public static void TrackEventForAward(string eventName, com.torvinex.wolf.commands.RewardTO reward, string duplicateTroop = null)
	{
		string itemId = string.Empty;
		int quantity = 1;
		string currencyType = string.Empty;
		string itemGroup = string.Empty;
		if (reward != null)
		{
			com.torvinex.wolf.config.BaseReward rewardTemplate = reward.rewardTemplate;
			if (rewardTemplate != null)
			{
				itemGroup = rewardTemplate.sourceType.ToString();
				if (rewardTemplate is com.torvinex.wolf.config.AllianceRoleReward)
				{
					com.torvinex.wolf.config.AllianceRoleReward allianceRoleReward = rewardTemplate as com.torvinex.wolf.config.AllianceRoleReward;
					itemId = allianceRoleReward.role_id;
				}
				else if (rewardTemplate is com.torvinex.wolf.config.BattleBoosterReward)
				{
					com.torvinex.wolf.config.BattleBoosterReward battleBoosterReward = rewardTemplate as com.torvinex.wolf.config.BattleBoosterReward;
					itemId = battleBoosterReward.boost_id;
				}
				else if (rewardTemplate is com.torvinex.wolf.config.BuildingReward)
				{
					com.torvinex.wolf.config.BuildingReward buildingReward = rewardTemplate as com.torvinex.wolf.config.BuildingReward;
					itemId = buildingReward.building_id;
				}
				else if (rewardTemplate is com.torvinex.wolf.config.ChestReward)
				{
					com.torvinex.wolf.config.ChestReward chestReward = rewardTemplate as com.torvinex.wolf.config.ChestReward;
					itemId = chestReward.chestId_id;
					quantity = chestReward.quantity;
				}
				else if (rewardTemplate is com.torvinex.wolf.config.CurrencyReward)
				{
					com.torvinex.wolf.config.CurrencyReward currencyReward = rewardTemplate as com.torvinex.wolf.config.CurrencyReward;
					// Currency rewards report the resource type name as the item, with no
					// currency-type parameter.
					itemId = currencyReward.resource.type.ToString();
					quantity = currencyReward.resource.amount;
				}
				else if (rewardTemplate is com.torvinex.wolf.config.LeagueLevelReward)
				{
					com.torvinex.wolf.config.LeagueLevelReward leagueLevelReward = rewardTemplate as com.torvinex.wolf.config.LeagueLevelReward;
					itemId = "LeagueLevel" + leagueLevelReward.level;
				}
				else if (rewardTemplate is com.torvinex.wolf.config.PlayerNameChangeReward)
				{
					com.torvinex.wolf.config.PlayerNameChangeReward playerNameChangeReward = rewardTemplate as com.torvinex.wolf.config.PlayerNameChangeReward;
					itemId = "NameChange";
					quantity = playerNameChangeReward.changes;
				}
				else if (rewardTemplate is com.torvinex.wolf.config.TroopUnlockReward)
				{
					com.torvinex.wolf.config.TroopUnlockReward troopUnlockReward = rewardTemplate as com.torvinex.wolf.config.TroopUnlockReward;
					itemId = troopUnlockReward.troopUpgradePath_id;
				}
			}
		}
		else if (!string.IsNullOrEmpty(duplicateTroop))
		{
			com.torvinex.wolf.config.TroopUpgradePath upgradePath = Config.Shared.GetTroopUpgradePathById(duplicateTroop);
			if (upgradePath != null)
			{
				// When the upgrade path is not found, quantity keeps its default of 1.
				quantity = upgradePath.sparkOnDuplicateUnlock;
			}
			itemId = "duplicate-troop";
			currencyType = "Spark";
			itemGroup = "resource";
		}
		Dictionary<string, string> eventParams = new Dictionary<string, string>
		{
			{
				"ig_item_group",
				itemGroup
			},
			{
				"ig_item",
				itemId
			},
			{
				"ig_item_quantity",
				quantity.ToString()
			}
		};
		// The currency-type parameter is only sent for the duplicate-troop case, where it is set.
		if (!string.IsNullOrEmpty(currencyType))
		{
			eventParams["ig_item_currency_type"] = currencyType;
		}
		Analytics.TrackEvent(eventName, eventParams);
	}

	/// <summary>
	/// Checks affordability of the troop's costs only; it makes no other requirement check.
	/// </summary>
	public static bool IsTroopUpgradeAvailableRightNow(UserProfile profile, com.torvinex.wolf.config.TroopTemplate troop)
	{
		return profile.Resources.CanAfford(troop.costs);
	}

	public static int GetPoolSize(com.torvinex.wolf.config.AssetPoolConfig poolConfig)
	{
		// Low-performance devices use the low-LOD pool size, and a missing config gives 0.
		return (poolConfig == null) ? 0 : ((!WolfDevice.IsLowPerformance) ? poolConfig.sizeHighLOD : poolConfig.sizeLowLOD);
	}

	public static void ShowQuest(this com.torvinex.wolf.config.QuestTemplate template)
	{
		Session.Instance.Actions.Run(template.showActions);
	}

	/// <summary>
	/// A null upgrade path matches nothing and returns null. Otherwise it returns the first
	/// building on the path with exactly this level.
	/// </summary>
	public static com.torvinex.wolf.config.BuildingTemplate GetBuildingLevel(this com.torvinex.wolf.config.BuildingUpgradePath upgradePath, int level)
	{
		return Config.Shared.buildings.FirstOrDefault((com.torvinex.wolf.config.BuildingTemplate troop) => upgradePath != null && troop.buildingUpgradePath_id == upgradePath.id && troop.level == level);
	}

	/// <summary>
	/// Picks the highest level on the path, where the first in config order wins ties, or null when
	/// the path has no buildings.
	/// </summary>
	public static com.torvinex.wolf.config.BuildingTemplate GetMaxBuildingLevel(this com.torvinex.wolf.config.BuildingUpgradePath upgradePath)
	{
		List<com.torvinex.wolf.config.BuildingTemplate> levels = (from t in Config.Shared.buildings
		where t.buildingUpgradePath_id == upgradePath.id
		select t).ToList();
		com.torvinex.wolf.config.BuildingTemplate buildingTemplate = levels.FirstOrDefault();
		foreach (com.torvinex.wolf.config.BuildingTemplate levelTemplate in levels)
		{
			if (levelTemplate.level > buildingTemplate.level)
			{
				buildingTemplate = levelTemplate;
			}
		}
		return buildingTemplate;
	}

	/// <summary>
	/// Returns null for a missing template or path, and also at the top level, where no level+1
	/// exists.
	/// </summary>
	public static com.torvinex.wolf.config.BuildingTemplate GetNextLevel(this com.torvinex.wolf.config.BuildingTemplate buildingTemplate)
	{
		return (buildingTemplate == null || buildingTemplate.buildingUpgradePath == null) ? null : Config.Shared.buildings.FirstOrDefault((com.torvinex.wolf.config.BuildingTemplate building) => building.buildingUpgradePath == buildingTemplate.buildingUpgradePath && building.level == buildingTemplate.level + 1);
	}

	/// <summary>
	/// Finds the first shop chest item, across all categories, whose chest id list contains this
	/// client chest's id. Returns null if none does.
	/// </summary>
	public static com.torvinex.wolf.config.ShopChestItem GetShopChestItem(this com.torvinex.wolf.config.ClientChestTemplate clientChest)
	{
		if (clientChest != null)
		{
			foreach (com.torvinex.wolf.config.ShopCategory shopCategory in Config.Shared.shopCategories)
			{
				foreach (com.torvinex.wolf.config.ShopCategoryItem item in shopCategory.items)
				{
					if (item.chest != null)
					{
						string[] chestIds = item.chest.chestIds;
						foreach (string chestId in chestIds)
						{
							if (chestId == clientChest.chest)
							{
								return item.chest;
							}
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Does nothing when the chest is not sold in the shop. Otherwise it asks Requirements.Act to
	/// handle the cost and starts the purchase only from the callback when it reports success.
	/// </summary>
	public static void TryBuy(this com.torvinex.wolf.config.ClientChestTemplate chest)
	{
		com.torvinex.wolf.config.ShopChestItem shopChest = chest.GetShopChestItem();
		if (shopChest != null)
		{
			Requirements.Act(shopChest.cost, delegate(RequirementActionResult result)
			{
				if (result.Success)
				{
					BuyChestCommand.StartCoroutine(shopChest, string.Empty);
				}
			});
		}
	}

	public static Vector3 ToUnityVector(this com.torvinex.wolf.config.Vector3f i)
	{
		return new Vector3(i.x, i.y, i.z);
	}

	/// <summary>
	/// Returns the first template of the given type in this config, or null.
	/// </summary>
	public static com.torvinex.wolf.config.ResourceTemplate GetResourceTemplateByType(this com.torvinex.wolf.config.GameConfig config, com.torvinex.wolf.config.ResourceType type)
	{
		return (from t in config.resourceTemplates
		where t.type == type
		select t).FirstOrDefault();
	}

	/// <summary>
	/// What a resource bundle gives: its absolute amount, or else its percentage of the player's
	/// storage cap for the resource (at least 1).
	/// </summary>
	public static Resource GetPurchaseResource(this ResourceBundle bundle)
	{
		// A positive absolute amount wins. Otherwise, with a profile, the amount is a percentage
		// of the cap, e.g. cap 5000 at 25 gives 1250, and cap 0 still gives 1. Without a profile
		// the non-positive amount is kept as is.
		int amount = bundle.absoluteAmount;
		if (amount <= 0 && Session.HasProfile)
		{
			int cap = Session.Instance.Profile.Resources.GetCap(bundle.type);
			amount = Math.Max(1, Mathf.CeilToInt(cap * bundle.percentageFill / 100f));
		}
		return CreateResource(bundle.type, amount);
	}

	/// <summary>
	/// Resolves against Config.Shared; null when the type has no template.
	/// </summary>
	public static com.torvinex.wolf.config.ResourceTemplate GetResourceTemplateByType(com.torvinex.wolf.config.ResourceType type)
	{
		return Config.Shared.GetResourceTemplateByType(type);
	}

	/// <summary>
	/// False when the config is not loaded or the source id is not a client chest.
	/// </summary>
	public static bool IsFromSupplyDrop(this com.torvinex.wolf.config.BaseReward reward)
	{
		bool result = false;
		if (Config.Shared != null)
		{
			com.torvinex.wolf.config.ClientChestTemplate clientChestById = Config.Shared.GetClientChestById(reward.sourceId);
			result = (clientChestById != null && clientChestById.supplyDrop);
		}
		return result;
	}

	/// <summary>
	/// Compares strings so that digit runs compare by number and other characters compare
	/// case-insensitively. For example, "item9" sorts before "item10" and "A1" equals "a01". Only
	/// the sign of the result is meaningful.
	/// </summary>
	public static int NaturalSortCompare(string aStr, string bStr)
	{
		int aIndex = 0;
		int bIndex = 0;
		int result = 0;
		char[] aChars = aStr.ToCharArray();
		char[] bChars = bStr.ToCharArray();
		while (result == 0 && aIndex < aChars.Length && bIndex < bChars.Length)
		{
			if (char.IsDigit(aChars[aIndex]) && char.IsDigit(bChars[bIndex]))
			{
				int aEnd = Array.FindIndex(aChars, aIndex, (char c) => !char.IsDigit(c));
				if (aEnd == -1)
				{
					aEnd = aChars.Length;
				}
				int bEnd = Array.FindIndex(bChars, bIndex, (char c) => !char.IsDigit(c));
				if (bEnd == -1)
				{
					bEnd = bChars.Length;
				}
				// Both digit runs are parsed whole and compared numerically, then both indices
				// skip past them.
				result = Math.Sign(long.Parse(aStr.Substring(aIndex, aEnd - aIndex)) - long.Parse(bStr.Substring(bIndex, bEnd - bIndex)));
				aIndex = aEnd;
				bIndex = bEnd;
			}
			else
			{
				// Mixed digit/letter positions fall here and compare by lowercased character code.
				result = char.ToLower(aChars[aIndex++]) - char.ToLower(bChars[bIndex++]);
			}
		}
		// When one string is a prefix of the other, the longer one sorts after, e.g. "ab" is
		// greater than "a".
		if (result == 0)
		{
			if (aIndex < aChars.Length)
			{
				result = 1;
			}
			if (bIndex < bChars.Length)
			{
				result = -1;
			}
		}
		return result;
	}
}
