using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A camera move in a space bridge sequence: where the camera goes on its rail (0 at the start,
	/// 1 at the end) and how fast.
	/// </summary>
	public class MoveCameraSpaceBridgeAction : ValvivexItem
	{
		[DefaultValue(0f)]
		public float position = 0f;

		[DefaultValue(0f)]
		public float speed = 0f;

		public MoveCameraSpaceBridgeAction() : base(null)
		{
		}

		public MoveCameraSpaceBridgeAction(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: position = _input.ReadFloat(); break;
			case 2: speed = _input.ReadFloat(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (position != 0f) { _output.Write(1, position); }
			if (speed != 0f) { _output.Write(2, speed); }
		}
	}
}
