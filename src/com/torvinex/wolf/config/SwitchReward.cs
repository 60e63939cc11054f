/*
 * A reward that names a PlayerSwitch by playerSwitch_id, stored as key 1 of a nested block under
 * tag 16. The playerSwitch property looks the id up with GetPlayerSwitcheById and keeps the result
 * until _IsPropertyDirty returns true.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class SwitchReward : BaseReward
	{
		private PlayerSwitch _playerSwitch;
		[System.ComponentModel.DefaultValue("")]
		public string playerSwitch_id = string.Empty;

		private bool _wbase;

		public SwitchReward()
		{
		}

		public SwitchReward(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Excluded from JSON, so only the id is serialized and the object is rebuilt from it.
		/// </summary>
		[JsonIgnore]
		public PlayerSwitch playerSwitch
		{
			get
			{
				if (_IsPropertyDirty(_playerSwitch, playerSwitch_id))
				{
					_playerSwitch = GetDb<GameConfig>().GetPlayerSwitcheById(playerSwitch_id);
				}
				return _playerSwitch;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 1:
						playerSwitch_id = _input.ReadString();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 16)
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
				_output.Write(16, this);
				this._wbase = false;
			}
			else
			{
				// An empty id is not written and reads back as string.Empty.
				if (!string.IsNullOrEmpty(playerSwitch_id))
				{
					_output.Write(1, playerSwitch_id);
				}
			}
		}
	}
}
