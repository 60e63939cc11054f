/*
 * Defines one campaign battle: an inline village layout, a canvas referenced by id, triggers, loot
 * and the allowed troop paths. canvas and troopList resolve their ids through GameConfig on first
 * use, and ReadKey and Write map the fields to keys 1 to 9 and 100, with unknown keys skipped on
 * read.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A campaign battle: the layout fought over, its canvas, its triggers and its loot.
	/// </summary>
	public class CampaignLevel : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue(null)]
		public VillageLayout layout = null;

		[DefaultValue("")]
		public string canvas_id = string.Empty;

		public WorldTrigger[] triggers = new WorldTrigger[0];

		public Resource[] loot = new Resource[0];

		[DefaultValue(false)]
		public bool userIsDefender = false;

		public string[] troopList_id = new string[0];

		/// <summary>
		/// Defaults to true, so Write emits key 9 only when it is false, and a missing key reads
		/// back as true.
		/// </summary>
		[DefaultValue(true)]
		public bool preRegisterViews = true;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public CampaignLevel() : base(null)
		{
		}

		public CampaignLevel(ValvivexRoot root) : base(root)
		{
		}

		private CanvasConfig _canvas;

		[JsonIgnore]
		public CanvasConfig canvas
		{
			get
			{
				// The lookup method is GetCanvaseById; the canvas is fetched again only when
				// _IsPropertyDirty reports the cache stale for canvas_id.
				if (_IsPropertyDirty(_canvas, canvas_id)) { _canvas = GetDb<GameConfig>().GetCanvaseById(canvas_id); }
				return _canvas;
			}
		}

		private TroopUpgradePath[] _troopList;

		[JsonIgnore]
		public TroopUpgradePath[] troopList
		{
			get
			{
				// Looked up while _troopList is null; once the lookup returns a non-null array,
				// that array is kept even if troopList_id changes.
				if (_troopList == null) { _troopList = GetDb<GameConfig>().GetTroopUpgradePathsList(troopList_id); }
				return _troopList;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			// The layout is a nested message stored in this level, not an id, so it is never
			// resolved through GameConfig.
			case 3: layout = (VillageLayout)_input.ReadObject(typeof(VillageLayout)); break;
			case 4: canvas_id = _input.ReadString(); break;
			case 5: triggers = (WorldTrigger[])_input.ReadObjects(typeof(WorldTrigger)); break;
			case 6: loot = (Resource[])_input.ReadObjects(typeof(Resource)); break;
			case 7: userIsDefender = _input.ReadBool(); break;
			case 8: troopList_id = _input.ReadStrings(); break;
			case 9: preRegisterViews = _input.ReadBool(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(name)) { _output.Write(2, name); }
			if (layout != null) { _output.Write(3, layout); }
			if (!string.IsNullOrEmpty(canvas_id)) { _output.Write(4, canvas_id); }
			if (triggers != null) { _output.Write(5, triggers); }
			if (loot != null) { _output.Write(6, loot); }
			if (userIsDefender != false) { _output.Write(7, userIsDefender); }
			if (troopList_id != null) { _output.Write(8, troopList_id); }
			if (preRegisterViews != true) { _output.Write(9, preRegisterViews); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
