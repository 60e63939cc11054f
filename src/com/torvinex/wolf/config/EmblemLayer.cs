/*
 * Describes one emblem: its id, the id of its image asset and extension pairs, kept under keys 1,
 * 2 and 100 by ReadKey and Write. The image property turns image_id into a UnityAsset through the
 * owning GameConfig.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// An emblem image that can be layered on a flag.
	/// </summary>
	public class EmblemLayer : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string image_id = string.Empty;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public EmblemLayer() : base(null)
		{
		}

		public EmblemLayer(ValvivexRoot root) : base(root)
		{
		}

		private UnityAsset _image;

		[JsonIgnore]
		public UnityAsset image
		{
			get
			{
				// Looks the asset up again only when _IsPropertyDirty(_image, image_id) is true;
				// an unknown or empty image_id gives null, since GetUnityAssetById returns null
				// for those.
				if (_IsPropertyDirty(_image, image_id)) { _image = GetDb<GameConfig>().GetUnityAssetById(image_id); }
				return _image;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: image_id = _input.ReadString(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(image_id)) { _output.Write(2, image_id); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
