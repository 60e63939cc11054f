using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A kingdom league. Its type is marked by its nested block under key 6, which has no fields
	/// of its own.
	/// </summary>
	public class KingdomLeagueConfig : ContestConfigTemplate
	{


		private bool _wbase;

		public KingdomLeagueConfig()
		{
		}

		public KingdomLeagueConfig(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// This class's own fields arrive nested under key 6; other keys belong to the base.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
				default: base.ReadKey(_key, _input); break;
				}
			}
			else if (_key == 6)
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
				_output.Write(6, this);
				_wbase = false;
				return;
			}
		}
	}
}
