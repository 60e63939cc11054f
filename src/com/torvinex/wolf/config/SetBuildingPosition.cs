/*
 * Ties an upgrade path id to an x and y position, resolves the path from GameConfig when it is
 * read, and stores the three values under keys 1 to 3.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A fixed tile position for every building on one upgrade path.
	/// </summary>
	public class SetBuildingPosition : ValvivexItem
	{
		[DefaultValue("")]
		public string upgradePath_id = string.Empty;

		[DefaultValue(0f)]
		public float x = 0f;

		[DefaultValue(0f)]
		public float y = 0f;

		public SetBuildingPosition() : base(null)
		{
		}

		public SetBuildingPosition(ValvivexRoot root) : base(root)
		{
		}

		private BuildingUpgradePath _upgradePath;

		[JsonIgnore]
		public BuildingUpgradePath upgradePath
		{
			get
			{
				// The path is looked up again whenever _IsPropertyDirty flags the cached value
				// against upgradePath_id.
				if (_IsPropertyDirty(_upgradePath, upgradePath_id)) { _upgradePath = GetDb<GameConfig>().GetBuildingUpgradePathById(upgradePath_id); }
				return _upgradePath;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: upgradePath_id = _input.ReadString(); break;
			case 2: x = _input.ReadFloat(); break;
			case 3: y = _input.ReadFloat(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(upgradePath_id)) { _output.Write(1, upgradePath_id); }
			// A coordinate of exactly 0 is not written; on read it keeps its 0 default, so the
			// position still round-trips.
			if (x != 0f) { _output.Write(2, x); }
			if (y != 0f) { _output.Write(3, y); }
		}
	}
}
