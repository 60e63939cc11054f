/*
 * Holds a news feed template's id, the ids of a feed prefab and an alert prefab, and extension
 * pairs, stored under numbered keys. ReadKey maps each key to a field, and Write emits the same
 * keys. The two prefab properties turn the stored ids into UnityAsset objects through the
 * GameConfig database only when they are read.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config {
public partial class NewsFeedTemplate : ValvivexItem {
	/// <summary>
	/// Written under key 1 on every Write, even when empty, unlike the optional keys that follow
	/// it.
	/// </summary>
	public string id = string.Empty;
	[DefaultValueAttribute("")]
	public string feedPrefab_id = string.Empty;
	private UnityAsset _feedPrefab;
	/// <summary>
	/// Returns the cached asset and calls GetUnityAssetById again only when _IsPropertyDirty
	/// returns true for the cache and the current id; alertPrefab below works the same way.
	/// </summary>
	[JsonIgnoreAttribute]
	public UnityAsset feedPrefab { 
		get { 
			if(_IsPropertyDirty(_feedPrefab, feedPrefab_id)) {
				_feedPrefab = GetDb<GameConfig>().
					GetUnityAssetById(feedPrefab_id);
			}
			return _feedPrefab;
		}
	}
	[DefaultValueAttribute("")]
	public string alertPrefab_id = string.Empty;
	private UnityAsset _alertPrefab;
	[JsonIgnoreAttribute]
	public UnityAsset alertPrefab { 
		get { 
			if(_IsPropertyDirty(_alertPrefab, alertPrefab_id)) {
				_alertPrefab = GetDb<GameConfig>().
					GetUnityAssetById(alertPrefab_id);
			}
			return _alertPrefab;
		}
	}
	/// <summary>
	/// Only a null array suppresses key 1000 on Write; the default empty array is still passed to
	/// the output.
	/// </summary>
	public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] {};
	public NewsFeedTemplate() : base((ValvivexRoot)null) {
	}
	public NewsFeedTemplate(ValvivexRoot root) : base(root) {
	}
	protected override void ReadKey(int _key, ProtoInput _input) {
		switch(_key) {
		case 1:
			id = _input.ReadString();
			break;
		case 2:
			feedPrefab_id = _input.ReadString();
			break;
		case 3:
			alertPrefab_id = _input.ReadString();
			break;
		case 1000:
			extensions = (StringKeyStringValuePair[])_input.
				ReadObjects(typeof(StringKeyStringValuePair));
			break;
		// Keys this class has no case for are skipped, so input carrying extra keys still loads.
		default:
			_input.Skip();
			break;
		}
	}
	public override void Write(ProtoOutput _output) {
		_output.Write(1, id);
		if(!string.IsNullOrEmpty(feedPrefab_id)) {
			_output.Write(2, feedPrefab_id);
		}
		if(!string.IsNullOrEmpty(alertPrefab_id)) {
			_output.Write(3, alertPrefab_id);
		}
		if(extensions != null) {
			_output.Write(1000, extensions);
		}
	}
}
}
