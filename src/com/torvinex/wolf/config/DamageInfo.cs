/*
 * Pairs a display name with an optional FloatRange of damage under keys 1 and 2; the range stays
 * null when absent and is written only when set, and other keys are skipped.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A damage figure shown in an ability description.
	/// </summary>
	public class DamageInfo : ValvivexItem
	{
		[DefaultValue("")]
		public string name = string.Empty;

		/// <summary>
		/// Callers must handle null, which a missing key 2 leaves in place.
		/// </summary>
		[DefaultValue(null)]
		public FloatRange damage = null;

		public DamageInfo() : base(null)
		{
		}

		public DamageInfo(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: name = _input.ReadString(); break;
			case 2: damage = (FloatRange)_input.ReadObject(typeof(FloatRange)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(name)) { _output.Write(1, name); }
			if (damage != null) { _output.Write(2, damage); }
		}
	}
}
