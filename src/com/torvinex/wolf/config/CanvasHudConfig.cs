/*
 * Holds the HUD position of the spaceship button as an optional Vector2f under key 1; it stays
 * null when the key is absent, is written only when set, and any other key is skipped.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Layout of the canvas HUD.
	/// </summary>
	public class CanvasHudConfig : ValvivexItem
	{
		[DefaultValue(null)]
		public Vector2f spaceshipButton = null;

		public CanvasHudConfig() : base(null)
		{
		}

		public CanvasHudConfig(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: spaceshipButton = (Vector2f)_input.ReadObject(typeof(Vector2f)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (spaceshipButton != null) { _output.Write(1, spaceshipButton); }
		}
	}
}
