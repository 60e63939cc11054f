/*
 * Holds the game-wide settings record and moves it to and from the keyed binary stream that
 * ValvivexItem defines. ReadKey fills one field for each incoming key and skips keys it does not
 * know. Write emits each field under the same key, but only when it differs from its initializer,
 * so a value left at zero, empty or null reads back as that same default. Fields ending in _id
 * store only a reference: the matching properties resolve it through GetDb<GameConfig>() on first
 * use and keep the result in a private cache field until _IsPropertyDirty reports it stale against
 * the id.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Game-wide settings.
	/// </summary>
	public class GlobalsConfig : ValvivexItem
	{
		/// <summary>
		/// Nested objects like this one are written whole under their key and read back with
		/// ReadObject; null means the key is left out of the stream.
		/// </summary>
		[DefaultValue(null)]
		public Resource allianceCreateCost = null;

		/// <summary>
		/// Only the id string is stored and serialized; the allianceCreatorRole property below
		/// turns it into an AllianceRole through the game config.
		/// </summary>
		[DefaultValue("")]
		public string allianceCreatorRole_id = string.Empty;

		[DefaultValue("")]
		public string allianceDefaultRole_id = string.Empty;

		/// <summary>
		/// Unlike the scalar fields this array has no DefaultValue; it starts empty rather than
		/// null, and Write emits it whenever it is not null, so an empty array is still written
		/// under key 4.
		/// </summary>
		public BaseAction[] battleBtnNeedsUnwrapAction = new BaseAction[0];

		[DefaultValue(null)]
		public CanvasLayoutConfig defaultCanvasLayout = null;

		[DefaultValue("")]
		public string defaultDroneTemplate_id = string.Empty;

		[DefaultValue(0)]
		public int eliteModeHonourThreshold = 0;

		[DefaultValue(0)]
		public int lodLowAndroidGraphicsMemory = 0;

		[DefaultValue(0)]
		public int lowMemoryThresholdMb = 0;

		/// <summary>
		/// The alliance limits are uint and go through ReadUint and the unsigned Write, while the
		/// int settings around them use the zigzag ReadIntZ and WriteZ pair; changing a field
		/// between int and uint changes its wire form.
		/// </summary>
		[DefaultValue(0)]
		public uint maxAllianceComment = 0;

		[DefaultValue(0)]
		public uint maxAllianceName = 0;

		[DefaultValue(0)]
		public int maxPlayerName = 0;

		/// <summary>
		/// Read as a whole through ReadFloats under key 13, replacing the empty initial array
		/// rather than adding to it.
		/// </summary>
		public float[] memberLastActivityThresholdsMins = new float[0];

		[DefaultValue(0)]
		public int minAllianceName = 0;

		[DefaultValue(0)]
		public int minDiamondConfirmation = 0;

		[DefaultValue(0)]
		public int minSendDelayAfterResponseMs = 0;

		[DefaultValue(0)]
		public int networkBatchSize = 0;

		[DefaultValue(0)]
		public int networkConnectInterval = 0;

		[DefaultValue(0)]
		public int networkFlushInterval = 0;

		[DefaultValue("")]
		public string projectSelectedPrefab_id = string.Empty;

		[DefaultValue(0)]
		public int rateGameBattleCount = 0;

		[DefaultValue(0)]
		public int rateGameCastleLevel = 0;

		/// <summary>
		/// The castle level from which the player may join or found an alliance; below it the
		/// kingdom is only previewed.
		/// </summary>
		[DefaultValue(0)]
		public int allianceUnlockCastleLevel = 0;

		/// <summary>
		/// Where the rate-us prompt sends the player (the game's page in the store); none turns the
		/// prompt off.
		/// </summary>
		[DefaultValue("")]
		public string rateGameUrl = string.Empty;

		/// <summary>
		/// Read with ReadObjects from the element type alone, without the factory that
		/// battleBtnNeedsUnwrapAction uses.
		/// </summary>
		public ResBarVisibility[] resBarVisibility = new ResBarVisibility[0];

		[DefaultValue(0)]
		public uint stoneRechargeTimeSeconds = 0;

		[DefaultValue("")]
		public string troopDamage_id = string.Empty;

		public float[] vfxDamageHealthThresholds = new float[0];

		[DefaultValue("")]
		public string warOutpostSelectedPrefab_id = string.Empty;

		[DefaultValue(null)]
		public PrototypeConfig fightSelfPrototypeConfig = null;

		public Resource[] workshopSlots = new Resource[0];

		[DefaultValue(null)]
		public VFXNodeConfig vfxNodeConfig = null;
		/// <summary>
		/// A/B test group the player is in, reported with each analytics event.
		/// </summary>
		[DefaultValue("")]
		public string abTestTrackerGroup1 = string.Empty;

		/// <summary>
		/// A/B test group the player is in, reported with each analytics event.
		/// </summary>
		[DefaultValue("")]
		public string abTestTrackerGroup2 = string.Empty;

		/// <summary>
		/// A/B test group the player is in, reported with each analytics event.
		/// </summary>
		[DefaultValue("")]
		public string abTestTrackerGroup3 = string.Empty;

		/// <summary>
		/// A/B test group the player is in, reported with each analytics event.
		/// </summary>
		[DefaultValue("")]
		public string abTestTrackerGroup4 = string.Empty;

		/// <summary>
		/// A/B test name the player is in, reported with each analytics event.
		/// </summary>
		[DefaultValue("")]
		public string abTestTrackerName1 = string.Empty;

		/// <summary>
		/// A/B test name the player is in, reported with each analytics event.
		/// </summary>
		[DefaultValue("")]
		public string abTestTrackerName2 = string.Empty;

		/// <summary>
		/// A/B test name the player is in, reported with each analytics event.
		/// </summary>
		[DefaultValue("")]
		public string abTestTrackerName3 = string.Empty;

		/// <summary>
		/// A/B test name the player is in, reported with each analytics event.
		/// </summary>
		[DefaultValue("")]
		public string abTestTrackerName4 = string.Empty;

		/// <summary>
		/// Key 100 is the extensions slot that every config type here with extensions uses.
		/// </summary>
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		/// <summary>
		/// Both constructors only pass the root on to ValvivexItem; the parameterless one passes
		/// null.
		/// </summary>
		public GlobalsConfig() : base(null)
		{
		}

		public GlobalsConfig(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Cache behind allianceCreatorRole, refreshed by its getter and never serialized itself.
		/// </summary>
		private AllianceRole _allianceCreatorRole;

		/// <summary>
		/// JsonIgnore keeps the resolved role out of JSON, so only allianceCreatorRole_id is
		/// stored; the binary Write never touches it either.
		/// </summary>
		[JsonIgnore]
		public AllianceRole allianceCreatorRole
		{
			get
			{
				// The lookup runs only when _IsPropertyDirty reports that the cache does not match
				// the current id; otherwise repeated reads return the cached instance without
				// querying GetDb<GameConfig>().
				if (_IsPropertyDirty(_allianceCreatorRole, allianceCreatorRole_id)) { _allianceCreatorRole = GetDb<GameConfig>().GetAllianceRoleConfigById(allianceCreatorRole_id); }
				return _allianceCreatorRole;
			}
		}

		private AllianceRole _allianceDefaultRole;

		[JsonIgnore]
		public AllianceRole allianceDefaultRole
		{
			get
			{
				// Same lazy pattern as allianceCreatorRole, keyed by allianceDefaultRole_id.
				if (_IsPropertyDirty(_allianceDefaultRole, allianceDefaultRole_id)) { _allianceDefaultRole = GetDb<GameConfig>().GetAllianceRoleConfigById(allianceDefaultRole_id); }
				return _allianceDefaultRole;
			}
		}

		private TroopTemplate _defaultDroneTemplate;

		[JsonIgnore]
		public TroopTemplate defaultDroneTemplate
		{
			get
			{
				// Resolved through GetTroopById, so this id must name a troop template rather than
				// a unity asset.
				if (_IsPropertyDirty(_defaultDroneTemplate, defaultDroneTemplate_id)) { _defaultDroneTemplate = GetDb<GameConfig>().GetTroopById(defaultDroneTemplate_id); }
				return _defaultDroneTemplate;
			}
		}

		private UnityAsset _projectSelectedPrefab;

		[JsonIgnore]
		public UnityAsset projectSelectedPrefab
		{
			get
			{
				// projectSelectedPrefab, troopDamage and warOutpostSelectedPrefab all resolve
				// through GetUnityAssetById.
				if (_IsPropertyDirty(_projectSelectedPrefab, projectSelectedPrefab_id)) { _projectSelectedPrefab = GetDb<GameConfig>().GetUnityAssetById(projectSelectedPrefab_id); }
				return _projectSelectedPrefab;
			}
		}

		private UnityAsset _troopDamage;

		[JsonIgnore]
		public UnityAsset troopDamage
		{
			get
			{
				if (_IsPropertyDirty(_troopDamage, troopDamage_id)) { _troopDamage = GetDb<GameConfig>().GetUnityAssetById(troopDamage_id); }
				return _troopDamage;
			}
		}

		private UnityAsset _warOutpostSelectedPrefab;

		[JsonIgnore]
		public UnityAsset warOutpostSelectedPrefab
		{
			get
			{
				if (_IsPropertyDirty(_warOutpostSelectedPrefab, warOutpostSelectedPrefab_id)) { _warOutpostSelectedPrefab = GetDb<GameConfig>().GetUnityAssetById(warOutpostSelectedPrefab_id); }
				return _warOutpostSelectedPrefab;
			}
		}

		/// <summary>
		/// Handles one key. Each case overwrites its field, so a repeated key leaves the last value
		/// read, and a key absent from the stream leaves the field at its initializer.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: allianceCreateCost = (Resource)_input.ReadObject(typeof(Resource)); break;
			case 2: allianceCreatorRole_id = _input.ReadString(); break;
			case 3: allianceDefaultRole_id = _input.ReadString(); break;
			// Each BaseAction is built by BaseAction.ReadAndCreate rather than from the declared
			// type alone, so that factory decides the class of each element.
			case 4: battleBtnNeedsUnwrapAction = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate); break;
			case 5: defaultCanvasLayout = (CanvasLayoutConfig)_input.ReadObject(typeof(CanvasLayoutConfig)); break;
			case 6: defaultDroneTemplate_id = _input.ReadString(); break;
			// ReadIntZ pairs with WriteZ. Zigzag maps -1 to 1 and 1 to 2, so small negative
			// settings stay short; reading such a field with ReadUint would give a different
			// number.
			case 7: eliteModeHonourThreshold = _input.ReadIntZ(); break;
			case 8: lodLowAndroidGraphicsMemory = _input.ReadIntZ(); break;
			case 9: lowMemoryThresholdMb = _input.ReadIntZ(); break;
			case 10: maxAllianceComment = _input.ReadUint(); break;
			case 11: maxAllianceName = _input.ReadUint(); break;
			case 12: maxPlayerName = _input.ReadIntZ(); break;
			case 13: memberLastActivityThresholdsMins = _input.ReadFloats(); break;
			case 14: minAllianceName = _input.ReadIntZ(); break;
			case 15: minDiamondConfirmation = _input.ReadIntZ(); break;
			case 16: minSendDelayAfterResponseMs = _input.ReadIntZ(); break;
			case 17: networkBatchSize = _input.ReadIntZ(); break;
			case 18: networkConnectInterval = _input.ReadIntZ(); break;
			case 19: networkFlushInterval = _input.ReadIntZ(); break;
			case 20: projectSelectedPrefab_id = _input.ReadString(); break;
			case 21: rateGameBattleCount = _input.ReadIntZ(); break;
			case 22: rateGameCastleLevel = _input.ReadIntZ(); break;
			// Keys 120 and 121 sit between 22 and 23 here and in Write. Since dispatch is by key,
			// the order of cases and writes does not affect reading; only the key numbers must
			// stay fixed.
			case 120: rateGameUrl = _input.ReadString(); break;
			case 121: allianceUnlockCastleLevel = _input.ReadIntZ(); break;
			case 23: resBarVisibility = (ResBarVisibility[])_input.ReadObjects(typeof(ResBarVisibility)); break;
			case 24: stoneRechargeTimeSeconds = _input.ReadUint(); break;
			case 25: troopDamage_id = _input.ReadString(); break;
			case 26: vfxDamageHealthThresholds = _input.ReadFloats(); break;
			case 27: warOutpostSelectedPrefab_id = _input.ReadString(); break;
			case 28: fightSelfPrototypeConfig = (PrototypeConfig)_input.ReadObject(typeof(PrototypeConfig)); break;
			case 29: workshopSlots = (Resource[])_input.ReadObjects(typeof(Resource)); break;
			case 40: vfxNodeConfig = (VFXNodeConfig)_input.ReadObject(typeof(VFXNodeConfig)); break;
			case 30: abTestTrackerGroup1 = _input.ReadString(); break;
			case 31: abTestTrackerGroup2 = _input.ReadString(); break;
			case 32: abTestTrackerGroup3 = _input.ReadString(); break;
			case 33: abTestTrackerGroup4 = _input.ReadString(); break;
			case 34: abTestTrackerName1 = _input.ReadString(); break;
			case 35: abTestTrackerName2 = _input.ReadString(); break;
			case 36: abTestTrackerName3 = _input.ReadString(); break;
			case 37: abTestTrackerName4 = _input.ReadString(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Unknown keys are skipped, so a stream with keys this class does not handle still
			// loads, and data under a key dropped from the switch is discarded rather than causing
			// a failure.
			default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Writes each non-default field with the key ReadKey expects for it; the two methods must
		/// be changed together whenever a key is added or renumbered.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (allianceCreateCost != null) { _output.Write(1, allianceCreateCost); }
			if (!string.IsNullOrEmpty(allianceCreatorRole_id)) { _output.Write(2, allianceCreatorRole_id); }
			if (!string.IsNullOrEmpty(allianceDefaultRole_id)) { _output.Write(3, allianceDefaultRole_id); }
			// Arrays are tested only for null, not for length, so the empty arrays set by the
			// initializers are still written.
			if (battleBtnNeedsUnwrapAction != null) { _output.Write(4, battleBtnNeedsUnwrapAction); }
			if (defaultCanvasLayout != null) { _output.Write(5, defaultCanvasLayout); }
			if (!string.IsNullOrEmpty(defaultDroneTemplate_id)) { _output.Write(6, defaultDroneTemplate_id); }
			// A zero setting is omitted; reading the result back leaves the field at its
			// initializer 0, so the round trip keeps the value.
			if (eliteModeHonourThreshold != 0) { _output.WriteZ(7, eliteModeHonourThreshold); }
			if (lodLowAndroidGraphicsMemory != 0) { _output.WriteZ(8, lodLowAndroidGraphicsMemory); }
			if (lowMemoryThresholdMb != 0) { _output.WriteZ(9, lowMemoryThresholdMb); }
			// uint limits use the unsigned Write overload, matching ReadUint in ReadKey.
			if (maxAllianceComment != 0) { _output.Write(10, maxAllianceComment); }
			if (maxAllianceName != 0) { _output.Write(11, maxAllianceName); }
			if (maxPlayerName != 0) { _output.WriteZ(12, maxPlayerName); }
			if (memberLastActivityThresholdsMins != null) { _output.Write(13, memberLastActivityThresholdsMins); }
			if (minAllianceName != 0) { _output.WriteZ(14, minAllianceName); }
			if (minDiamondConfirmation != 0) { _output.WriteZ(15, minDiamondConfirmation); }
			if (minSendDelayAfterResponseMs != 0) { _output.WriteZ(16, minSendDelayAfterResponseMs); }
			if (networkBatchSize != 0) { _output.WriteZ(17, networkBatchSize); }
			if (networkConnectInterval != 0) { _output.WriteZ(18, networkConnectInterval); }
			if (networkFlushInterval != 0) { _output.WriteZ(19, networkFlushInterval); }
			if (!string.IsNullOrEmpty(projectSelectedPrefab_id)) { _output.Write(20, projectSelectedPrefab_id); }
			if (rateGameBattleCount != 0) { _output.WriteZ(21, rateGameBattleCount); }
			if (rateGameCastleLevel != 0) { _output.WriteZ(22, rateGameCastleLevel); }
			// Example: with rateGameUrl empty and allianceUnlockCastleLevel 5, only key 121 is
			// written, zigzag-encoded as 10.
			if (!string.IsNullOrEmpty(rateGameUrl)) { _output.Write(120, rateGameUrl); }
			if (allianceUnlockCastleLevel != 0) { _output.WriteZ(121, allianceUnlockCastleLevel); }
			if (resBarVisibility != null) { _output.Write(23, resBarVisibility); }
			if (stoneRechargeTimeSeconds != 0) { _output.Write(24, stoneRechargeTimeSeconds); }
			if (!string.IsNullOrEmpty(troopDamage_id)) { _output.Write(25, troopDamage_id); }
			if (vfxDamageHealthThresholds != null) { _output.Write(26, vfxDamageHealthThresholds); }
			if (!string.IsNullOrEmpty(warOutpostSelectedPrefab_id)) { _output.Write(27, warOutpostSelectedPrefab_id); }
			if (fightSelfPrototypeConfig != null) { _output.Write(28, fightSelfPrototypeConfig); }
			if (workshopSlots != null) { _output.Write(29, workshopSlots); }
			if (vfxNodeConfig != null) { _output.Write(40, vfxNodeConfig); }
			if (!string.IsNullOrEmpty(abTestTrackerGroup1)) { _output.Write(30, abTestTrackerGroup1); }
			if (!string.IsNullOrEmpty(abTestTrackerGroup2)) { _output.Write(31, abTestTrackerGroup2); }
			if (!string.IsNullOrEmpty(abTestTrackerGroup3)) { _output.Write(32, abTestTrackerGroup3); }
			if (!string.IsNullOrEmpty(abTestTrackerGroup4)) { _output.Write(33, abTestTrackerGroup4); }
			if (!string.IsNullOrEmpty(abTestTrackerName1)) { _output.Write(34, abTestTrackerName1); }
			if (!string.IsNullOrEmpty(abTestTrackerName2)) { _output.Write(35, abTestTrackerName2); }
			if (!string.IsNullOrEmpty(abTestTrackerName3)) { _output.Write(36, abTestTrackerName3); }
			if (!string.IsNullOrEmpty(abTestTrackerName4)) { _output.Write(37, abTestTrackerName4); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
