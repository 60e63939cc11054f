/*
 * A reward carrying a Resource object as key 1 of a nested block under tag 5;
 * BaseReward.ReadAndCreate maps tag 5 to this class.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CurrencyReward : BaseReward
	{
		/// <summary>
		/// Null by default; Write skips it when null, so a block with no key 1 reads back as null.
		/// </summary>
		[System.ComponentModel.DefaultValue((object)null)]
		public Resource resource;

		private bool _wbase;

		public CurrencyReward()
		{
		}

		public CurrencyReward(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 1:
						// Read as a nested Resource object rather than as a scalar value.
						resource = (Resource)_input.ReadObject(typeof (Resource));
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 5)
			{
				this._wbase = true;
				_input.ReadObject(this);
				this._wbase = false;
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
				this._wbase = true;
				_output.Write(5, this);
				this._wbase = false;
			}
			else
			{
				if (resource != null)
				{
					_output.Write(1, resource);
				}
			}
		}
	}
}
