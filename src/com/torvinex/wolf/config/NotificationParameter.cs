/*
 * A single name/value string pair used as a notification parameter, serialized under keys 2 and 3.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config {
public partial class NotificationParameter : ValvivexItem {
	[DefaultValueAttribute("")]
	public string name = string.Empty;
	[DefaultValueAttribute("")]
	public string value = string.Empty;
	public NotificationParameter() : base((ValvivexRoot)null) {
	}
	public NotificationParameter(ValvivexRoot root) : base(root) {
	}
	protected override void ReadKey(int _key, ProtoInput _input) {
		switch(_key) {
		case 2:
			name = _input.ReadString();
			break;
		case 3:
			value = _input.ReadString();
			break;
		default:
			_input.Skip();
			break;
		}
	}
	/// <summary>
	/// Each field is written only when non-empty; on read, a missing key leaves the field at
	/// string.Empty.
	/// </summary>
	public override void Write(ProtoOutput _output) {
		if(!string.IsNullOrEmpty(name)) {
			_output.Write(2, name);
		}
		if(!string.IsNullOrEmpty(value)) {
			_output.Write(3, value);
		}
	}
}
}
