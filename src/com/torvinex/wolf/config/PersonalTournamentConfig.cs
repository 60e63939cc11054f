using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A personal tournament. Its fields travel nested under key 4.
	/// </summary>
	public class PersonalTournamentConfig : ContestConfigTemplate
	{
		/// <summary>
		/// How many fights of a player count towards the tournament score.
		/// </summary>
		[DefaultValue(0)]
		public int fightsForScoring = 0;


		private bool _wbase;

		public PersonalTournamentConfig()
		{
		}

		public PersonalTournamentConfig(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// This class's own fields arrive nested under key 4; other keys belong to the base.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
				case 1: fightsForScoring = _input.ReadIntZ(); break;
				default: base.ReadKey(_key, _input); break;
				}
			}
			else if (_key == 4)
			{
				_wbase = true;
				_input.ReadObject(this);
				_wbase = false;
			}
			else
			{
				base.ReadKey(_key, _input);
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!_wbase)
			{
				base.Write(_output);
				_wbase = true;
				_output.Write(4, this);
				_wbase = false;
				return;
			}
			if (fightsForScoring != 0) { _output.WriteZ(1, fightsForScoring); }
		}
	}
}
