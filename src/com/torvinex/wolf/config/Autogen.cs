using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Resource definition. Each *_id string is the stored reference, and the matching [JsonIgnore]
	/// property resolves it through GameConfig on first use, so only the ids are serialized.
	/// </summary>
	public class ResourceTemplate : ValvivexItem
	{
		[JsonIgnore]
		public UnityAsset uiSprite
		{
			get
			{
				// The lookup is repeated only when _IsPropertyDirty reports the cached object out
				// of step with uiSprite_id. Otherwise the cached object is returned without asking
				// the database again.
				if (_IsPropertyDirty (_uiSprite, uiSprite_id))
				{
					// GetDb<GameConfig>() is reached through the root given at construction, so
					// this record must belong to a loaded root before the property is read.
					_uiSprite = GetDb<GameConfig> ().GetUnityAssetById (uiSprite_id);
				}
				return _uiSprite;
			}
		}
		private UnityAsset _uiSprite;

		[JsonIgnore]
		public UnityAsset icon
		{
			get
			{
				if (_IsPropertyDirty (_icon, icon_id))
				{
					_icon = GetDb<GameConfig> ().GetUnityAssetById (icon_id);
				}
				return _icon;
			}
		}
		private UnityAsset _icon;

		[JsonIgnore]
		public ScalingSprite portrait
		{
			get
			{
				if (_IsPropertyDirty (_portrait, portrait_id))
				{
					_portrait = GetDb<GameConfig> ().GetScalingSpriteById (portrait_id);
				}
				return _portrait;
			}
		}
		private ScalingSprite _portrait;

		[JsonIgnore]
		public PlayerStat raidedStatId
		{
			get
			{
				if (_IsPropertyDirty (_raidedStatId, raidedStatId_id))
				{
					_raidedStatId = GetDb<GameConfig> ().GetPlayerStatById (raidedStatId_id);
				}
				return _raidedStatId;
			}
		}
		private PlayerStat _raidedStatId;

		[JsonIgnore]
		public PlayerStat harvestedStatId
		{
			get
			{
				if (_IsPropertyDirty (_harvestedStatId, harvestedStatId_id))
				{
					_harvestedStatId = GetDb<GameConfig> ().GetPlayerStatById (harvestedStatId_id);
				}
				return _harvestedStatId;
			}
		}
		private PlayerStat _harvestedStatId;

		[JsonIgnore]
		public PlayerStat chestStatId
		{
			get
			{
				if (_IsPropertyDirty (_chestStatId, chestStatId_id))
				{
					_chestStatId = GetDb<GameConfig> ().GetPlayerStatById (chestStatId_id);
				}
				return _chestStatId;
			}
		}
		private PlayerStat _chestStatId;

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ResourceTemplate() : base(null)
		{
		}

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ResourceTemplate(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Write skips every field that equals its initializer, and ReadKey never touches a field
		/// whose key is absent. An initializer, its DefaultValue and the value tested in Write must
		/// therefore stay equal, or that field reads back as a different value.
		/// </summary>
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue(ResourceType.NA)]
		public ResourceType type = ResourceType.NA;

		[DefaultValue("")]
		public string uiSprite_id = string.Empty;

		[DefaultValue(0f)]
		public float costToBuyBase = 0f;

		[DefaultValue(0f)]
		public float costToBuyCo = 0f;

		/// <summary>
		/// The default here is 10, not 0, so Write tests against 10. A stored 10 is left off the
		/// wire and still reads back as 10.
		/// </summary>
		[DefaultValue(10f)]
		public float costToBuyFactor = 10f;

		/// <summary>
		/// The default here is -1, not 0, so Write tests against -1 and a value of 0 is written
		/// explicitly.
		/// </summary>
		[DefaultValue(-1f)]
		public float costToBuyModifier = -1f;

		[DefaultValue(false)]
		public bool raidable = false;

		[DefaultValue(false)]
		public bool capped = false;

		[DefaultValue("")]
		public string icon_id = string.Empty;

		[DefaultValue("")]
		public string portrait_id = string.Empty;

		[DefaultValue("")]
		public string barColor = string.Empty;

		[DefaultValue(false)]
		public bool canBeTransferedFromPremium = false;

		[DefaultValue("")]
		public string raidedStatId_id = string.Empty;

		[DefaultValue("")]
		public string harvestedStatId_id = string.Empty;

		[DefaultValue("")]
		public string chestStatId_id = string.Empty;

		[DefaultValue(0f)]
		public float raidableFromMine = 0f;

		[DefaultValue(0f)]
		public float raidableFromStorage = 0f;

		/// <summary>
		/// This array is written whenever it is not null, even when it is empty. A missing key
		/// leaves the empty initializer in place.
		/// </summary>
		public ResourceCostLookup[] costLookups = new ResourceCostLookup[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		/// <summary>
		/// The keys are the wire contract. Renumbering a case breaks data already written, and a
		/// key must match its number in Write.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			// The enum travels as its unsigned number. Write leaves out the value 0, so reading
			// then keeps the initializer.
			case 2: type = (ResourceType)_input.ReadUint(); break;
			case 3: uiSprite_id = _input.ReadString(); break;
			case 4: costToBuyBase = _input.ReadFloat(); break;
			case 5: costToBuyCo = _input.ReadFloat(); break;
			case 6: costToBuyFactor = _input.ReadFloat(); break;
			case 7: costToBuyModifier = _input.ReadFloat(); break;
			case 8: raidable = _input.ReadBool(); break;
			case 9: capped = _input.ReadBool(); break;
			case 10: icon_id = _input.ReadString(); break;
			case 11: portrait_id = _input.ReadString(); break;
			case 12: barColor = _input.ReadString(); break;
			case 13: canBeTransferedFromPremium = _input.ReadBool(); break;
			case 14: raidedStatId_id = _input.ReadString(); break;
			case 15: harvestedStatId_id = _input.ReadString(); break;
			case 16: chestStatId_id = _input.ReadString(); break;
			case 17: raidableFromMine = _input.ReadFloat(); break;
			case 18: raidableFromStorage = _input.ReadFloat(); break;
			case 19: costLookups = (ResourceCostLookup[])_input.ReadObjects(typeof(ResourceCostLookup)); break;
			// The extensions key sits at 100, apart from the ordinary fields, so new fields can
			// take 20 and up without clashing with it.
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Unknown keys are skipped, not rejected, so data carrying fields this build does not
			// know still loads.
			default: _input.Skip(); break;
			}
		}


		/// <summary>
		/// Use this method to serialize this item to a ProtoOutput
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(id))
			{
				_output.Write(1, id);
			}
			// The value is compared as an int but written as a uint. A negative enum value would
			// be written as a large unsigned number.
			if((int)type != 0)
			{
				_output.Write(2, (uint)type);
			}
			if(!string.IsNullOrEmpty(uiSprite_id))
			{
				_output.Write(3, uiSprite_id);
			}
			if(costToBuyBase != 0f)
			{
				_output.Write(4, costToBuyBase);
			}
			if(costToBuyCo != 0f)
			{
				_output.Write(5, costToBuyCo);
			}
			if(costToBuyFactor != 10f)
			{
				_output.Write(6, costToBuyFactor);
			}
			if(costToBuyModifier != -1f)
			{
				_output.Write(7, costToBuyModifier);
			}
			if(raidable != false)
			{
				_output.Write(8, raidable);
			}
			if(capped != false)
			{
				_output.Write(9, capped);
			}
			if(!string.IsNullOrEmpty(icon_id))
			{
				_output.Write(10, icon_id);
			}
			if(!string.IsNullOrEmpty(portrait_id))
			{
				_output.Write(11, portrait_id);
			}
			if(!string.IsNullOrEmpty(barColor))
			{
				_output.Write(12, barColor);
			}
			if(canBeTransferedFromPremium != false)
			{
				_output.Write(13, canBeTransferedFromPremium);
			}
			if(!string.IsNullOrEmpty(raidedStatId_id))
			{
				_output.Write(14, raidedStatId_id);
			}
			if(!string.IsNullOrEmpty(harvestedStatId_id))
			{
				_output.Write(15, harvestedStatId_id);
			}
			if(!string.IsNullOrEmpty(chestStatId_id))
			{
				_output.Write(16, chestStatId_id);
			}
			if(raidableFromMine != 0f)
			{
				_output.Write(17, raidableFromMine);
			}
			if(raidableFromStorage != 0f)
			{
				_output.Write(18, raidableFromStorage);
			}
			if(costLookups != null)
			{
				_output.Write(19, costLookups);
			}
			if(extensions != null)
			{
				_output.Write(100, extensions);
			}
		}
	}

	/// <summary>
	/// Definition of UI element
	/// </summary>
	public class ScalingSprite : ValvivexItem
	{
		/// <summary>
		/// Resolved from sprite_id through GameConfig, with the same caching rule as the other
		/// reference properties.
		/// </summary>
		[JsonIgnore]
		public UnityAsset sprite
		{
			get
			{
				if (_IsPropertyDirty (_sprite, sprite_id))
				{
					_sprite = GetDb<GameConfig> ().GetUnityAssetById (sprite_id);
				}
				return _sprite;
			}
		}
		private UnityAsset _sprite;

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ScalingSprite() : base(null)
		{
		}

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ScalingSprite(ValvivexRoot root) : base(root)
		{
		}

		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string sprite_id = string.Empty;

		/// <summary>
		/// the area on the sprite that will be used as the "scaling area".  This should be a black area unless you wish the contents to bleed over!
		/// </summary>
		[DefaultValue(null)]
		public Bounds bounds;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: sprite_id = _input.ReadString(); break;
			// bounds is a nested object with no initializer, so it stays null when key 3 is
			// absent. Write leaves it out while null.
			case 3: bounds = (Bounds)_input.ReadObject(typeof(Bounds)); break;
			// In this record the extensions key is 10, not 100, so numbers between 4 and 9 are
			// free here.
			case 10: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}


		/// <summary>
		/// Use this method to serialize this item to a ProtoOutput
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(id))
			{
				_output.Write(1, id);
			}
			if(!string.IsNullOrEmpty(sprite_id))
			{
				_output.Write(2, sprite_id);
			}
			if(bounds != null)
			{
				_output.Write(3, bounds);
			}
			if(extensions != null)
			{
				_output.Write(10, extensions);
			}
		}
	}

	/// <summary>
	/// Time range broken up into two second fields.  May be used for start/duration type questions.  Uses a ZigZag VarInt for compression.
	/// </summary>
	public class SecondRange : ValvivexItem
	{
		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public SecondRange() : base(null)
		{
		}

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public SecondRange(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Smallest portion of range.  In seconds
		/// </summary>
		[DefaultValue(0L)]
		public long min = 0;

		/// <summary>
		/// Largest portion of range.  In seconds
		/// </summary>
		[DefaultValue(0L)]
		public long max = 0;

		/// <summary>
		/// Both ends use the ZigZag long reader, so negative seconds stay short. For example, -1
		/// encodes as 1 and 1 encodes as 2.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: min = _input.ReadLongZ(); break;
			case 2: max = _input.ReadLongZ(); break;
			default: _input.Skip(); break;
			}
		}


		/// <summary>
		/// Use this method to serialize this item to a ProtoOutput
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			// A zero end is not written and reads back as 0. ZigZag applies only to values that
			// are written.
			if(min != 0)
			{
				// This must stay WriteZ to match ReadLongZ. A plain Write would be decoded with
				// the wrong sign and size.
				_output.WriteZ(1, min);
			}
			if(max != 0)
			{
				_output.WriteZ(2, max);
			}
		}
	}

	/// <summary>
	/// A resource type together with an integer range. The range is null until key 1 is read.
	/// </summary>
	public class ResourceRange : ValvivexItem
	{
		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ResourceRange() : base(null)
		{
		}

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ResourceRange(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// There is no initializer, so a record without key 1 keeps range null and callers must
		/// allow for that.
		/// </summary>
		[DefaultValue(null)]
		public IntRange range;

		[DefaultValue(ResourceType.NA)]
		public ResourceType type = ResourceType.NA;

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: range = (IntRange)_input.ReadObject(typeof(IntRange)); break;
			case 2: type = (ResourceType)_input.ReadUint(); break;
			default: _input.Skip(); break;
			}
		}


		/// <summary>
		/// Use this method to serialize this item to a ProtoOutput
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(range != null)
			{
				_output.Write(1, range);
			}
			if((int)type != 0)
			{
				_output.Write(2, (uint)type);
			}
		}
	}

	/// <summary>
	/// Maps a the type of reward to the UnityAsset dialog you wish to show
	/// </summary>
	public class RewardDialogByType : ValvivexItem
	{
		/// <summary>
		/// The dialog asset is resolved from rewardDialog_id on demand, using the same dirty check
		/// as other references.
		/// </summary>
		[JsonIgnore]
		public UnityAsset rewardDialog
		{
			get
			{
				if (_IsPropertyDirty (_rewardDialog, rewardDialog_id))
				{
					_rewardDialog = GetDb<GameConfig> ().GetUnityAssetById (rewardDialog_id);
				}
				return _rewardDialog;
			}
		}
		private UnityAsset _rewardDialog;

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public RewardDialogByType() : base(null)
		{
		}

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public RewardDialogByType(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Reward source type used by the client to determine message to send along a source for an award.
		/// </summary>
		[DefaultValue(RewardSourceType.UnknownRewardSourceType)]
		public RewardSourceType type = RewardSourceType.UnknownRewardSourceType;

		[DefaultValue("")]
		public string rewardDialog_id = string.Empty;

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			// A source type whose numeric value is 0 is never written, so it reads back as the
			// initializer.
			case 1: type = (RewardSourceType)_input.ReadUint(); break;
			case 2: rewardDialog_id = _input.ReadString(); break;
			default: _input.Skip(); break;
			}
		}


		/// <summary>
		/// Use this method to serialize this item to a ProtoOutput
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if((int)type != 0)
			{
				_output.Write(1, (uint)type);
			}
			if(!string.IsNullOrEmpty(rewardDialog_id))
			{
				_output.Write(2, rewardDialog_id);
			}
		}
	}

	/// <summary>
	/// A container for resource per fraction rewards
	/// </summary>
	public class RewardsPerResource : ValvivexItem
	{
		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public RewardsPerResource() : base(null)
		{
		}

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public RewardsPerResource(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// This is null unless key 1 is present. Write leaves it out while null.
		/// </summary>
		[DefaultValue(null)]
		public Resource donationFraction;

		/// <summary>
		/// Key 2 is not used by this record. Data carrying it falls to Skip.
		/// </summary>
		public BaseReward[] rewardsPerFraction = new BaseReward[0];

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: donationFraction = (Resource)_input.ReadObject(typeof(Resource)); break;
			// A creator is passed, so each element's concrete type is decided by
			// BaseReward.ReadAndCreate rather than fixed to BaseReward.
			case 3: rewardsPerFraction = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate); break;
			default: _input.Skip(); break;
			}
		}


		/// <summary>
		/// Use this method to serialize this item to a ProtoOutput
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(donationFraction != null)
			{
				_output.Write(1, donationFraction);
			}
			if(rewardsPerFraction != null)
			{
				_output.Write(3, rewardsPerFraction);
			}
		}
	}

	/// <summary>
	/// The Definition of an item that shows up in the regular shop
	/// </summary>
	public class ShopCategoryItem : ValvivexItem
	{
		/// <summary>
		/// A shop entry refers to its content only by id. Each reference below resolves on first
		/// read and stays cached while the dirty check allows.
		/// </summary>
		[JsonIgnore]
		public ResourceBundle resourceBundle
		{
			get
			{
				if (_IsPropertyDirty (_resourceBundle, resourceBundle_id))
				{
					_resourceBundle = GetDb<GameConfig> ().GetResourceBundleById (resourceBundle_id);
				}
				return _resourceBundle;
			}
		}
		private ResourceBundle _resourceBundle;

		[JsonIgnore]
		public ShopChestItem chest
		{
			get
			{
				if (_IsPropertyDirty (_chest, chest_id))
				{
					_chest = GetDb<GameConfig> ().GetShopChestById (chest_id);
				}
				return _chest;
			}
		}
		private ShopChestItem _chest;

		[JsonIgnore]
		public InAppPurchaseTimeline inAppPurchaseTimeline
		{
			get
			{
				if (_IsPropertyDirty (_inAppPurchaseTimeline, inAppPurchaseTimeline_id))
				{
					// The timeline lookup goes through the method named for bundle timelines,
					// using inAppPurchaseTimeline_id.
					_inAppPurchaseTimeline = GetDb<GameConfig> ().GetInAppPurchaseBundleTimelineById (inAppPurchaseTimeline_id);
				}
				return _inAppPurchaseTimeline;
			}
		}
		private InAppPurchaseTimeline _inAppPurchaseTimeline;

		[JsonIgnore]
		public InAppPurchaseBundle inAppPurchaseBundle
		{
			get
			{
				if (_IsPropertyDirty (_inAppPurchaseBundle, inAppPurchaseBundle_id))
				{
					_inAppPurchaseBundle = GetDb<GameConfig> ().GetInAppPurchaseBundleById (inAppPurchaseBundle_id);
				}
				return _inAppPurchaseBundle;
			}
		}
		private InAppPurchaseBundle _inAppPurchaseBundle;

		[JsonIgnore]
		public BuildingTemplate building
		{
			get
			{
				if (_IsPropertyDirty (_building, building_id))
				{
					_building = GetDb<GameConfig> ().GetBuildingById (building_id);
				}
				return _building;
			}
		}
		private BuildingTemplate _building;

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ShopCategoryItem() : base(null)
		{
		}

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ShopCategoryItem(ValvivexRoot root) : base(root)
		{
		}

		[DefaultValue("")]
		public string resourceBundle_id = string.Empty;

		[DefaultValue("")]
		public string chest_id = string.Empty;

		[DefaultValue(false)]
		public bool scaleToFit = false;

		[DefaultValue("")]
		public string inAppPurchaseTimeline_id = string.Empty;

		[DefaultValue("")]
		public string inAppPurchaseBundle_id = string.Empty;

		/// <summary>
		/// This is unsigned, so a cooldown cannot be negative. 0 is not written and reads back as
		/// 0.
		/// </summary>
		[DefaultValue(0L)]
		public uint scheduledCoolDownInHours = 0;

		[DefaultValue("")]
		public string itemId = string.Empty;

		[DefaultValue("")]
		public string building_id = string.Empty;

		[DefaultValue(false)]
		public bool debug = false;

		/// <summary>
		/// This record has no key 1, and keys 7 and 8 are unused. Data carrying them is skipped.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 2: resourceBundle_id = _input.ReadString(); break;
			case 3: chest_id = _input.ReadString(); break;
			case 4: scaleToFit = _input.ReadBool(); break;
			case 5: inAppPurchaseTimeline_id = _input.ReadString(); break;
			case 6: inAppPurchaseBundle_id = _input.ReadString(); break;
			case 9: scheduledCoolDownInHours = _input.ReadUint(); break;
			case 10: itemId = _input.ReadString(); break;
			case 11: building_id = _input.ReadString(); break;
			// The debug flag is kept at key 100, away from the regular fields.
			case 100: debug = _input.ReadBool(); break;
			default: _input.Skip(); break;
			}
		}


		/// <summary>
		/// Use this method to serialize this item to a ProtoOutput
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(resourceBundle_id))
			{
				_output.Write(2, resourceBundle_id);
			}
			if(!string.IsNullOrEmpty(chest_id))
			{
				_output.Write(3, chest_id);
			}
			if(scaleToFit != false)
			{
				_output.Write(4, scaleToFit);
			}
			if(!string.IsNullOrEmpty(inAppPurchaseTimeline_id))
			{
				_output.Write(5, inAppPurchaseTimeline_id);
			}
			if(!string.IsNullOrEmpty(inAppPurchaseBundle_id))
			{
				_output.Write(6, inAppPurchaseBundle_id);
			}
			if(scheduledCoolDownInHours != 0)
			{
				_output.Write(9, scheduledCoolDownInHours);
			}
			if(!string.IsNullOrEmpty(itemId))
			{
				_output.Write(10, itemId);
			}
			if(!string.IsNullOrEmpty(building_id))
			{
				_output.Write(11, building_id);
			}
			if(debug != false)
			{
				_output.Write(100, debug);
			}
		}
	}

	/// <summary>
	/// The complete definition of an item that shows up in the regular shop
	/// </summary>
	public class ShopCategory : ValvivexItem
	{
		/// <summary>
		/// The banner image and the unlock requirement are both resolved from ids on demand.
		/// </summary>
		[JsonIgnore]
		public ScalingSprite uiImage
		{
			get
			{
				if (_IsPropertyDirty (_uiImage, uiImage_id))
				{
					_uiImage = GetDb<GameConfig> ().GetScalingSpriteById (uiImage_id);
				}
				return _uiImage;
			}
		}
		private ScalingSprite _uiImage;

		[JsonIgnore]
		public RequirementTemplate requirement
		{
			get
			{
				if (_IsPropertyDirty (_requirement, requirement_id))
				{
					_requirement = GetDb<GameConfig> ().GetRequirementById (requirement_id);
				}
				return _requirement;
			}
		}
		private RequirementTemplate _requirement;

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ShopCategory() : base(null)
		{
		}

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ShopCategory(ValvivexRoot root) : base(root)
		{
		}

		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue("")]
		public string uiImage_id = string.Empty;

		public ShopCategoryItem[] items = new ShopCategoryItem[0];

		[DefaultValue("")]
		public string requirement_id = string.Empty;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			case 3: uiImage_id = _input.ReadString(); break;
			// The nested items are full records read in place, not references by id.
			case 4: items = (ShopCategoryItem[])_input.ReadObjects(typeof(ShopCategoryItem)); break;
			case 5: requirement_id = _input.ReadString(); break;
			case 10: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}


		/// <summary>
		/// Use this method to serialize this item to a ProtoOutput
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(id))
			{
				_output.Write(1, id);
			}
			// An empty name is not written, so it reads back as string.Empty. The comparison is
			// with string.Empty directly, not IsNullOrEmpty.
			if(name != string.Empty)
			{
				_output.Write(2, name);
			}
			if(!string.IsNullOrEmpty(uiImage_id))
			{
				_output.Write(3, uiImage_id);
			}
			if(items != null)
			{
				_output.Write(4, items);
			}
			if(!string.IsNullOrEmpty(requirement_id))
			{
				_output.Write(5, requirement_id);
			}
			if(extensions != null)
			{
				_output.Write(10, extensions);
			}
		}
	}

	/// <summary>
	/// The Definition of an item that shows up in the Chest view of the shop
	/// </summary>
	public class ShopChestItem : ValvivexItem
	{
		[JsonIgnore]
		public ScalingSprite uiImage
		{
			get
			{
				if (_IsPropertyDirty (_uiImage, uiImage_id))
				{
					_uiImage = GetDb<GameConfig> ().GetScalingSpriteById (uiImage_id);
				}
				return _uiImage;
			}
		}
		private ScalingSprite _uiImage;

		/// <summary>
		/// This list is resolved once, when first read, from showRequirements_id. Unlike the single
		/// references, later changes to the id array do not refresh it.
		/// </summary>
		[JsonIgnore]
		public RequirementTemplate[] showRequirements
		{
			get
			{
				// The null check is the only guard here. The list is built once and then kept as
				// is.
				if (_showRequirements == null)
				{
					_showRequirements = GetDb<GameConfig> ().GetRequirementsList (showRequirements_id);
				}
				return _showRequirements;
			}
		}
		private RequirementTemplate[] _showRequirements;

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ShopChestItem() : base(null)
		{
		}

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ShopChestItem(ValvivexRoot root) : base(root)
		{
		}

		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue(null)]
		public Resource cost;

		[DefaultValue("")]
		public string uiImage_id = string.Empty;

		/// <summary>
		/// The ids are plain strings with no resolving property, so lookups on them happen
		/// elsewhere.
		/// </summary>
		public string[] chestIds = new string[0];

		public string[] showRequirements_id = new string[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			case 3: cost = (Resource)_input.ReadObject(typeof(Resource)); break;
			case 4: uiImage_id = _input.ReadString(); break;
			// Key 5 is not used by this record. Data carrying it is skipped.
			case 6: chestIds = _input.ReadStrings(); break;
			case 7: showRequirements_id = _input.ReadStrings(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}


		/// <summary>
		/// Use this method to serialize this item to a ProtoOutput
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(id))
			{
				_output.Write(1, id);
			}
			if(name != string.Empty)
			{
				_output.Write(2, name);
			}
			if(cost != null)
			{
				_output.Write(3, cost);
			}
			if(!string.IsNullOrEmpty(uiImage_id))
			{
				_output.Write(4, uiImage_id);
			}
			// These two arrays are written without a null check, unlike the object arrays. An
			// empty array still reaches Write.
			_output.Write(6, chestIds);
			_output.Write(7, showRequirements_id);
			if(extensions != null)
			{
				_output.Write(100, extensions);
			}
		}
	}

	/// <summary>
	/// A timed highlight around one chest, with text and art for each faction.
	/// </summary>
	public class ShopHighlightedItem : ValvivexItem
	{
		/// <summary>
		/// The property named chestId returns the resolved ShopChestItem. The raw id is chestId_id.
		/// </summary>
		[JsonIgnore]
		public ShopChestItem chestId
		{
			get
			{
				if (_IsPropertyDirty (_chestId, chestId_id))
				{
					_chestId = GetDb<GameConfig> ().GetShopChestById (chestId_id);
				}
				return _chestId;
			}
		}
		private ShopChestItem _chestId;

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ShopHighlightedItem() : base(null)
		{
		}

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ShopHighlightedItem(ValvivexRoot root) : base(root)
		{
		}

		[DefaultValue("")]
		public string id = string.Empty;

		public ShopHighlightFactionItem[] factionDetails = new ShopHighlightFactionItem[0];

		[DefaultValue("")]
		public string chestId_id = string.Empty;

		/// <summary>
		/// The value is in seconds. It is stored with ZigZag, so a negative interval still encodes
		/// small.
		/// </summary>
		[DefaultValue(0)]
		public int secondsInterval = 0;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: factionDetails = (ShopHighlightFactionItem[])_input.ReadObjects(typeof(ShopHighlightFactionItem)); break;
			case 3: chestId_id = _input.ReadString(); break;
			// ReadIntZ here must stay paired with WriteZ in Write.
			case 4: secondsInterval = _input.ReadIntZ(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}


		/// <summary>
		/// Use this method to serialize this item to a ProtoOutput
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(id))
			{
				_output.Write(1, id);
			}
			if(factionDetails != null)
			{
				_output.Write(2, factionDetails);
			}
			if(!string.IsNullOrEmpty(chestId_id))
			{
				_output.Write(3, chestId_id);
			}
			if(secondsInterval != 0)
			{
				_output.WriteZ(4, secondsInterval);
			}
			if(extensions != null)
			{
				_output.Write(100, extensions);
			}
		}
	}

	/// <summary>
	/// The faction-specific content of a highlight. The faction, image and upgrade path are
	/// resolved from their ids on demand.
	/// </summary>
	public class ShopHighlightFactionItem : ValvivexItem
	{
		[JsonIgnore]
		public FactionConfig faction
		{
			get
			{
				if (_IsPropertyDirty (_faction, faction_id))
				{
					_faction = GetDb<GameConfig> ().GetFactionConfigById (faction_id);
				}
				return _faction;
			}
		}
		private FactionConfig _faction;

		[JsonIgnore]
		public ScalingSprite uiImage
		{
			get
			{
				if (_IsPropertyDirty (_uiImage, uiImage_id))
				{
					_uiImage = GetDb<GameConfig> ().GetScalingSpriteById (uiImage_id);
				}
				return _uiImage;
			}
		}
		private ScalingSprite _uiImage;

		[JsonIgnore]
		public TroopUpgradePath upgradePath
		{
			get
			{
				if (_IsPropertyDirty (_upgradePath, upgradePath_id))
				{
					_upgradePath = GetDb<GameConfig> ().GetTroopUpgradePathById (upgradePath_id);
				}
				return _upgradePath;
			}
		}
		private TroopUpgradePath _upgradePath;

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ShopHighlightFactionItem() : base(null)
		{
		}

		/// <summary>
		/// DO NOT USE THIS FUNCTION DIRECTLY, USE ProtoParser.Parse INSTEAD!
		/// </summary>
		public ShopHighlightFactionItem(ValvivexRoot root) : base(root)
		{
		}

		[DefaultValue("")]
		public string faction_id = string.Empty;

		[DefaultValue("")]
		public string headline = string.Empty;

		[DefaultValue("")]
		public string bodyText = string.Empty;

		[DefaultValue("")]
		public string uiImage_id = string.Empty;

		[DefaultValue("")]
		public string upgradePath_id = string.Empty;

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: faction_id = _input.ReadString(); break;
			case 2: headline = _input.ReadString(); break;
			case 3: bodyText = _input.ReadString(); break;
			case 4: uiImage_id = _input.ReadString(); break;
			case 5: upgradePath_id = _input.ReadString(); break;
			default: _input.Skip(); break;
			}
		}


		/// <summary>
		/// Use this method to serialize this item to a ProtoOutput
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(faction_id))
			{
				_output.Write(1, faction_id);
			}
			// The headline and bodyText are compared with string.Empty, so only a non-empty text
			// is written.
			if(headline != string.Empty)
			{
				_output.Write(2, headline);
			}
			if(bodyText != string.Empty)
			{
				_output.Write(3, bodyText);
			}
			if(!string.IsNullOrEmpty(uiImage_id))
			{
				_output.Write(4, uiImage_id);
			}
			if(!string.IsNullOrEmpty(upgradePath_id))
			{
				_output.Write(5, upgradePath_id);
			}
		}
	}

}
