using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// State of a placed building carried by its layout entry; its presence marks the entry as a
	/// building. It keeps the variant, the work in progress (upgrade target or removal, and when it
	/// started) and the charges.
	/// </summary>
	public class BuildingState : ValvivexItem
	{


		[DefaultValue("")]
		public string variant = string.Empty;

		[DefaultValue(false)]
		public bool removing = false;

		[DefaultValue("")]
		public string upgradeTarget = string.Empty;

		[DefaultValue(0L)]
		public long workStartTime = 0L;

		[DefaultValue(0)]
		public int charges = 0;

		[DefaultValue(0L)]
		public long chargedTime = 0L;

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
			case 1: variant = _input.ReadString(); break;
			case 2: removing = _input.ReadBool(); break;
			case 3: upgradeTarget = _input.ReadString(); break;
			case 4: workStartTime = _input.ReadLongZ(); break;
			case 5: charges = _input.ReadIntZ(); break;
			case 6: chargedTime = _input.ReadLongZ(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(variant)) { _output.Write(1, variant); }
			if (removing != false) { _output.Write(2, removing); }
			if (!string.IsNullOrEmpty(upgradeTarget)) { _output.Write(3, upgradeTarget); }
			if (workStartTime != 0L) { _output.WriteZ(4, workStartTime); }
			if (charges != 0) { _output.WriteZ(5, charges); }
			if (chargedTime != 0L) { _output.WriteZ(6, chargedTime); }
		}
	}
}
