/*
 * Names an animator asset by id and resolves it through GameConfig's asset lookup, serializing id,
 * animator_id and extensions under keys 1, 2 and 100.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// The animator a character or troop plays, by asset.
	/// </summary>
	public class TroopAnimationTemplate : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string animator_id = string.Empty;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public TroopAnimationTemplate() : base(null)
		{
		}

		public TroopAnimationTemplate(ValvivexRoot root) : base(root)
		{
		}

		private UnityAsset _animator;

		[JsonIgnore]
		public UnityAsset animator
		{
			get
			{
				// The asset is fetched again only when _IsPropertyDirty flags the cached value
				// against animator_id; otherwise the cache is returned.
				if (_IsPropertyDirty(_animator, animator_id)) { _animator = GetDb<GameConfig>().GetUnityAssetById(animator_id); }
				return _animator;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: animator_id = _input.ReadString(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// Empty ids are not written, so a blank id reads back as string.Empty from the field
			// initializer.
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(animator_id)) { _output.Write(2, animator_id); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
