using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A technique in which the troop casts its ability on up to maxNumCasts targets around the
	/// target point, waiting delayBeforeSpawning before the first and delayAfterSpawning after the last.
	/// </summary>
	public class TechniqueHealer : TechniqueTemplate
	{
		[DefaultValue(0)]
		public int maxNumCasts = 0;

		[DefaultValue(0f)]
		public float delayBeforeSpawning = 0f;

		[DefaultValue(0f)]
		public float delayAfterSpawning = 0f;

		private bool _wbase;

		public TechniqueHealer()
		{
		}

		public TechniqueHealer(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
				case 1: maxNumCasts = _input.ReadIntZ(); break;
				case 2: delayBeforeSpawning = _input.ReadFloat(); break;
				case 3: delayAfterSpawning = _input.ReadFloat(); break;
				default: _input.Skip(); break;
				}
			}
			else if (_key == 22)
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
				_output.Write(22, this);
				_wbase = false;
				return;
			}
			if (maxNumCasts != 0) { _output.WriteZ(1, maxNumCasts); }
			if (delayBeforeSpawning != 0f) { _output.Write(2, delayBeforeSpawning); }
			if (delayAfterSpawning != 0f) { _output.Write(3, delayAfterSpawning); }
		}
	}
}
