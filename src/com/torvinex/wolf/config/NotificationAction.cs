/*
 * Stores one notification action, made of a text, an image name and a list of name/value
 * parameters, under keys 2 to 4.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config {
public partial class NotificationAction : ValvivexItem {
	[DefaultValueAttribute("")]
	public string text = string.Empty;
	[DefaultValueAttribute("")]
	public string image = string.Empty;
	public NotificationParameter[] parameters = new NotificationParameter[] {};
	public NotificationAction() : base(null) {
	}
	public NotificationAction(ValvivexRoot root) : base(root) {
	}
	/// <summary>
	/// Key 1 has no case here, so it is skipped like any unknown key.
	/// </summary>
	protected override void ReadKey(int _key, ProtoInput _input) {
		switch(_key) {
		case 2:
			text = _input.ReadString();
			break;
		case 3:
			image = _input.ReadString();
			break;
		case 4:
			parameters = (NotificationParameter[])_input.
				ReadObjects(typeof(NotificationParameter));
			break;
		default:
			_input.Skip();
			break;
		}
	}
	/// <summary>
	/// Empty or null strings are left out, so a reader keeps its initial empty string for them.
	/// </summary>
	public override void Write(ProtoOutput _output) {
		if(!string.IsNullOrEmpty(text)) {
			_output.Write(2, text);
		}
		if(!string.IsNullOrEmpty(image)) {
			_output.Write(3, image);
		}
		if(parameters != null) {
			_output.Write(4, parameters);
		}
	}
}
}
