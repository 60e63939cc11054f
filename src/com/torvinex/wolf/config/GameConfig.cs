/*
 * Reads and writes the whole config tree under numbered keys and resolves ids for the items inside
 * it. ReadKey assigns each list or section as its key arrives, Write emits them again under the
 * same numbers, and the Get...ById and Get...List methods send every id look-up through FindById,
 * whose per-array index sits in _indexes. Items such as EmblemLayer and FormChangeTemplate reach
 * these methods through GetDb<GameConfig>(), so their lazy properties see whatever lists were last
 * read. The single sections stay null until their key is read.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// The game config database: every template list, the game-wide settings, and the look-ups
	/// that the generated *_id properties call. Each list is indexed by id on its first look-up;
	/// reading new data replaces the lists, and a replaced list is indexed again.
	/// </summary>
	public class GameConfig : ValvivexDatabase
	{
		/// <summary>
		/// Every list starts as its own empty array, never null, so look-ups and Write work before
		/// any data arrives; an empty array gets an empty index and every look-up on it returns
		/// null.
		/// </summary>
		public AbilityTemplate[] abilities = new AbilityTemplate[0];

		public ActionGroup[] actionGroups = new ActionGroup[0];

		public AllianceProjectTemplate[] allianceProjects = new AllianceProjectTemplate[0];

		public AllianceRole[] allianceRoleConfigs = new AllianceRole[0];

		public AlliancePortalTemplate[] alliancePortals = new AlliancePortalTemplate[0];

		public AttachmentTemplate[] attachments = new AttachmentTemplate[0];

		public AvatarTemplate[] avatars = new AvatarTemplate[0];

		public BattleBoost[] boosts = new BattleBoost[0];

		/// <summary>
		/// battleZoneConfig is an array despite its singular name; it is read from key 59.
		/// </summary>
		public BattleZoneTemplate[] battleZoneConfig = new BattleZoneTemplate[0];

		public BuildingInfoTemplate[] buildingInfos = new BuildingInfoTemplate[0];

		public BuildingTemplate[] buildings = new BuildingTemplate[0];

		public BuildingUpgradePath[] buildingUpgradePaths = new BuildingUpgradePath[0];

		public CampaignGroup[] campaignGroups = new CampaignGroup[0];

		public CampaignLevel[] campaignLevels = new CampaignLevel[0];

		public CanvasConfig[] canvases = new CanvasConfig[0];

		public CharacterTemplate[] characterTemplates = new CharacterTemplate[0];

		public ClientChestTemplate[] clientChests = new ClientChestTemplate[0];

		/// <summary>
		/// Switches of client behaviour, by ClientFeatureFlags.ClientFeatureType name.
		/// </summary>
		public ClientFeatureTemplate[] clientFeatures = new ClientFeatureTemplate[0];

		public ContestTemplate[] contests = new ContestTemplate[0];

		public DeviceProfileTemplate[] deviceProfiles = new DeviceProfileTemplate[0];

		public DialogueActionType[] dialogueActionTypes = new DialogueActionType[0];

		/// <summary>
		/// effects backs GetEffectsList, which FormChangeTemplate.effects calls with its
		/// effects_id.
		/// </summary>
		public EffectTemplate[] effects = new EffectTemplate[0];

		public EntranceTemplate[] entrances = new EntranceTemplate[0];

		/// <summary>
		/// emblems holds EmblemLayer items, read from key 20 and indexed by their own id, not their
		/// image_id.
		/// </summary>
		public EmblemLayer[] emblems = new EmblemLayer[0];

		public FactionConfig[] factionConfigs = new FactionConfig[0];

		public FactionSFXConfig[] factionSFXConfigs = new FactionSFXConfig[0];

		public FaqCategory[] faqCategories = new FaqCategory[0];

		public FeedbackLayer[] feedbackLayers = new FeedbackLayer[0];

		public FlagColour[] flagColours = new FlagColour[0];

		public FormChangeTemplate[] formChanges = new FormChangeTemplate[0];

		public InAppPurchaseBundle[] inAppPurchaseBundles = new InAppPurchaseBundle[0];

		public InAppPurchaseTimeline[] inAppPurchaseBundleTimelines = new InAppPurchaseTimeline[0];

		public InAppPurchaseSku[] inAppPurchaseSkus = new InAppPurchaseSku[0];

		public NotificationTemplate[] notifications = new NotificationTemplate[0];

		public PatternLayer[] patterns = new PatternLayer[0];

		public PerkTemplate[] perks = new PerkTemplate[0];

		public PlayerStat[] playerStats = new PlayerStat[0];

		public ProjectileTemplate[] projectiles = new ProjectileTemplate[0];

		public PlayerSwitch[] playerSwitches = new PlayerSwitch[0];

		public AssetPoolConfig[] pools = new AssetPoolConfig[0];

		/// <summary>
		/// pvpBattleConfig is also an array, read from key 36.
		/// </summary>
		public PVPBattleConfig[] pvpBattleConfig = new PVPBattleConfig[0];

		public QuestTemplate[] quests = new QuestTemplate[0];

		public PlayerLevel[] playerLevels = new PlayerLevel[0];

		public RequirementTemplate[] requirements = new RequirementTemplate[0];

		public ResourceBundle[] resourceBundles = new ResourceBundle[0];

		/// <summary>
		/// resourceTemplates is searched by type in GetResourceTemplateByType rather than by id, so
		/// it never gets an entry in _indexes.
		/// </summary>
		public ResourceTemplate[] resourceTemplates = new ResourceTemplate[0];

		public ScalingSprite[] scalingSprites = new ScalingSprite[0];

		public ShopCategory[] shopCategories = new ShopCategory[0];

		public ShopChestItem[] shopChests = new ShopChestItem[0];

		public ShopHighlightedItem[] shopHighlightedItems = new ShopHighlightedItem[0];

		public ShuttleTemplate[] shuttleTemplates = new ShuttleTemplate[0];

		public SpaceshipRoom[] spaceshipRooms = new SpaceshipRoom[0];

		public SpeechBubbleTriggerTemplate[] speechBubbleTriggers = new SpeechBubbleTriggerTemplate[0];

		public TechniqueTemplate[] techniques = new TechniqueTemplate[0];

		public TooltipConfig[] tooltipConfigs = new TooltipConfig[0];

		public TroopAnimationTemplate[] troopAnimations = new TroopAnimationTemplate[0];

		public TroopClass[] troopClasses = new TroopClass[0];

		public TroopIdentityTemplate[] troopIdentities = new TroopIdentityTemplate[0];

		public TroopReactionAnimationGroup[] troopReactionAnimationGroups = new TroopReactionAnimationGroup[0];

		public TroopTemplate[] troops = new TroopTemplate[0];

		public TroopUpgradePath[] troopUpgradePaths = new TroopUpgradePath[0];

		public TroopView[] troopViews = new TroopView[0];

		public TutorialGift[] tutorialGifts = new TutorialGift[0];

		public TutorialSlide[] tutorialSlides = new TutorialSlide[0];

		public UnityAssetBundle[] unityAssetBundles = new UnityAssetBundle[0];

		/// <summary>
		/// unityAssets backs GetUnityAssetById, through which EmblemLayer.image resolves its
		/// image_id.
		/// </summary>
		public UnityAsset[] unityAssets = new UnityAsset[0];

		public VillagerPathNode[] villagerPaths = new VillagerPathNode[0];

		public VFXSetTemplate[] vfxSets = new VFXSetTemplate[0];

		/// <summary>
		/// Read from and written to key 80; an empty version is never written.
		/// </summary>
		[DefaultValue("")]
		public string version = string.Empty;

		/// <summary>
		/// The single sections start null and stay null unless their key (81 to 86, or 88) is read,
		/// so callers must handle a missing section.
		/// </summary>
		[DefaultValue(null)]
		public GlobalsConfig globals = null;

		[DefaultValue(null)]
		public UIConfig uiConfig = null;

		[DefaultValue(null)]
		public FeatureConfig feature = null;

		[DefaultValue(null)]
		public BattleConfig battleConfig = null;

		[DefaultValue(null)]
		public SpaceBridgeTemplate spaceBridge = null;

		[DefaultValue(null)]
		public AudioConfig audioConfig = null;

		/// <summary>
		/// The news feed's dialog and alert prefabs.
		/// </summary>
		[DefaultValue(null)]
		public NewsFeedTemplate newsFeed = null;

		/// <summary>
		/// Maps each list array, compared by reference, to its id index. Because the key is the
		/// array instance, assigning a new array to a field, as ReadKey does, makes the next
		/// look-up build a fresh index, while changing the items of an array that is already
		/// indexed is not seen.
		/// </summary>
		readonly System.Collections.Generic.Dictionary<object, System.Collections.Generic.Dictionary<string, ValvivexItem>> _indexes = new System.Collections.Generic.Dictionary<object, System.Collections.Generic.Dictionary<string, ValvivexItem>>();

		public GameConfig()
		{
		}

		/// <summary>
		/// Returns the version field as read from key 80 or set by SetVersion; it is the empty
		/// string until one of those happens.
		/// </summary>
		public override string GetVersion() { return version; }

		/// <summary>
		/// Changing version here also changes what Write emits under key 80.
		/// </summary>
		public override void SetVersion(string ver) { version = ver; }

		/// <summary>
		/// Finds the item with <paramref name="id"/> in <paramref name="items"/>, through an index
		/// kept per list instance. The first item wins where ids repeat; an unknown, null or empty
		/// id gives null.
		/// </summary>
		T FindById<T>(T[] items, string id, System.Func<T, string> idOf) where T : ValvivexItem
		{
			// A null list or empty id returns before any index is built, so such calls leave
			// _indexes unchanged.
			if (items == null || string.IsNullOrEmpty(id)) { return null; }
			System.Collections.Generic.Dictionary<string, ValvivexItem> index;
			// The index is keyed only by the array, so idOf is used just on the call that builds
			// it; every caller of one list must pass the same id selector, as all Get methods here
			// do with item.id.
			if (!_indexes.TryGetValue(items, out index))
			{
				// Built lazily, so a list that is never looked up costs nothing beyond its array.
				index = new System.Collections.Generic.Dictionary<string, ValvivexItem>();
				foreach (T item in items)
				{
					// Null entries and items with an empty id get no key, and ContainsKey keeps
					// the first item of a repeated id. Example: items A("x"), B("x"), C("") index
					// as {"x": A}, so FindById(items, "x") gives A and B can never be found.
					string key = item == null ? null : idOf(item);
					if (!string.IsNullOrEmpty(key) && !index.ContainsKey(key)) { index[key] = item; }
				}
				// Stored only after the whole list is scanned, so each array instance is scanned
				// once.
				_indexes[items] = index;
			}
			ValvivexItem found;
			// The cast back to T holds because only items taken from a T[] were put in this index.
			return index.TryGetValue(id, out found) ? (T)found : null;
		}

		/// <summary>
		/// Resolves each id in order. Ids that name no item are left out, so the result may be
		/// shorter than <paramref name="ids"/>.
		/// </summary>
		T[] FindList<T>(T[] items, string[] ids, System.Func<T, string> idOf) where T : ValvivexItem
		{
			// A new list per call, so callers get an array of their own; null ids gives an empty
			// array, never null.
			System.Collections.Generic.List<T> found = new System.Collections.Generic.List<T>();
			if (ids != null)
			{
				foreach (string id in ids)
				{
					// Each id goes through FindById, so the first call on a list also builds its
					// index. Example: ids ["a", "missing", "a"] with item A under "a" gives [A,
					// A]: duplicates repeat, missing ids vanish, and order is kept.
					T item = FindById(items, id, idOf);
					if (item != null) { found.Add(item); }
				}
			}
			// ToArray copies the found items, so the result never shares storage with the list
			// field.
			return found.ToArray();
		}

		/// <summary>
		/// Each accessor below passes its list field as it is at call time, so after ReadKey
		/// replaces a list the next call indexes the new array. Unknown ids give null, never a
		/// placeholder item.
		/// </summary>
		public AbilityTemplate GetAbilityById(string id) { return FindById(abilities, id, item => item.id); }

		public AbilityTemplate[] GetAbilitiesList(string[] ids) { return FindList(abilities, ids, item => item.id); }

		public ActionGroup GetActionGroupById(string id) { return FindById(actionGroups, id, item => item.id); }

		public AllianceProjectTemplate GetAllianceProjectById(string id) { return FindById(allianceProjects, id, item => item.id); }

		public AllianceRole GetAllianceRoleConfigById(string id) { return FindById(allianceRoleConfigs, id, item => item.id); }

		public AllianceRole[] GetAllianceRoleConfigsList(string[] ids) { return FindList(allianceRoleConfigs, ids, item => item.id); }

		public AttachmentTemplate GetAttachmentById(string id) { return FindById(attachments, id, item => item.id); }

		public AvatarTemplate GetAvatarById(string id) { return FindById(avatars, id, item => item.id); }

		public BattleBoost GetBoostById(string id) { return FindById(boosts, id, item => item.id); }

		public BuildingTemplate GetBuildingById(string id) { return FindById(buildings, id, item => item.id); }

		public BuildingUpgradePath GetBuildingUpgradePathById(string id) { return FindById(buildingUpgradePaths, id, item => item.id); }

		public CampaignGroup GetCampaignGroupById(string id) { return FindById(campaignGroups, id, item => item.id); }

		public CampaignGroup[] GetCampaignGroupsList(string[] ids) { return FindList(campaignGroups, ids, item => item.id); }

		public CampaignLevel GetCampaignLevelById(string id) { return FindById(campaignLevels, id, item => item.id); }

		public CanvasConfig GetCanvaseById(string id) { return FindById(canvases, id, item => item.id); }

		public CharacterTemplate[] GetCharacterTemplatesList(string[] ids) { return FindList(characterTemplates, ids, item => item.id); }

		public ClientChestTemplate GetClientChestById(string id) { return FindById(clientChests, id, item => item.id); }

		public ClientFeatureTemplate GetClientFeatureById(string id) { return FindById(clientFeatures, id, item => item.id); }

		public ContestTemplate GetContestById(string id) { return FindById(contests, id, item => item.id); }

		public DialogueActionType GetDialogueActionTypeById(string id) { return FindById(dialogueActionTypes, id, item => item.id); }

		/// <summary>
		/// Ids that match no effect are dropped, so a form change can show fewer effects than it
		/// lists.
		/// </summary>
		public EffectTemplate[] GetEffectsList(string[] ids) { return FindList(effects, ids, item => item.id); }

		public EntranceTemplate GetEntranceById(string id) { return FindById(entrances, id, item => item.id); }

		/// <summary>
		/// The emblem's image is a second look-up through GetUnityAssetById, made by
		/// EmblemLayer.image.
		/// </summary>
		public EmblemLayer GetEmblemById(string id) { return FindById(emblems, id, item => item.id); }

		public FactionConfig GetFactionConfigById(string id) { return FindById(factionConfigs, id, item => item.id); }

		public FactionSFXConfig GetFactionSFXConfigById(string id) { return FindById(factionSFXConfigs, id, item => item.id); }

		public FaqCategory GetFaqCategoryById(string id) { return FindById(faqCategories, id, item => item.id); }

		public FeedbackLayer GetFeedbackLayerById(string id) { return FindById(feedbackLayers, id, item => item.id); }

		public FlagColour GetFlagColourById(string id) { return FindById(flagColours, id, item => item.id); }

		/// <summary>
		/// Finds a FormChangeTemplate by its own id; its effects are resolved separately through
		/// GetEffectsList.
		/// </summary>
		public FormChangeTemplate GetFormChangeById(string id) { return FindById(formChanges, id, item => item.id); }

		public InAppPurchaseBundle GetInAppPurchaseBundleById(string id) { return FindById(inAppPurchaseBundles, id, item => item.id); }

		public InAppPurchaseTimeline GetInAppPurchaseBundleTimelineById(string id) { return FindById(inAppPurchaseBundleTimelines, id, item => item.id); }

		public InAppPurchaseSku GetInAppPurchaseSkuById(string id) { return FindById(inAppPurchaseSkus, id, item => item.id); }

		public PatternLayer GetPatternById(string id) { return FindById(patterns, id, item => item.id); }

		public PerkTemplate GetPerkById(string id) { return FindById(perks, id, item => item.id); }

		public PerkTemplate[] GetPerksList(string[] ids) { return FindList(perks, ids, item => item.id); }

		public PlayerStat GetPlayerStatById(string id) { return FindById(playerStats, id, item => item.id); }

		public ProjectileTemplate GetProjectileById(string id) { return FindById(projectiles, id, item => item.id); }

		public PlayerSwitch GetPlayerSwitcheById(string id) { return FindById(playerSwitches, id, item => item.id); }

		public AssetPoolConfig GetPoolById(string id) { return FindById(pools, id, item => item.id); }

		public QuestTemplate GetQuestById(string id) { return FindById(quests, id, item => item.id); }

		/// <summary>
		/// requirements, like perks and techniques, are read with their type's ReadAndCreate but
		/// indexed here like any other list.
		/// </summary>
		public RequirementTemplate GetRequirementById(string id) { return FindById(requirements, id, item => item.id); }

		public RequirementTemplate[] GetRequirementsList(string[] ids) { return FindList(requirements, ids, item => item.id); }

		public ResourceBundle GetResourceBundleById(string id) { return FindById(resourceBundles, id, item => item.id); }

		public ScalingSprite GetScalingSpriteById(string id) { return FindById(scalingSprites, id, item => item.id); }

		public ShopCategory GetShopCategoryById(string id) { return FindById(shopCategories, id, item => item.id); }

		public ShopChestItem GetShopChestById(string id) { return FindById(shopChests, id, item => item.id); }

		public ShuttleTemplate GetShuttleTemplateById(string id) { return FindById(shuttleTemplates, id, item => item.id); }

		public ShuttleTemplate[] GetShuttleTemplatesList(string[] ids) { return FindList(shuttleTemplates, ids, item => item.id); }

		public SpaceshipRoom GetSpaceshipRoomById(string id) { return FindById(spaceshipRooms, id, item => item.id); }

		public SpeechBubbleTriggerTemplate GetSpeechBubbleTriggerById(string id) { return FindById(speechBubbleTriggers, id, item => item.id); }

		public TechniqueTemplate GetTechniqueById(string id) { return FindById(techniques, id, item => item.id); }

		public TooltipConfig GetTooltipConfigById(string id) { return FindById(tooltipConfigs, id, item => item.id); }

		public TroopAnimationTemplate GetTroopAnimationById(string id) { return FindById(troopAnimations, id, item => item.id); }

		public TroopClass GetTroopClasseById(string id) { return FindById(troopClasses, id, item => item.id); }

		public TroopClass[] GetTroopClassesList(string[] ids) { return FindList(troopClasses, ids, item => item.id); }

		public TroopIdentityTemplate GetTroopIdentityById(string id) { return FindById(troopIdentities, id, item => item.id); }

		public TroopReactionAnimationGroup GetTroopReactionAnimationGroupById(string id) { return FindById(troopReactionAnimationGroups, id, item => item.id); }

		public TroopTemplate GetTroopById(string id) { return FindById(troops, id, item => item.id); }

		public TroopTemplate[] GetTroopsList(string[] ids) { return FindList(troops, ids, item => item.id); }

		public TroopUpgradePath GetTroopUpgradePathById(string id) { return FindById(troopUpgradePaths, id, item => item.id); }

		public TroopUpgradePath[] GetTroopUpgradePathsList(string[] ids) { return FindList(troopUpgradePaths, ids, item => item.id); }

		public TroopView GetTroopViewById(string id) { return FindById(troopViews, id, item => item.id); }

		public TutorialGift GetTutorialGiftById(string id) { return FindById(tutorialGifts, id, item => item.id); }

		public TutorialSlide GetTutorialSlideById(string id) { return FindById(tutorialSlides, id, item => item.id); }

		public UnityAssetBundle GetUnityAssetBundleById(string id) { return FindById(unityAssetBundles, id, item => item.id); }

		/// <summary>
		/// EmblemLayer.image calls this with its image_id; an empty image_id returns null here
		/// without touching the index.
		/// </summary>
		public UnityAsset GetUnityAssetById(string id) { return FindById(unityAssets, id, item => item.id); }

		public UnityAsset[] GetUnityAssetsList(string[] ids) { return FindList(unityAssets, ids, item => item.id); }

		public VFXSetTemplate GetVfxSetById(string id) { return FindById(vfxSets, id, item => item.id); }

		public VillagerPathNode[] GetVillagerPathsList(string[] ids) { return FindList(villagerPaths, ids, item => item.id); }

		/// <summary>
		/// The template of one resource type, or null when the config has none for it.
		/// </summary>
		public ResourceTemplate GetResourceTemplateByType(ResourceType type)
		{
			if (resourceTemplates == null) { return null; }
			// Matched by type rather than id, so the list is scanned in order instead of going
			// through FindById; the first template of that type wins, null entries are skipped,
			// and a null list gives null.
			foreach (ResourceTemplate template in resourceTemplates) { if (template != null && template.type == type) { return template; } }
			return null;
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// Each key replaces one whole field; keys are matched by number, so the order of the
			// cases, or of the data, does not matter, and a key read twice keeps the last value.
			switch (_key)
			{
			case 1: abilities = (AbilityTemplate[])_input.ReadObjects(typeof(AbilityTemplate)); break;
			case 2: actionGroups = (ActionGroup[])_input.ReadObjects(typeof(ActionGroup)); break;
			case 3: allianceProjects = (AllianceProjectTemplate[])_input.ReadObjects(typeof(AllianceProjectTemplate)); break;
			case 4: allianceRoleConfigs = (AllianceRole[])_input.ReadObjects(typeof(AllianceRole)); break;
			case 5: alliancePortals = (AlliancePortalTemplate[])_input.ReadObjects(typeof(AlliancePortalTemplate)); break;
			case 6: attachments = (AttachmentTemplate[])_input.ReadObjects(typeof(AttachmentTemplate)); break;
			case 7: avatars = (AvatarTemplate[])_input.ReadObjects(typeof(AvatarTemplate)); break;
			case 8: boosts = (BattleBoost[])_input.ReadObjects(typeof(BattleBoost)); break;
			// techniques, perks and requirements are the only lists that hand ReadObjects a second
			// argument, their type's ReadAndCreate.
			case 60: techniques = (TechniqueTemplate[])_input.ReadObjects(typeof(TechniqueTemplate), TechniqueTemplate.ReadAndCreate); break;
			case 61: entrances = (EntranceTemplate[])_input.ReadObjects(typeof(EntranceTemplate)); break;
			case 63: troopViews = (TroopView[])_input.ReadObjects(typeof(TroopView)); break;
			case 64: vfxSets = (VFXSetTemplate[])_input.ReadObjects(typeof(VFXSetTemplate)); break;
			case 65: buildingInfos = (BuildingInfoTemplate[])_input.ReadObjects(typeof(BuildingInfoTemplate)); break;
			case 62: projectiles = (ProjectileTemplate[])_input.ReadObjects(typeof(ProjectileTemplate)); break;
			case 59: battleZoneConfig = (BattleZoneTemplate[])_input.ReadObjects(typeof(BattleZoneTemplate)); break;
			case 9: buildings = (BuildingTemplate[])_input.ReadObjects(typeof(BuildingTemplate)); break;
			case 10: buildingUpgradePaths = (BuildingUpgradePath[])_input.ReadObjects(typeof(BuildingUpgradePath)); break;
			case 11: campaignGroups = (CampaignGroup[])_input.ReadObjects(typeof(CampaignGroup)); break;
			case 12: campaignLevels = (CampaignLevel[])_input.ReadObjects(typeof(CampaignLevel)); break;
			case 13: canvases = (CanvasConfig[])_input.ReadObjects(typeof(CanvasConfig)); break;
			case 14: characterTemplates = (CharacterTemplate[])_input.ReadObjects(typeof(CharacterTemplate)); break;
			case 15: clientChests = (ClientChestTemplate[])_input.ReadObjects(typeof(ClientChestTemplate)); break;
			case 16: contests = (ContestTemplate[])_input.ReadObjects(typeof(ContestTemplate)); break;
			case 17: deviceProfiles = (DeviceProfileTemplate[])_input.ReadObjects(typeof(DeviceProfileTemplate)); break;
			case 18: dialogueActionTypes = (DialogueActionType[])_input.ReadObjects(typeof(DialogueActionType)); break;
			case 19: effects = (EffectTemplate[])_input.ReadObjects(typeof(EffectTemplate)); break;
			case 20: emblems = (EmblemLayer[])_input.ReadObjects(typeof(EmblemLayer)); break;
			case 21: factionConfigs = (FactionConfig[])_input.ReadObjects(typeof(FactionConfig)); break;
			case 22: factionSFXConfigs = (FactionSFXConfig[])_input.ReadObjects(typeof(FactionSFXConfig)); break;
			case 23: faqCategories = (FaqCategory[])_input.ReadObjects(typeof(FaqCategory)); break;
			case 24: feedbackLayers = (FeedbackLayer[])_input.ReadObjects(typeof(FeedbackLayer)); break;
			case 25: flagColours = (FlagColour[])_input.ReadObjects(typeof(FlagColour)); break;
			case 26: formChanges = (FormChangeTemplate[])_input.ReadObjects(typeof(FormChangeTemplate)); break;
			case 27: inAppPurchaseBundles = (InAppPurchaseBundle[])_input.ReadObjects(typeof(InAppPurchaseBundle)); break;
			case 28: inAppPurchaseBundleTimelines = (InAppPurchaseTimeline[])_input.ReadObjects(typeof(InAppPurchaseTimeline)); break;
			case 29: inAppPurchaseSkus = (InAppPurchaseSku[])_input.ReadObjects(typeof(InAppPurchaseSku)); break;
			case 30: notifications = (NotificationTemplate[])_input.ReadObjects(typeof(NotificationTemplate)); break;
			case 31: patterns = (PatternLayer[])_input.ReadObjects(typeof(PatternLayer)); break;
			case 32: perks = (PerkTemplate[])_input.ReadObjects(typeof(PerkTemplate), PerkTemplate.ReadAndCreate); break;
			case 33: playerStats = (PlayerStat[])_input.ReadObjects(typeof(PlayerStat)); break;
			case 34: playerSwitches = (PlayerSwitch[])_input.ReadObjects(typeof(PlayerSwitch)); break;
			case 35: pools = (AssetPoolConfig[])_input.ReadObjects(typeof(AssetPoolConfig)); break;
			case 36: pvpBattleConfig = (PVPBattleConfig[])_input.ReadObjects(typeof(PVPBattleConfig)); break;
			case 37: quests = (QuestTemplate[])_input.ReadObjects(typeof(QuestTemplate)); break;
			// playerLevels uses key 120, far from its neighbours; Write uses the same number, and
			// the two must stay equal or the list is lost on a round trip.
			case 120: playerLevels = (PlayerLevel[])_input.ReadObjects(typeof(PlayerLevel)); break;
			case 38: requirements = (RequirementTemplate[])_input.ReadObjects(typeof(RequirementTemplate), RequirementTemplate.ReadAndCreate); break;
			case 39: resourceBundles = (ResourceBundle[])_input.ReadObjects(typeof(ResourceBundle)); break;
			// A resourceTemplates array replaced here is what GetResourceTemplateByType scans on
			// its next call.
			case 40: resourceTemplates = (ResourceTemplate[])_input.ReadObjects(typeof(ResourceTemplate)); break;
			case 41: scalingSprites = (ScalingSprite[])_input.ReadObjects(typeof(ScalingSprite)); break;
			case 42: shopCategories = (ShopCategory[])_input.ReadObjects(typeof(ShopCategory)); break;
			case 43: shopChests = (ShopChestItem[])_input.ReadObjects(typeof(ShopChestItem)); break;
			// shopHighlightedItems sits at key 87 among the section keys; Write uses the same
			// number.
			case 87: shopHighlightedItems = (ShopHighlightedItem[])_input.ReadObjects(typeof(ShopHighlightedItem)); break;
			case 44: shuttleTemplates = (ShuttleTemplate[])_input.ReadObjects(typeof(ShuttleTemplate)); break;
			case 45: spaceshipRooms = (SpaceshipRoom[])_input.ReadObjects(typeof(SpaceshipRoom)); break;
			case 46: speechBubbleTriggers = (SpeechBubbleTriggerTemplate[])_input.ReadObjects(typeof(SpeechBubbleTriggerTemplate)); break;
			case 47: tooltipConfigs = (TooltipConfig[])_input.ReadObjects(typeof(TooltipConfig)); break;
			case 48: troopAnimations = (TroopAnimationTemplate[])_input.ReadObjects(typeof(TroopAnimationTemplate)); break;
			case 49: troopClasses = (TroopClass[])_input.ReadObjects(typeof(TroopClass)); break;
			case 50: troopIdentities = (TroopIdentityTemplate[])_input.ReadObjects(typeof(TroopIdentityTemplate)); break;
			case 51: troopReactionAnimationGroups = (TroopReactionAnimationGroup[])_input.ReadObjects(typeof(TroopReactionAnimationGroup)); break;
			case 52: troops = (TroopTemplate[])_input.ReadObjects(typeof(TroopTemplate)); break;
			case 53: troopUpgradePaths = (TroopUpgradePath[])_input.ReadObjects(typeof(TroopUpgradePath)); break;
			case 54: tutorialGifts = (TutorialGift[])_input.ReadObjects(typeof(TutorialGift)); break;
			case 55: tutorialSlides = (TutorialSlide[])_input.ReadObjects(typeof(TutorialSlide)); break;
			case 56: unityAssetBundles = (UnityAssetBundle[])_input.ReadObjects(typeof(UnityAssetBundle)); break;
			case 57: unityAssets = (UnityAsset[])_input.ReadObjects(typeof(UnityAsset)); break;
			case 58: villagerPaths = (VillagerPathNode[])_input.ReadObjects(typeof(VillagerPathNode)); break;
			// Keys 80 to 86 and 88 hold the version and the single sections, read with ReadObject
			// rather than ReadObjects.
			case 80: version = _input.ReadString(); break;
			case 81: globals = (GlobalsConfig)_input.ReadObject(typeof(GlobalsConfig)); break;
			case 82: uiConfig = (UIConfig)_input.ReadObject(typeof(UIConfig)); break;
			case 83: feature = (FeatureConfig)_input.ReadObject(typeof(FeatureConfig)); break;
			case 84: battleConfig = (BattleConfig)_input.ReadObject(typeof(BattleConfig)); break;
			case 85: spaceBridge = (SpaceBridgeTemplate)_input.ReadObject(typeof(SpaceBridgeTemplate)); break;
			case 86: audioConfig = (AudioConfig)_input.ReadObject(typeof(AudioConfig)); break;
			case 88: newsFeed = (NewsFeedTemplate)_input.ReadObject(typeof(NewsFeedTemplate)); break;
			// clientFeatures is a list despite its key 89 following the section keys.
			case 89: clientFeatures = (ClientFeatureTemplate[])_input.ReadObjects(typeof(ClientFeatureTemplate)); break;
			// Unknown keys are skipped, so data with extra fields still reads, and fields it lacks
			// keep their current values.
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// Lists are written whenever non-null, even when empty; each key must equal the one
			// ReadKey uses for that field.
			if (abilities != null) { _output.Write(1, abilities); }
			if (actionGroups != null) { _output.Write(2, actionGroups); }
			if (allianceProjects != null) { _output.Write(3, allianceProjects); }
			if (allianceRoleConfigs != null) { _output.Write(4, allianceRoleConfigs); }
			if (alliancePortals != null) { _output.Write(5, alliancePortals); }
			if (attachments != null) { _output.Write(6, attachments); }
			if (avatars != null) { _output.Write(7, avatars); }
			if (boosts != null) { _output.Write(8, boosts); }
			// Write order differs from key order, with 59 to 65 coming before 9; ReadKey
			// dispatches by key, so only the numbers matter.
			if (battleZoneConfig != null) { _output.Write(59, battleZoneConfig); }
			// techniques, like perks and requirements, are written plainly here; only the reading
			// side adds ReadAndCreate.
			if (techniques != null) { _output.Write(60, techniques); }
			if (entrances != null) { _output.Write(61, entrances); }
			if (projectiles != null) { _output.Write(62, projectiles); }
			if (buildingInfos != null) { _output.Write(65, buildingInfos); }
			if (troopViews != null) { _output.Write(63, troopViews); }
			if (vfxSets != null) { _output.Write(64, vfxSets); }
			if (buildings != null) { _output.Write(9, buildings); }
			if (buildingUpgradePaths != null) { _output.Write(10, buildingUpgradePaths); }
			if (campaignGroups != null) { _output.Write(11, campaignGroups); }
			if (campaignLevels != null) { _output.Write(12, campaignLevels); }
			if (canvases != null) { _output.Write(13, canvases); }
			if (characterTemplates != null) { _output.Write(14, characterTemplates); }
			if (clientChests != null) { _output.Write(15, clientChests); }
			if (contests != null) { _output.Write(16, contests); }
			if (deviceProfiles != null) { _output.Write(17, deviceProfiles); }
			if (dialogueActionTypes != null) { _output.Write(18, dialogueActionTypes); }
			if (effects != null) { _output.Write(19, effects); }
			if (emblems != null) { _output.Write(20, emblems); }
			if (factionConfigs != null) { _output.Write(21, factionConfigs); }
			if (factionSFXConfigs != null) { _output.Write(22, factionSFXConfigs); }
			if (faqCategories != null) { _output.Write(23, faqCategories); }
			if (feedbackLayers != null) { _output.Write(24, feedbackLayers); }
			if (flagColours != null) { _output.Write(25, flagColours); }
			if (formChanges != null) { _output.Write(26, formChanges); }
			if (inAppPurchaseBundles != null) { _output.Write(27, inAppPurchaseBundles); }
			if (inAppPurchaseBundleTimelines != null) { _output.Write(28, inAppPurchaseBundleTimelines); }
			if (inAppPurchaseSkus != null) { _output.Write(29, inAppPurchaseSkus); }
			if (notifications != null) { _output.Write(30, notifications); }
			if (patterns != null) { _output.Write(31, patterns); }
			if (perks != null) { _output.Write(32, perks); }
			if (playerStats != null) { _output.Write(33, playerStats); }
			if (playerSwitches != null) { _output.Write(34, playerSwitches); }
			if (pools != null) { _output.Write(35, pools); }
			if (pvpBattleConfig != null) { _output.Write(36, pvpBattleConfig); }
			if (quests != null) { _output.Write(37, quests); }
			if (playerLevels != null) { _output.Write(120, playerLevels); }
			if (requirements != null) { _output.Write(38, requirements); }
			if (resourceBundles != null) { _output.Write(39, resourceBundles); }
			if (resourceTemplates != null) { _output.Write(40, resourceTemplates); }
			if (scalingSprites != null) { _output.Write(41, scalingSprites); }
			if (shopCategories != null) { _output.Write(42, shopCategories); }
			if (shopChests != null) { _output.Write(43, shopChests); }
			if (shopHighlightedItems != null) { _output.Write(87, shopHighlightedItems); }
			if (shuttleTemplates != null) { _output.Write(44, shuttleTemplates); }
			if (spaceshipRooms != null) { _output.Write(45, spaceshipRooms); }
			if (speechBubbleTriggers != null) { _output.Write(46, speechBubbleTriggers); }
			if (tooltipConfigs != null) { _output.Write(47, tooltipConfigs); }
			if (troopAnimations != null) { _output.Write(48, troopAnimations); }
			if (troopClasses != null) { _output.Write(49, troopClasses); }
			if (troopIdentities != null) { _output.Write(50, troopIdentities); }
			if (troopReactionAnimationGroups != null) { _output.Write(51, troopReactionAnimationGroups); }
			if (troops != null) { _output.Write(52, troops); }
			if (troopUpgradePaths != null) { _output.Write(53, troopUpgradePaths); }
			if (tutorialGifts != null) { _output.Write(54, tutorialGifts); }
			if (tutorialSlides != null) { _output.Write(55, tutorialSlides); }
			if (unityAssetBundles != null) { _output.Write(56, unityAssetBundles); }
			if (unityAssets != null) { _output.Write(57, unityAssets); }
			if (villagerPaths != null) { _output.Write(58, villagerPaths); }
			// version is the only string field and is skipped when empty, so reading the output
			// into a fresh GameConfig leaves its version empty too.
			if (!string.IsNullOrEmpty(version)) { _output.Write(80, version); }
			// Single sections are written only when present; a null section has no key and reads
			// back null on a fresh GameConfig.
			if (globals != null) { _output.Write(81, globals); }
			if (uiConfig != null) { _output.Write(82, uiConfig); }
			if (feature != null) { _output.Write(83, feature); }
			if (battleConfig != null) { _output.Write(84, battleConfig); }
			if (spaceBridge != null) { _output.Write(85, spaceBridge); }
			if (audioConfig != null) { _output.Write(86, audioConfig); }
			if (newsFeed != null) { _output.Write(88, newsFeed); }
			// clientFeatures is written last under key 89, though it is declared among the lists.
			if (clientFeatures != null) { _output.Write(89, clientFeatures); }
		}
	}
}
