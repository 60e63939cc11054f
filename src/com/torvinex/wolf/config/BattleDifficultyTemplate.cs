using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// How hard a battle zone is for the player: the zone's recommended power over the player's troop
	/// power at or above minPowerRatio gives this difficulty (the highest one reached wins).
	/// </summary>
	public class BattleDifficultyTemplate : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue("")]
		public string colour = string.Empty;

		[DefaultValue(0f)]
		public float minPowerRatio = 0f;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public BattleDifficultyTemplate() : base(null)
		{
		}

		public BattleDifficultyTemplate(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			case 3: colour = _input.ReadString(); break;
			case 4: minPowerRatio = _input.ReadFloat(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(name)) { _output.Write(2, name); }
			if (!string.IsNullOrEmpty(colour)) { _output.Write(3, colour); }
			if (minPowerRatio != 0f) { _output.Write(4, minPowerRatio); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
