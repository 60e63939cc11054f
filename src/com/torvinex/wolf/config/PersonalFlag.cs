/*
 * Links a personal flag to an avatar by id, stored under key 4. The avatar property resolves that
 * id to an AvatarTemplate through GameConfig when it is read.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config {
public partial class PersonalFlag : ValvivexItem {
	[DefaultValueAttribute("")]
	public string avatar_id = string.Empty;
	private AvatarTemplate _avatar;
	[JsonIgnoreAttribute]
	public AvatarTemplate avatar { 
		// Calls GetAvatarById only when _IsPropertyDirty returns true for the cache and avatar_id;
		// otherwise it returns the cached template.
		get { 
			if(_IsPropertyDirty(_avatar, avatar_id)) {
				_avatar = GetDb<GameConfig>().
					GetAvatarById(avatar_id);
			}
			return _avatar;
		}
	}
	public PersonalFlag() : base((ValvivexRoot)null) {
	}
	public PersonalFlag(ValvivexRoot root) : base(root) {
	}
	protected override void ReadKey(int _key, ProtoInput _input) {
		switch(_key) {
		case 4:
			avatar_id = _input.ReadString();
			break;
		default:
			_input.Skip();
			break;
		}
	}
	public override void Write(ProtoOutput _output) {
		if(!string.IsNullOrEmpty(avatar_id)) {
			_output.Write(4, avatar_id);
		}
	}
}
}
