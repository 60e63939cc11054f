/*
 * Stores a stat's name, float value and display type under keys 1 to 3, writing each only when it
 * differs from its default, so an absent key reads back as that same default.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A named stat shown for an entity, with its value and how the value is displayed.
	/// </summary>
	public class EntityStat : ValvivexItem
	{
		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue(0f)]
		public float value = 0f;

		[DefaultValue(EntityStatType.Number)]
		public EntityStatType type = EntityStatType.Number;

		public EntityStat() : base(null)
		{
		}

		public EntityStat(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: name = _input.ReadString(); break;
			case 2: value = _input.ReadFloat(); break;
			// The type travels as its unsigned integer value and is cast back here; Write sends it
			// only when it is not Number.
			case 3: type = (EntityStatType)_input.ReadUint(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(name)) { _output.Write(1, name); }
			if (value != 0f) { _output.Write(2, value); }
			if (type != EntityStatType.Number) { _output.Write(3, (uint)type); }
		}
	}
}
