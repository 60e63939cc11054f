/*
 * Describes the home canvas shape: integer size and corner cuts, eight walkable flags for corners
 * and edges, fixed building positions, landing zones and shuttle effects. Every scalar has its own
 * key from 1 to 19 and is omitted on write when it equals zero or false, so an all-default layout
 * writes only its non-null arrays. The two effect assets are resolved from their ids through
 * GameConfig on demand, each cached until _IsPropertyDirty flags it.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Shape of the home canvas: its size, the corners cut from it, which edges troops may walk
	/// and fixed building positions.
	/// </summary>
	public class CanvasLayoutConfig : ValvivexItem
	{
		/// <summary>
		/// width and height are plain ints with no range check on read; zero is both the default
		/// and what a missing key gives.
		/// </summary>
		[DefaultValue(0)]
		public int width = 0;

		[DefaultValue(0)]
		public int height = 0;

		/// <summary>
		/// Each corner has its own cut value, and any left at 0 is not written.
		/// </summary>
		[DefaultValue(0)]
		public int cutTopLeft = 0;

		[DefaultValue(0)]
		public int cutTopRight = 0;

		[DefaultValue(0)]
		public int cutBottomLeft = 0;

		[DefaultValue(0)]
		public int cutBottomRight = 0;

		/// <summary>
		/// The walkable flags cover four corners under keys 7 to 10 and four edges under keys 11 to
		/// 14; all default to false, so only true flags appear in the output.
		/// </summary>
		[DefaultValue(false)]
		public bool walkableTopLeft = false;

		[DefaultValue(false)]
		public bool walkableTopRight = false;

		[DefaultValue(false)]
		public bool walkableBottomLeft = false;

		[DefaultValue(false)]
		public bool walkableBottomRight = false;

		[DefaultValue(false)]
		public bool walkableTop = false;

		[DefaultValue(false)]
		public bool walkableBottom = false;

		[DefaultValue(false)]
		public bool walkableLeft = false;

		[DefaultValue(false)]
		public bool walkableRight = false;

		/// <summary>
		/// setBuildingPositions and landingZones are nested message arrays read whole by
		/// ReadObjects, so a second occurrence of the key replaces the first.
		/// </summary>
		public SetBuildingPosition[] setBuildingPositions = new SetBuildingPosition[0];

		[DefaultValue(0f)]
		public float initialApproachDuration = 0f;

		public LandingPadTemplate[] landingZones = new LandingPadTemplate[0];

		[DefaultValue("")]
		public string shuttleLandingVfx_id = string.Empty;

		[DefaultValue("")]
		public string shuttleLaunchVfx_id = string.Empty;

		public CanvasLayoutConfig() : base(null)
		{
		}

		public CanvasLayoutConfig(ValvivexRoot root) : base(root)
		{
		}

		private UnityAsset _shuttleLandingVfx;

		[JsonIgnore]
		public UnityAsset shuttleLandingVfx
		{
			get
			{
				// Both effect properties follow the same rule: the asset is fetched from
				// GameConfig when _IsPropertyDirty reports the cache out of step with the id;
				// otherwise the cached one is returned.
				if (_IsPropertyDirty(_shuttleLandingVfx, shuttleLandingVfx_id)) { _shuttleLandingVfx = GetDb<GameConfig>().GetUnityAssetById(shuttleLandingVfx_id); }
				return _shuttleLandingVfx;
			}
		}

		private UnityAsset _shuttleLaunchVfx;

		[JsonIgnore]
		public UnityAsset shuttleLaunchVfx
		{
			get
			{
				if (_IsPropertyDirty(_shuttleLaunchVfx, shuttleLaunchVfx_id)) { _shuttleLaunchVfx = GetDb<GameConfig>().GetUnityAssetById(shuttleLaunchVfx_id); }
				return _shuttleLaunchVfx;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: width = _input.ReadIntZ(); break;
			case 2: height = _input.ReadIntZ(); break;
			case 3: cutTopLeft = _input.ReadIntZ(); break;
			case 4: cutTopRight = _input.ReadIntZ(); break;
			case 5: cutBottomLeft = _input.ReadIntZ(); break;
			case 6: cutBottomRight = _input.ReadIntZ(); break;
			case 7: walkableTopLeft = _input.ReadBool(); break;
			case 8: walkableTopRight = _input.ReadBool(); break;
			case 9: walkableBottomLeft = _input.ReadBool(); break;
			case 10: walkableBottomRight = _input.ReadBool(); break;
			case 11: walkableTop = _input.ReadBool(); break;
			case 12: walkableBottom = _input.ReadBool(); break;
			case 13: walkableLeft = _input.ReadBool(); break;
			case 14: walkableRight = _input.ReadBool(); break;
			case 15: setBuildingPositions = (SetBuildingPosition[])_input.ReadObjects(typeof(SetBuildingPosition)); break;
			case 16: initialApproachDuration = _input.ReadFloat(); break;
			case 17: landingZones = (LandingPadTemplate[])_input.ReadObjects(typeof(LandingPadTemplate)); break;
			case 18: shuttleLandingVfx_id = _input.ReadString(); break;
			case 19: shuttleLaunchVfx_id = _input.ReadString(); break;
			// Keys above 19, including 100, are skipped because this type has no extensions field.
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (width != 0) { _output.WriteZ(1, width); }
			if (height != 0) { _output.WriteZ(2, height); }
			if (cutTopLeft != 0) { _output.WriteZ(3, cutTopLeft); }
			if (cutTopRight != 0) { _output.WriteZ(4, cutTopRight); }
			if (cutBottomLeft != 0) { _output.WriteZ(5, cutBottomLeft); }
			if (cutBottomRight != 0) { _output.WriteZ(6, cutBottomRight); }
			if (walkableTopLeft != false) { _output.Write(7, walkableTopLeft); }
			if (walkableTopRight != false) { _output.Write(8, walkableTopRight); }
			if (walkableBottomLeft != false) { _output.Write(9, walkableBottomLeft); }
			if (walkableBottomRight != false) { _output.Write(10, walkableBottomRight); }
			if (walkableTop != false) { _output.Write(11, walkableTop); }
			if (walkableBottom != false) { _output.Write(12, walkableBottom); }
			if (walkableLeft != false) { _output.Write(13, walkableLeft); }
			if (walkableRight != false) { _output.Write(14, walkableRight); }
			if (setBuildingPositions != null) { _output.Write(15, setBuildingPositions); }
			if (initialApproachDuration != 0f) { _output.Write(16, initialApproachDuration); }
			if (landingZones != null) { _output.Write(17, landingZones); }
			if (!string.IsNullOrEmpty(shuttleLandingVfx_id)) { _output.Write(18, shuttleLandingVfx_id); }
			if (!string.IsNullOrEmpty(shuttleLaunchVfx_id)) { _output.Write(19, shuttleLaunchVfx_id); }
		}
	}
}
