using System.ComponentModel;
using JsonFx.Json;
using valvivex;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf
{
	/// <summary>
	/// Area of a sprite in unit coordinates: its lower corner and its size. It is in the namespace
	/// around the config's (which the config's records see), not in the config's own, where it
	/// would hide UnityEngine.Bounds from the screens that import both.
	/// </summary>
	public class Bounds : ValvivexItem
	{
		[DefaultValue(null)]
		public Vector2f min = null;

		[DefaultValue(null)]
		public Vector2f size = null;

		public Bounds() : base(null)
		{
		}

		public Bounds(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: min = (Vector2f)_input.ReadObject(typeof(Vector2f)); break;
			case 2: size = (Vector2f)_input.ReadObject(typeof(Vector2f)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (min != null) { _output.Write(1, min); }
			if (size != null) { _output.Write(2, size); }
		}
	}
}
