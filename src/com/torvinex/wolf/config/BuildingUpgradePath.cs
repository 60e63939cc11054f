/*
 * Holds the data shared by all levels of one building, keyed by id, and reads and writes it as
 * tagged fields with unknown keys skipped. Write omits every field equal to its declared default.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// The upgrade path shared by every level of one building.
	/// </summary>
	public class BuildingUpgradePath : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue("")]
		public string description = string.Empty;

		/// <summary>
		/// How many buildings of the path may stand, by castle level (index 0 for no castle).
		/// </summary>
		public int[] maximumPerCastleLevel = new int[0];

		/// <summary>
		/// Defaults to 1, not 0, so Write leaves it out only when it is exactly 1f.
		/// </summary>
		[DefaultValue(1f)]
		public float ui3DPortraitScale = 1f;

		[DefaultValue("")]
		public string onUpgradeSound = string.Empty;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public BuildingUpgradePath() : base(null)
		{
		}

		public BuildingUpgradePath(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			case 3: description = _input.ReadString(); break;
			// The whole array comes from one ReadIntsZ call and replaces any earlier value.
			case 4: maximumPerCastleLevel = _input.ReadIntsZ(); break;
			case 10: ui3DPortraitScale = _input.ReadFloat(); break;
			case 11: onUpgradeSound = _input.ReadString(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(name)) { _output.Write(2, name); }
			if (!string.IsNullOrEmpty(description)) { _output.Write(3, description); }
			// Unlike the other arrays, an empty maximumPerCastleLevel is not written; reading it
			// back still gives the empty array from the initializer.
			if (maximumPerCastleLevel != null && maximumPerCastleLevel.Length > 0) { _output.WriteZ(4, maximumPerCastleLevel); }
			if (ui3DPortraitScale != 1f) { _output.Write(10, ui3DPortraitScale); }
			if (!string.IsNullOrEmpty(onUpgradeSound)) { _output.Write(11, onUpgradeSound); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
