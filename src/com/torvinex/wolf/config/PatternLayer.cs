/*
 * One layer of a pattern, made of an id, an image asset id and extension pairs, under keys 1, 2
 * and 1000. The image property looks up the UnityAsset in GameConfig when it is read.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config {
public partial class PatternLayer : ValvivexItem {
	public string id = string.Empty;
	[DefaultValueAttribute("")]
	public string image_id = string.Empty;
	private UnityAsset _image;
	/// <summary>
	/// Returns the cached UnityAsset and calls GetUnityAssetById again only when _IsPropertyDirty
	/// returns true for the cache and image_id.
	/// </summary>
	[JsonIgnoreAttribute]
	public UnityAsset image { 
		get { 
			if(_IsPropertyDirty(_image, image_id)) {
				_image = GetDb<GameConfig>().
					GetUnityAssetById(image_id);
			}
			return _image;
		}
	}
	public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] {};
	public PatternLayer() : base((ValvivexRoot)null) {
	}
	public PatternLayer(ValvivexRoot root) : base(root) {
	}
	protected override void ReadKey(int _key, ProtoInput _input) {
		switch(_key) {
		case 1:
			id = _input.ReadString();
			break;
		case 2:
			image_id = _input.ReadString();
			break;
		case 1000:
			extensions = (StringKeyStringValuePair[])_input.
				ReadObjects(typeof(StringKeyStringValuePair));
			break;
		default:
			_input.Skip();
			break;
		}
	}
	public override void Write(ProtoOutput _output) {
		// id is written on every call, even when empty, while image_id is written only when
		// non-empty.
		_output.Write(1, id);
		if(!string.IsNullOrEmpty(image_id)) {
			_output.Write(2, image_id);
		}
		if(extensions != null) {
			_output.Write(1000, extensions);
		}
	}
}
}
