/*
 * Holds a canvas record: its id, a default prefab referenced by id and a per-faction prefab list.
 * The prefab property resolves prefab_id through GameConfig as a UnityAsset when _IsPropertyDirty
 * flags the cache, and ReadKey and Write map the fields to keys 1 to 3 and 100.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A home or battle canvas: the prefab it is built from, per faction where one is set.
	/// </summary>
	public class CanvasConfig : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string prefab_id = string.Empty;

		/// <summary>
		/// factionPrefab entries are kept as read and are not resolved here; a non-null array,
		/// empty included, is always written.
		/// </summary>
		public FactionPrefab[] factionPrefab = new FactionPrefab[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public CanvasConfig() : base(null)
		{
		}

		public CanvasConfig(ValvivexRoot root) : base(root)
		{
		}

		private UnityAsset _prefab;

		[JsonIgnore]
		public UnityAsset prefab
		{
			get
			{
				if (_IsPropertyDirty(_prefab, prefab_id)) { _prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id); }
				return _prefab;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: prefab_id = _input.ReadString(); break;
			case 3: factionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab)); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(prefab_id)) { _output.Write(2, prefab_id); }
			if (factionPrefab != null) { _output.Write(3, factionPrefab); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
