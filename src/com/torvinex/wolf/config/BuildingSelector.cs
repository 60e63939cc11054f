/*
 * Holds a record that picks buildings by upgrade path id, an optional level range and two
 * tri-state flags, and reads and writes it as keyed fields 1 to 4. ReadKey fills one field per
 * key, and Write emits only fields that differ from their defaults, so a default selector writes
 * nothing and reads back unchanged.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Matches buildings of one upgrade path by level range and by work state. A null
	/// levelRange or a DontCare flag does not narrow the match.
	/// </summary>
	public class BuildingSelector : ValvivexItem
	{
		[DefaultValue("")]
		public string upgradePath_id = string.Empty;

		[DefaultValue(null)]
		public IntRange levelRange = null;

		[DefaultValue(BooleanOrDontCare.DontCare)]
		public BooleanOrDontCare underConstruction = BooleanOrDontCare.DontCare;

		[DefaultValue(BooleanOrDontCare.DontCare)]
		public BooleanOrDontCare readyToFinish = BooleanOrDontCare.DontCare;

		public BuildingSelector() : base(null)
		{
		}

		public BuildingSelector(ValvivexRoot root) : base(root)
		{
		}

		private BuildingUpgradePath _upgradePath;

		[JsonIgnore]
		public BuildingUpgradePath upgradePath
		{
			get
			{
				// The path is fetched from GameConfig only when _IsPropertyDirty reports the
				// cached value out of step with upgradePath_id; otherwise the cached reference is
				// returned.
				if (_IsPropertyDirty(_upgradePath, upgradePath_id)) { _upgradePath = GetDb<GameConfig>().GetBuildingUpgradePathById(upgradePath_id); }
				return _upgradePath;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: upgradePath_id = _input.ReadString(); break;
			case 2: levelRange = (IntRange)_input.ReadObject(typeof(IntRange)); break;
			case 3: underConstruction = (BooleanOrDontCare)_input.ReadUint(); break;
			case 4: readyToFinish = (BooleanOrDontCare)_input.ReadUint(); break;
			// Unknown keys are skipped rather than passed to a base reader, so data with extra
			// fields still loads.
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(upgradePath_id)) { _output.Write(1, upgradePath_id); }
			if (levelRange != null) { _output.Write(2, levelRange); }
			if (underConstruction != BooleanOrDontCare.DontCare) { _output.Write(3, (uint)underConstruction); }
			if (readyToFinish != BooleanOrDontCare.DontCare) { _output.Write(4, (uint)readyToFinish); }
		}
	}
}
