/*
 * Configures projectile chaining with a chain count and an optional IntRange for branching, under
 * keys 1 and 2.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config {
public partial class ProjectileChaining : ValvivexItem {
	[DefaultValueAttribute(0L)]
	public uint chainCount;
	[DefaultValueAttribute((Object)null)]
	public IntRange branching;
	public ProjectileChaining() : base((ValvivexRoot)null) {
	}
	public ProjectileChaining(ValvivexRoot root) : base(root) {
	}
	protected override void ReadKey(int _key, ProtoInput _input) {
		switch(_key) {
		case 1:
			chainCount = _input.ReadUint();
			break;
		case 2:
			// Read as one nested IntRange object; when key 2 is absent, branching stays null.
			branching = (IntRange)_input.ReadObject(typeof(IntRange));
			break;
		default:
			_input.Skip();
			break;
		}
	}
	/// <summary>
	/// A chainCount of 0 and a null branching are left out, matching the values a new instance
	/// already has.
	/// </summary>
	public override void Write(ProtoOutput _output) {
		if(chainCount != 0) {
			_output.Write(1, chainCount);
		}
		if(branching != null) {
			_output.Write(2, branching);
		}
	}
}
}
