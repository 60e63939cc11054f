using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Settings of an alliance war. Its fields travel nested under key 5.
	/// </summary>
	public class AllianceWarConfig : ContestConfigTemplate
	{
		[DefaultValue(0u)]
		public uint initialMorale = 0;

		private bool _wbase;

		public AllianceWarConfig()
		{
		}

		public AllianceWarConfig(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// This class's own fields arrive nested under key 5; other keys belong to the base.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
				case 1: initialMorale = _input.ReadUint(); break;
				default: base.ReadKey(_key, _input); break;
				}
			}
			else if (_key == 5)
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
				_output.Write(5, this);
				_wbase = false;
				return;
			}
			if (initialMorale != 0) { _output.Write(1, initialMorale); }
		}
	}
}
