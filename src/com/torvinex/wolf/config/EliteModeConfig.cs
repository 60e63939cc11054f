using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Elite mode. Its type is marked by its nested block under key 7, which has no fields of
	/// its own.
	/// </summary>
	public class EliteModeConfig : ContestConfigTemplate
	{


		private bool _wbase;

		public EliteModeConfig()
		{
		}

		public EliteModeConfig(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// This class's own fields arrive nested under key 7; other keys belong to the base.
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
			else if (_key == 7)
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
				_output.Write(7, this);
				_wbase = false;
				return;
			}
		}
	}
}
