/*
 * Holds the cost list and the length in seconds of one building charge, and converts them to and
 * from the protocol stream by field number. It has no id and no lookups.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// One charge of a chargeable building: what charging it costs and how long the charge lasts.
	/// </summary>
	public class BuildingCharge : ValvivexItem
	{
		public Resource[] costs = new Resource[0];

		[DefaultValue(0)]
		public int durationSeconds = 0;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public BuildingCharge() : base(null)
		{
		}

		public BuildingCharge(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: costs = (Resource[])_input.ReadObjects(typeof(Resource)); break;
			case 2: durationSeconds = _input.ReadIntZ(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// costs is checked only for null, so an empty list is still handed to _output.Write.
			if (costs != null) { _output.Write(1, costs); }
			// durationSeconds goes through WriteZ, matching ReadIntZ, and a value of 0 is left
			// out.
			if (durationSeconds != 0) { _output.WriteZ(2, durationSeconds); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
