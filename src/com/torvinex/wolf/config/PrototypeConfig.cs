/*
 * Holds the ids of the troops and shuttles for a test battle plus a technique level, and turns the
 * id lists into template arrays through the GameConfig database the first time they are read.
 * ReadKey and Write map each field to a numbered key, and the two must keep the same keys and
 * read/write variants.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A fixed set of troops and shuttles for a test battle, with the technique level they use.
	/// </summary>
	public class PrototypeConfig : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		public string[] troops_id = new string[0];

		public string[] shuttles_id = new string[0];

		[DefaultValue(0)]
		public int techniqueLevel = 0;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public PrototypeConfig() : base(null)
		{
		}

		public PrototypeConfig(ValvivexRoot root) : base(root)
		{
		}

		private TroopTemplate[] _troops;

		[JsonIgnore]
		public TroopTemplate[] troops
		{
			get
			{
				// The lookup runs only while the cache is null, so replacing troops_id after the
				// first read leaves the old array in place; the same holds for shuttles below.
				if (_troops == null) { _troops = GetDb<GameConfig>().GetTroopsList(troops_id); }
				return _troops;
			}
		}

		private ShuttleTemplate[] _shuttles;

		[JsonIgnore]
		public ShuttleTemplate[] shuttles
		{
			get
			{
				if (_shuttles == null) { _shuttles = GetDb<GameConfig>().GetShuttleTemplatesList(shuttles_id); }
				return _shuttles;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: troops_id = _input.ReadStrings(); break;
			case 3: shuttles_id = _input.ReadStrings(); break;
			// Key 4 goes through the Z variants on both sides (ReadIntZ here, WriteZ in Write),
			// and changing one without the other would misread the value.
			case 4: techniqueLevel = _input.ReadIntZ(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Unknown keys are skipped, so data carrying extra fields still loads.
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			// Arrays are written whenever they are non-null, even when empty, unlike id, which is
			// left out when empty.
			if (troops_id != null) { _output.Write(2, troops_id); }
			if (shuttles_id != null) { _output.Write(3, shuttles_id); }
			if (techniqueLevel != 0) { _output.WriteZ(4, techniqueLevel); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
