/*
 * Gathers a troop's shared identity data: texts, ids of related config entries, two nested objects
 * (personality and canvasVehicleBehaviour), four animation lengths and a portrait scale. Each *_id
 * string has a matching property that fetches the object from GameConfig when _IsPropertyDirty
 * flags the cache, so callers work with objects while serialization keeps only ids. ReadKey and
 * Write use keys 1 to 19 plus 100. Write leaves out every field still at its default, and the
 * field initializers restore those defaults on read.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Who a troop is: its name, faction, class and portrait, shared by all its levels.
	/// </summary>
	public class TroopIdentityTemplate : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue("")]
		public string description = string.Empty;

		[DefaultValue("")]
		public string faction_id = string.Empty;

		[DefaultValue("")]
		public string troopClass_id = string.Empty;

		[DefaultValue("")]
		public string portraitSprite_id = string.Empty;

		[DefaultValue(0)]
		public int sortOrder = 0;

		/// <summary>
		/// The only field whose default is 1 rather than 0. Write skips it when it is exactly 1f,
		/// and a missing key leaves the initializer's 1f, so a stored 0 stays distinct from an
		/// unset scale.
		/// </summary>
		[DefaultValue(1f)]
		public float ui3DPortraitScale = 1f;

		/// <summary>
		/// A nested object rather than an id: it is read in place under key 9 and written only when
		/// non-null, so a missing key leaves it null.
		/// </summary>
		[DefaultValue(null)]
		public TroopPersonalityTemplate personality = null;

		/// <summary>
		/// The four lengths use keys 10 to 13, and each is left out when it is 0.
		/// </summary>
		[DefaultValue(0f)]
		public float transformToAltAnimationLength = 0f;

		[DefaultValue(0f)]
		public float transformToMainAnimationLength = 0f;

		[DefaultValue(0f)]
		public float transformToAltHeroAnimationLength = 0f;

		[DefaultValue(0f)]
		public float transformToMainHeroAnimationLength = 0f;

		/// <summary>
		/// Resolved through the troopOnTroopReactionAnimationGroup property; when it is empty, no
		/// key 14 is written.
		/// </summary>
		[DefaultValue("")]
		public string troopOnTroopReactionAnimationGroup_id = string.Empty;

		/// <summary>
		/// Like personality, a nested object stored under key 15 that stays null when absent.
		/// </summary>
		[DefaultValue(null)]
		public CanvasVehicleFormTemplate canvasVehicleBehaviour = null;

		[DefaultValue("")]
		public string troopSpaceshipRoom_id = string.Empty;

		[DefaultValue("")]
		public string view_id = string.Empty;

		[DefaultValue("")]
		public string mainVfxSet_id = string.Empty;

		[DefaultValue("")]
		public string altVfxSet_id = string.Empty;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public TroopIdentityTemplate() : base(null)
		{
		}

		public TroopIdentityTemplate(ValvivexRoot root) : base(root)
		{
		}

		private FactionConfig _faction;

		[JsonIgnore]
		public FactionConfig faction
		{
			get
			{
				// Every lookup property here follows one pattern: _IsPropertyDirty is given the
				// cache and the id, and when it returns true the cache is replaced by the
				// GameConfig lookup for that id.
				if (_IsPropertyDirty(_faction, faction_id)) { _faction = GetDb<GameConfig>().GetFactionConfigById(faction_id); }
				return _faction;
			}
		}

		private TroopClass _troopClass;

		[JsonIgnore]
		public TroopClass troopClass
		{
			get
			{
				// GetTroopClasseById is the database's method name as it stands.
				if (_IsPropertyDirty(_troopClass, troopClass_id)) { _troopClass = GetDb<GameConfig>().GetTroopClasseById(troopClass_id); }
				return _troopClass;
			}
		}

		private UnityAsset _portraitSprite;

		[JsonIgnore]
		public UnityAsset portraitSprite
		{
			get
			{
				if (_IsPropertyDirty(_portraitSprite, portraitSprite_id)) { _portraitSprite = GetDb<GameConfig>().GetUnityAssetById(portraitSprite_id); }
				return _portraitSprite;
			}
		}

		private TroopReactionAnimationGroup _troopOnTroopReactionAnimationGroup;

		[JsonIgnore]
		public TroopReactionAnimationGroup troopOnTroopReactionAnimationGroup
		{
			get
			{
				if (_IsPropertyDirty(_troopOnTroopReactionAnimationGroup, troopOnTroopReactionAnimationGroup_id)) { _troopOnTroopReactionAnimationGroup = GetDb<GameConfig>().GetTroopReactionAnimationGroupById(troopOnTroopReactionAnimationGroup_id); }
				return _troopOnTroopReactionAnimationGroup;
			}
		}

		private SpaceshipRoom _troopSpaceshipRoom;

		[JsonIgnore]
		public SpaceshipRoom troopSpaceshipRoom
		{
			get
			{
				if (_IsPropertyDirty(_troopSpaceshipRoom, troopSpaceshipRoom_id)) { _troopSpaceshipRoom = GetDb<GameConfig>().GetSpaceshipRoomById(troopSpaceshipRoom_id); }
				return _troopSpaceshipRoom;
			}
		}

		private TroopView _view;

		[JsonIgnore]
		public TroopView view
		{
			get
			{
				if (_IsPropertyDirty(_view, view_id)) { _view = GetDb<GameConfig>().GetTroopViewById(view_id); }
				return _view;
			}
		}

		private VFXSetTemplate _mainVfxSet;

		[JsonIgnore]
		public VFXSetTemplate mainVfxSet
		{
			get
			{
				// mainVfxSet and altVfxSet share GetVfxSetById and differ only in the id and the
				// cache they use.
				if (_IsPropertyDirty(_mainVfxSet, mainVfxSet_id)) { _mainVfxSet = GetDb<GameConfig>().GetVfxSetById(mainVfxSet_id); }
				return _mainVfxSet;
			}
		}

		private VFXSetTemplate _altVfxSet;

		[JsonIgnore]
		public VFXSetTemplate altVfxSet
		{
			get
			{
				if (_IsPropertyDirty(_altVfxSet, altVfxSet_id)) { _altVfxSet = GetDb<GameConfig>().GetVfxSetById(altVfxSet_id); }
				return _altVfxSet;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			case 3: description = _input.ReadString(); break;
			case 4: faction_id = _input.ReadString(); break;
			case 5: troopClass_id = _input.ReadString(); break;
			case 6: portraitSprite_id = _input.ReadString(); break;
			case 7: sortOrder = _input.ReadIntZ(); break;
			case 8: ui3DPortraitScale = _input.ReadFloat(); break;
			// ReadObject is given the concrete type, so the nested data is built directly as a
			// TroopPersonalityTemplate; key 15 does the same for CanvasVehicleFormTemplate.
			case 9: personality = (TroopPersonalityTemplate)_input.ReadObject(typeof(TroopPersonalityTemplate)); break;
			case 10: transformToAltAnimationLength = _input.ReadFloat(); break;
			case 11: transformToMainAnimationLength = _input.ReadFloat(); break;
			case 12: transformToAltHeroAnimationLength = _input.ReadFloat(); break;
			case 13: transformToMainHeroAnimationLength = _input.ReadFloat(); break;
			case 14: troopOnTroopReactionAnimationGroup_id = _input.ReadString(); break;
			case 15: canvasVehicleBehaviour = (CanvasVehicleFormTemplate)_input.ReadObject(typeof(CanvasVehicleFormTemplate)); break;
			case 16: troopSpaceshipRoom_id = _input.ReadString(); break;
			case 17: view_id = _input.ReadString(); break;
			case 18: mainVfxSet_id = _input.ReadString(); break;
			case 19: altVfxSet_id = _input.ReadString(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Keys 20 to 99 and any other unknown key are skipped.
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// Strings are written only when non-empty, so null and empty both read back as
			// string.Empty from the initializers.
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(name)) { _output.Write(2, name); }
			if (!string.IsNullOrEmpty(description)) { _output.Write(3, description); }
			if (!string.IsNullOrEmpty(faction_id)) { _output.Write(4, faction_id); }
			if (!string.IsNullOrEmpty(troopClass_id)) { _output.Write(5, troopClass_id); }
			if (!string.IsNullOrEmpty(portraitSprite_id)) { _output.Write(6, portraitSprite_id); }
			// sortOrder pairs WriteZ with the ReadIntZ in ReadKey, and 0 is omitted.
			if (sortOrder != 0) { _output.WriteZ(7, sortOrder); }
			if (ui3DPortraitScale != 1f) { _output.Write(8, ui3DPortraitScale); }
			if (personality != null) { _output.Write(9, personality); }
			if (transformToAltAnimationLength != 0f) { _output.Write(10, transformToAltAnimationLength); }
			if (transformToMainAnimationLength != 0f) { _output.Write(11, transformToMainAnimationLength); }
			if (transformToAltHeroAnimationLength != 0f) { _output.Write(12, transformToAltHeroAnimationLength); }
			if (transformToMainHeroAnimationLength != 0f) { _output.Write(13, transformToMainHeroAnimationLength); }
			if (!string.IsNullOrEmpty(troopOnTroopReactionAnimationGroup_id)) { _output.Write(14, troopOnTroopReactionAnimationGroup_id); }
			// canvasVehicleBehaviour, like personality, is written only when set, which preserves
			// a null on read.
			if (canvasVehicleBehaviour != null) { _output.Write(15, canvasVehicleBehaviour); }
			if (!string.IsNullOrEmpty(troopSpaceshipRoom_id)) { _output.Write(16, troopSpaceshipRoom_id); }
			if (!string.IsNullOrEmpty(view_id)) { _output.Write(17, view_id); }
			if (!string.IsNullOrEmpty(mainVfxSet_id)) { _output.Write(18, mainVfxSet_id); }
			if (!string.IsNullOrEmpty(altVfxSet_id)) { _output.Write(19, altVfxSet_id); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
