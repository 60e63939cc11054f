/*
 * Holds one troop stage's upgrade time and its extension pairs. ReadKey fills upgradeTimeSeconds
 * from key 1 and extensions from key 100 and skips any other key, and Write emits key 1 only when
 * the time is non-zero.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// The workshop stage a troop passes through to reach a level: how long the upgrade takes.
	/// </summary>
	public class TroopStageTemplate : ValvivexItem
	{
		[DefaultValue(0)]
		public int upgradeTimeSeconds = 0;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public TroopStageTemplate() : base(null)
		{
		}

		public TroopStageTemplate(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: upgradeTimeSeconds = _input.ReadIntZ(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (upgradeTimeSeconds != 0) { _output.WriteZ(1, upgradeTimeSeconds); }
			// The extensions array is written even when it is empty; only a null array is left
			// out.
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
