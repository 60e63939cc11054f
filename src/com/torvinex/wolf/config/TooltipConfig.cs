/*
 * Loads a tooltip's id, prefab id, texts and a list of actions from keyed input and writes them
 * back, leaving out empty strings. The prefab asset is resolved through GameConfig on first read,
 * and again whenever _IsPropertyDirty reports the cached value out of step with prefab_id.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A tooltip: its prefab, texts and the actions behind its call-to-action button.
	/// </summary>
	public class TooltipConfig : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string prefab_id = string.Empty;

		[DefaultValue("")]
		public string title = string.Empty;

		[DefaultValue("")]
		public string description = string.Empty;

		[DefaultValue("")]
		public string ctaText = string.Empty;

		/// <summary>
		/// Polymorphic list: ReadKey builds each element through BaseAction.ReadAndCreate.
		/// </summary>
		public BaseAction[] actions = new BaseAction[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public TooltipConfig() : base(null)
		{
		}

		public TooltipConfig(ValvivexRoot root) : base(root)
		{
		}

		private UnityAsset _prefab;

		[JsonIgnore]
		public UnityAsset prefab
		{
			get
			{
				// Whether to look the asset up again is decided by _IsPropertyDirty, which is
				// given the cache and prefab_id; otherwise the cached value is returned unchanged.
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
			case 3: title = _input.ReadString(); break;
			case 4: description = _input.ReadString(); break;
			case 5: ctaText = _input.ReadString(); break;
			case 6: actions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Unrecognized keys are skipped, so only keys 1 to 6 and 100 fill fields.
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(prefab_id)) { _output.Write(2, prefab_id); }
			if (!string.IsNullOrEmpty(title)) { _output.Write(3, title); }
			if (!string.IsNullOrEmpty(description)) { _output.Write(4, description); }
			if (!string.IsNullOrEmpty(ctaText)) { _output.Write(5, ctaText); }
			// actions is written even when empty; only a null list is left out.
			if (actions != null) { _output.Write(6, actions); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
