/*
 * Describes one troop level as an EntityTemplate extended with its upgrade path, xp cost, combat
 * and movement numbers, rewards, abilities and prefabs. Ids read from the binary form are kept as
 * strings. A getter turns each id into a config object through GetDb<GameConfig>() only when it is
 * first used, and caches the result in a private field. ReadKey handles this class's keys and
 * passes every other key to EntityTemplate, and Write emits the entity's fields before its own.
 * The two classes therefore share one key space, and no key handled here can also reach
 * EntityTemplate.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// One level of a troop. The troop's upgrade path ties its levels together; the entity fields of
	/// EntityTemplate use the same key space.
	/// </summary>
	public class TroopTemplate : EntityTemplate
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string troopUpgradePath_id = string.Empty;

		[DefaultValue(0)]
		public int xpRequired = 0;

		[DefaultValue(0)]
		public int offensivePower = 0;

		[DefaultValue(0)]
		public int returnTimeSeconds = 0;

		public BaseReward[] upgradeRewards = new BaseReward[0];

		public string[] tags = new string[0];

		public string[] abilities_id = new string[0];

		public string[] passiveEffects_id = new string[0];

		[DefaultValue("")]
		public string abilityAfterEntrance_id = string.Empty;

		/// <summary>
		/// Nested object under key 24, read as a whole TroopStageTemplate with its own keys. It
		/// stays null when key 24 is absent, and Write then leaves it out.
		/// </summary>
		[DefaultValue(null)]
		public TroopStageTemplate troopStage = null;

		[DefaultValue(0f)]
		public float speed = 0f;

		[DefaultValue(0f)]
		public float flightHeight = 0f;

		[DefaultValue(0f)]
		public float physicalRadius = 0f;

		[DefaultValue("")]
		public string entrance_id = string.Empty;

		public FactionPrefab[] factionPrefab = new FactionPrefab[0];

		[DefaultValue(0f)]
		public float projectileTargetHeight = 0f;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public TroopTemplate()
		{
		}

		public TroopTemplate(ValvivexRoot root) : base(root)
		{
		}

		private TroopUpgradePath _troopUpgradePath;

		[JsonIgnore]
		public TroopUpgradePath troopUpgradePath
		{
			get
			{
				// The lookup runs only when _IsPropertyDirty returns true for the cached path and
				// the current id. Otherwise the stored result is returned without calling GetDb.
				if (_IsPropertyDirty(_troopUpgradePath, troopUpgradePath_id)) { _troopUpgradePath = GetDb<GameConfig>().GetTroopUpgradePathById(troopUpgradePath_id); }
				return _troopUpgradePath;
			}
		}

		private AbilityTemplate[] _abilities;

		[JsonIgnore]
		public AbilityTemplate[] abilities
		{
			get
			{
				// This cache is keyed only on null, unlike the single-id getters. Once the list is
				// built, later changes to abilities_id are not picked up. If GetAbilitiesList
				// returns null, the lookup runs again on every call.
				if (_abilities == null) { _abilities = GetDb<GameConfig>().GetAbilitiesList(abilities_id); }
				return _abilities;
			}
		}

		private EffectTemplate[] _passiveEffects;

		[JsonIgnore]
		public EffectTemplate[] passiveEffects
		{
			get
			{
				// Uses the same null-keyed cache as abilities, built from passiveEffects_id
				// through GetEffectsList.
				if (_passiveEffects == null) { _passiveEffects = GetDb<GameConfig>().GetEffectsList(passiveEffects_id); }
				return _passiveEffects;
			}
		}

		private AbilityTemplate _abilityAfterEntrance;

		[JsonIgnore]
		public AbilityTemplate abilityAfterEntrance
		{
			get
			{
				if (_IsPropertyDirty(_abilityAfterEntrance, abilityAfterEntrance_id)) { _abilityAfterEntrance = GetDb<GameConfig>().GetAbilityById(abilityAfterEntrance_id); }
				return _abilityAfterEntrance;
			}
		}

		private EntranceTemplate _entrance;

		[JsonIgnore]
		public EntranceTemplate entrance
		{
			get
			{
				if (_IsPropertyDirty(_entrance, entrance_id)) { _entrance = GetDb<GameConfig>().GetEntranceById(entrance_id); }
				return _entrance;
			}
		}

		/// <summary>
		/// Each case replaces its field, so a key that appears twice keeps the later value, and
		/// arrays are replaced whole rather than appended. Every key not listed, such as 1, 5, 6 or
		/// 10 to 19, falls through to EntityTemplate.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 2: id = _input.ReadString(); break;
			case 3: troopUpgradePath_id = _input.ReadString(); break;
			case 4: xpRequired = _input.ReadIntZ(); break;
			case 7: offensivePower = _input.ReadIntZ(); break;
			case 8: returnTimeSeconds = _input.ReadIntZ(); break;
			// Rewards are built through BaseReward.ReadAndCreate rather than by type alone, so
			// that factory creates each element.
			case 9: upgradeRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate); break;
			case 20: tags = _input.ReadStrings(); break;
			case 21: abilities_id = _input.ReadStrings(); break;
			case 22: passiveEffects_id = _input.ReadStrings(); break;
			case 23: abilityAfterEntrance_id = _input.ReadString(); break;
			case 24: troopStage = (TroopStageTemplate)_input.ReadObject(typeof(TroopStageTemplate)); break;
			case 25: speed = _input.ReadFloat(); break;
			case 26: flightHeight = _input.ReadFloat(); break;
			case 27: physicalRadius = _input.ReadFloat(); break;
			case 28: entrance_id = _input.ReadString(); break;
			case 29: factionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab)); break;
			case 30: projectileTargetHeight = _input.ReadFloat(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: base.ReadKey(_key, _input); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// base.Write runs first, so EntityTemplate's keys come before this class's keys 2 to
			// 100 in the output.
			base.Write(_output);
			// Empty strings, zeros and null objects are left out, and reading then keeps the
			// initializer value, so these fields survive a round trip. For example, xpRequired 0
			// writes nothing for key 4 and reads back as 0.
			if (!string.IsNullOrEmpty(id)) { _output.Write(2, id); }
			if (!string.IsNullOrEmpty(troopUpgradePath_id)) { _output.Write(3, troopUpgradePath_id); }
			if (xpRequired != 0) { _output.WriteZ(4, xpRequired); }
			if (offensivePower != 0) { _output.WriteZ(7, offensivePower); }
			if (returnTimeSeconds != 0) { _output.WriteZ(8, returnTimeSeconds); }
			// Arrays are checked only for null, so an empty rewards or tags array is still written
			// under its key.
			if (upgradeRewards != null) { _output.Write(9, upgradeRewards); }
			if (tags != null) { _output.Write(20, tags); }
			if (abilities_id != null) { _output.Write(21, abilities_id); }
			if (passiveEffects_id != null) { _output.Write(22, passiveEffects_id); }
			if (!string.IsNullOrEmpty(abilityAfterEntrance_id)) { _output.Write(23, abilityAfterEntrance_id); }
			if (troopStage != null) { _output.Write(24, troopStage); }
			// Floats are compared with 0f. -0f equals 0f, so it is left out too and reads back as
			// 0f.
			if (speed != 0f) { _output.Write(25, speed); }
			if (flightHeight != 0f) { _output.Write(26, flightHeight); }
			if (physicalRadius != 0f) { _output.Write(27, physicalRadius); }
			if (!string.IsNullOrEmpty(entrance_id)) { _output.Write(28, entrance_id); }
			if (factionPrefab != null) { _output.Write(29, factionPrefab); }
			if (projectileTargetHeight != 0f) { _output.Write(30, projectileTargetHeight); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
