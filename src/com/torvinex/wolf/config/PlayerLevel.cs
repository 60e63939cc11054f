/*
 * One player level, made of an id, a level number, the XP required, the rewards granted on
 * reaching it and extension pairs, serialized under keys 1 to 4 and 1000.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config {
public partial class PlayerLevel : ValvivexItem {
	[DefaultValueAttribute("")]
	public string id = string.Empty;
	/// <summary>
	/// level and xpRequired use the Z integer encoding for both read and write, and Write omits
	/// them when they are 0.
	/// </summary>
	[DefaultValueAttribute(0)]
	public int level;
	[DefaultValueAttribute(0)]
	public int xpRequired;
	public BaseReward[] levelupRewards = new BaseReward[] {};
	public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] {};
	public PlayerLevel() : base((ValvivexRoot)null) {
	}
	public PlayerLevel(ValvivexRoot root) : base(root) {
	}
	protected override void ReadKey(int _key, ProtoInput _input) {
		switch(_key) {
		case 1:
			id = _input.ReadString();
			break;
		case 2:
			level = _input.ReadIntZ();
			break;
		case 3:
			xpRequired = _input.ReadIntZ();
			break;
		case 4:
			// BaseReward.ReadAndCreate is handed to ReadObjects to construct each reward element,
			// rather than constructing a BaseReward directly.
			levelupRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate);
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
		if(!string.IsNullOrEmpty(id)) {
			_output.Write(1, id);
		}
		if(level != 0) {
			_output.WriteZ(2, level);
		}
		if(xpRequired != 0) {
			_output.WriteZ(3, xpRequired);
		}
		// A null rewards array drops key 4, and a reader then keeps its initial empty array.
		if(levelupRewards != null) {
			_output.Write(4, levelupRewards);
		}
		if(extensions != null) {
			_output.Write(1000, extensions);
		}
	}
}
}
