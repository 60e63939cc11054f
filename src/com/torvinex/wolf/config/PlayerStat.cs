/*
 * A player statistic id with a retention period in days, defaulting to 8, and extensions, under
 * keys 1, 2 and 10.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config {
public partial class PlayerStat : ValvivexItem {
	[DefaultValueAttribute("")]
	public string id = string.Empty;
	/// <summary>
	/// The default of 8 comes from the initializer, so a record without key 2 reads back as 8.
	/// </summary>
	[DefaultValueAttribute(8)]
	public uint daysToLive = 8;
	public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] {};
	public PlayerStat() : base((ValvivexRoot)null) {
	}
	public PlayerStat(ValvivexRoot root) : base(root) {
	}
	protected override void ReadKey(int _key, ProtoInput _input) {
		switch(_key) {
		case 1:
			id = _input.ReadString();
			break;
		case 2:
			daysToLive = _input.ReadUint();
			break;
		case 10:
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
		// Example: a value of 8 is omitted and comes back as 8 on read, while 0 differs from 8 and
		// is written explicitly.
		if(daysToLive != 8) {
			_output.Write(2, daysToLive);
		}
		if(extensions != null) {
			_output.Write(10, extensions);
		}
	}
}
}
