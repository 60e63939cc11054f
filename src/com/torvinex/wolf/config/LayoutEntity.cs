/*
 * Serializes one layout entry under keys 1 to 7, each written only when it differs from its
 * initializer. entityId is kept as a plain string here, with no lookup property resolving it.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// One entity placed in a village layout: its layout id, the template it is built from, its
	/// kind, owner and tile position.
	/// </summary>
	public class LayoutEntity : ValvivexItem
	{
		[DefaultValue(0)]
		public uint id = 0;

		[DefaultValue("")]
		public string entityId = string.Empty;

		[DefaultValue(LayoutEntityType.UnknownEntityType)]
		public LayoutEntityType type = LayoutEntityType.UnknownEntityType;

		[DefaultValue(0)]
		public int owner = 0;

		[DefaultValue(0f)]
		public float x = 0f;

		[DefaultValue(0f)]
		public float y = 0f;

		[DefaultValue(null)]
		public BuildingState building = null;

		public LayoutEntity() : base(null)
		{
		}

		public LayoutEntity(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadUint(); break;
			case 2: entityId = _input.ReadString(); break;
			// The raw uint is cast straight to LayoutEntityType; C# does not check enum casts, so
			// a number with no named member is kept as that number and written back unchanged.
			case 3: type = (LayoutEntityType)_input.ReadUint(); break;
			// owner is zigzag-encoded, so a negative owner stays short; 0 is omitted.
			case 4: owner = _input.ReadIntZ(); break;
			case 5: x = _input.ReadFloat(); break;
			case 6: y = _input.ReadFloat(); break;
			case 7: building = (BuildingState)_input.ReadObject(typeof(BuildingState)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (id != 0) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(entityId)) { _output.Write(2, entityId); }
			// The enum is compared with UnknownEntityType, not with zero, to decide whether key 3
			// is written.
			if (type != LayoutEntityType.UnknownEntityType) { _output.Write(3, (uint)type); }
			if (owner != 0) { _output.WriteZ(4, owner); }
			if (x != 0f) { _output.Write(5, x); }
			if (y != 0f) { _output.Write(6, y); }
			if (building != null) { _output.Write(7, building); }
		}
	}
}
