/*
 * A player switch with an id, a serverAwarded flag and extensions, under keys 1, 2 and 1000.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config {
public partial class PlayerSwitch : ValvivexItem {
	public string id = string.Empty;
	[DefaultValueAttribute(false)]
	public bool serverAwarded;
	public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] {};
	public PlayerSwitch() : base((ValvivexRoot)null) {
	}
	public PlayerSwitch(ValvivexRoot root) : base(root) {
	}
	protected override void ReadKey(int _key, ProtoInput _input) {
		switch(_key) {
		case 1:
			id = _input.ReadString();
			break;
		case 2:
			serverAwarded = _input.ReadBool();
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
		// id is written even when empty.
		_output.Write(1, id);
		// Only true is written, and a missing key 2 leaves serverAwarded false on read.
		if(serverAwarded) {
			_output.Write(2, serverAwarded);
		}
		if(extensions != null) {
			_output.Write(1000, extensions);
		}
	}
}
}
