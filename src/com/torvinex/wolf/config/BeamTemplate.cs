/*
 * Holds the settings for drawing a beam and reads and writes them by field number. When beamAsset
 * is read, it looks the asset up by id in the GameConfig database.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// How a beam ability is drawn: the beam prefab and how long it stays after the cast.
	/// </summary>
	public class BeamTemplate : ValvivexItem
	{
		[DefaultValue("")]
		public string beamAsset_id = string.Empty;

		[DefaultValue(0f)]
		public float persistTime = 0f;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public BeamTemplate() : base(null)
		{
		}

		public BeamTemplate(ValvivexRoot root) : base(root)
		{
		}

		private UnityAsset _beamAsset;

		[JsonIgnore]
		public UnityAsset beamAsset
		{
			get
			{
				// Unlike the array lookups in other items, this asks _IsPropertyDirty whether to
				// look the asset up again, passing both the cached asset and the current id.
				if (_IsPropertyDirty(_beamAsset, beamAsset_id)) { _beamAsset = GetDb<GameConfig>().GetUnityAssetById(beamAsset_id); }
				return _beamAsset;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: beamAsset_id = _input.ReadString(); break;
			case 2: persistTime = _input.ReadFloat(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(beamAsset_id)) { _output.Write(1, beamAsset_id); }
			// A persistTime of 0 is left out and reads back as 0.
			if (persistTime != 0f) { _output.Write(2, persistTime); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
