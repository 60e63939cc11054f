/*
 * A reward that names an alliance role by role_id, stored under nested tag 8. The role property
 * turns the id into an AllianceRole through GameConfig.GetAllianceRoleConfigById.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AllianceRoleReward : BaseReward
	{
		private AllianceRole _role;
		[System.ComponentModel.DefaultValue("")]
		public string role_id = string.Empty;

		private bool _wbase;

		public AllianceRoleReward()
		{
		}

		public AllianceRoleReward(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Excluded from JSON; looked up again only when _IsPropertyDirty(_role, role_id) is true.
		/// </summary>
		[JsonIgnore]
		public AllianceRole role
		{
			get
			{
				if (_IsPropertyDirty(_role, role_id))
				{
					_role = GetDb<GameConfig>().GetAllianceRoleConfigById(role_id);
				}
				return _role;
			}
		}

		/// <summary>
		/// Outside the nested block, only tag 8 opens it; every other key, including the shared
		/// reward keys, goes to BaseReward.ReadKey.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 1:
						role_id = _input.ReadString();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 8)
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
				// The shared reward fields are written at the outer level before the tag-8 block
				// that holds role_id.
				base.Write(_output);
				this._wbase = true;
				_output.Write(8, this);
				this._wbase = false;
			}
			else
			{
				if (!string.IsNullOrEmpty(role_id))
				{
					_output.Write(1, role_id);
				}
			}
		}
	}
}
