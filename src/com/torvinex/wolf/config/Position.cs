/*
 * An integer x/y pair, each stored with the Z integer encoding and omitted when 0.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config {
public partial class Position : ValvivexItem {
	[DefaultValueAttribute(0)]
	public int x;
	[DefaultValueAttribute(0)]
	public int y;
	public Position() : base((ValvivexRoot)null) {
	}
	public Position(ValvivexRoot root) : base(root) {
	}
	protected override void ReadKey(int _key, ProtoInput _input) {
		switch(_key) {
		case 1:
			x = _input.ReadIntZ();
			break;
		case 2:
			y = _input.ReadIntZ();
			break;
		default:
			_input.Skip();
			break;
		}
	}
	/// <summary>
	/// Example: x = -3 with y = 0 writes key 1 only, and reading that back leaves y at 0.
	/// </summary>
	public override void Write(ProtoOutput _output) {
		if(x != 0) {
			_output.WriteZ(1, x);
		}
		if(y != 0) {
			_output.WriteZ(2, y);
		}
	}
}
}
