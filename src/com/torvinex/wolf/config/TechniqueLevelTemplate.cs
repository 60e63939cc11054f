/*
 * Stores a level number, the number of steps needed to reach it and a resource cost per step, read
 * and written under keys 1 to 3, with extensions at key 100.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// One level of a troop's technique: the steps of progress that reach it and what each step
	/// costs.
	/// </summary>
	public class TechniqueLevelTemplate : ValvivexItem
	{
		[DefaultValue(0)]
		public int level = 0;

		/// <summary>
		/// Unsigned: read with ReadUint and written through the uint overload; 0 is the default and
		/// is not written.
		/// </summary>
		[DefaultValue(0u)]
		public uint stepsToReach = 0u;

		public Resource[] costsPerStep = new Resource[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public TechniqueLevelTemplate() : base(null)
		{
		}

		public TechniqueLevelTemplate(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: level = _input.ReadIntZ(); break;
			case 2: stepsToReach = _input.ReadUint(); break;
			case 3: costsPerStep = (Resource[])_input.ReadObjects(typeof(Resource)); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// level is written with WriteZ to match the ReadIntZ in ReadKey, and it is omitted at
			// 0.
			if (level != 0) { _output.WriteZ(1, level); }
			if (stepsToReach != 0u) { _output.Write(2, stepsToReach); }
			if (costsPerStep != null) { _output.Write(3, costsPerStep); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
