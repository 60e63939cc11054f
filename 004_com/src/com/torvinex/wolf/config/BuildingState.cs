using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// State of a placed building carried by its layout entry. Its presence marks the entry as a
	/// building; it has no fields of its own.
	/// </summary>
	public class BuildingState : ValvivexItem
	{


		public BuildingState() : base(null)
		{
		}

		public BuildingState(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
		}
	}
}
