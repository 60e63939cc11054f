/*
 * Holds a list of preference strings under key 1.
 */
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config {
public partial class PreferenceEffect : ValvivexItem {
	public string[] preferences = new string[] {};
	public PreferenceEffect() : base((ValvivexRoot)null) {
	}
	public PreferenceEffect(ValvivexRoot root) : base(root) {
	}
	protected override void ReadKey(int _key, ProtoInput _input) {
		switch(_key) {
		case 1:
			preferences = _input.ReadStrings();
			break;
		default:
			_input.Skip();
			break;
		}
	}
	/// <summary>
	/// Key 1 is written on every call, including for an empty array.
	/// </summary>
	public override void Write(ProtoOutput _output) {
		_output.Write(1, preferences);
	}
}
}
