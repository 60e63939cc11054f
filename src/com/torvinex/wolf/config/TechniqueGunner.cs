using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A technique in which the troop moves in its vehicle to firing range and fires numHits shots,
	/// waiting delayBeforeFiring before the first and delayAfterFiring after the last.
	/// </summary>
	public class TechniqueGunner : TechniqueTemplate
	{
		[DefaultValue(0)]
		public int numHits = 0;

		[DefaultValue(0f)]
		public float delayBeforeFiring = 0f;

		[DefaultValue(0f)]
		public float delayAfterFiring = 0f;

		private bool _wbase;

		public TechniqueGunner()
		{
		}

		public TechniqueGunner(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
				case 1: numHits = _input.ReadIntZ(); break;
				case 2: delayBeforeFiring = _input.ReadFloat(); break;
				case 3: delayAfterFiring = _input.ReadFloat(); break;
				default: _input.Skip(); break;
				}
			}
			else if (_key == 21)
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
				_output.Write(21, this);
				_wbase = false;
				return;
			}
			if (numHits != 0) { _output.WriteZ(1, numHits); }
			if (delayBeforeFiring != 0f) { _output.Write(2, delayBeforeFiring); }
			if (delayAfterFiring != 0f) { _output.Write(3, delayAfterFiring); }
		}
	}
}
