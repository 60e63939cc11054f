/*
 * Stores a float x and y under keys 1 and 2, each omitted when zero.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A landing pad on the canvas, by tile position.
	/// </summary>
	public class LandingPadTemplate : ValvivexItem
	{
		[DefaultValue(0f)]
		public float x = 0f;

		[DefaultValue(0f)]
		public float y = 0f;

		public LandingPadTemplate() : base(null)
		{
		}

		public LandingPadTemplate(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: x = _input.ReadFloat(); break;
			case 2: y = _input.ReadFloat(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// The test uses float equality, so -0f also compares equal to 0f and is omitted,
			// reading back as 0f.
			if (x != 0f) { _output.Write(1, x); }
			if (y != 0f) { _output.Write(2, y); }
		}
	}
}
