/*
 * Holds a troop class's id, name and icon id, resolves the icon asset through GameConfig, and
 * serializes the fields under keys 1 to 3 plus extensions at key 100.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A class of troops, with the icon shown beside its members.
	/// </summary>
	public class TroopClass : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue("")]
		public string icon_id = string.Empty;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public TroopClass() : base(null)
		{
		}

		public TroopClass(ValvivexRoot root) : base(root)
		{
		}

		private UnityAsset _icon;

		[JsonIgnore]
		public UnityAsset icon
		{
			get
			{
				// The icon is fetched through GetUnityAssetById only when _IsPropertyDirty says
				// the cached value does not match icon_id.
				if (_IsPropertyDirty(_icon, icon_id)) { _icon = GetDb<GameConfig>().GetUnityAssetById(icon_id); }
				return _icon;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			case 3: icon_id = _input.ReadString(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Any key other than 1 to 3 and 100 is skipped.
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(name)) { _output.Write(2, name); }
			if (!string.IsNullOrEmpty(icon_id)) { _output.Write(3, icon_id); }
			// extensions is written whenever it is non-null, so an empty array still produces key
			// 100.
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
