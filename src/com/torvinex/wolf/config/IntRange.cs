/*
 * Stores two ints under keys 1 and 2, each omitted when zero.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// An inclusive range of whole numbers. Both ends are zigzag varints.
	/// </summary>
	public class IntRange : ValvivexItem
	{
		[DefaultValue(0)]
		public int min = 0;

		[DefaultValue(0)]
		public int max = 0;

		public IntRange() : base(null)
		{
		}

		public IntRange(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: min = _input.ReadIntZ(); break;
			case 2: max = _input.ReadIntZ(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// Example: min -3 and max 0 writes only key 1, with zigzag value 5; reading it back
			// leaves max at its initializer 0.
			if (min != 0) { _output.WriteZ(1, min); }
			if (max != 0) { _output.WriteZ(2, max); }
		}
	}
}
