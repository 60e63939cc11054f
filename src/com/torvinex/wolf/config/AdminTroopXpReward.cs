/*
 * A reward that names a troop upgrade path by id and carries an xp amount. Both are stored as keys
 * 1 and 2 of a nested block under tag 20, after the BaseReward fields. BaseReward.ReadAndCreate
 * creates this class when it finds tag 20, and troopUpgradePath resolves the id through GameConfig
 * on demand.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AdminTroopXpReward : BaseReward
	{
		private TroopUpgradePath _troopUpgradePath;
		[System.ComponentModel.DefaultValue("")]
		public string troopUpgradePath_id = string.Empty;
		public int xp;

		private bool _wbase;

		public AdminTroopXpReward()
		{
		}

		public AdminTroopXpReward(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Not serialized to JSON; fetched with GetTroopUpgradePathById when _IsPropertyDirty
		/// reports true, otherwise the cached value is returned.
		/// </summary>
		[JsonIgnore]
		public TroopUpgradePath troopUpgradePath
		{
			get
			{
				if (_IsPropertyDirty(_troopUpgradePath, troopUpgradePath_id))
				{
					_troopUpgradePath = GetDb<GameConfig>().GetTroopUpgradePathById(troopUpgradePath_id);
				}
				return _troopUpgradePath;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 1:
						troopUpgradePath_id = _input.ReadString();
						break;
					case 2:
						// Read with ReadIntZ, which pairs with the WriteZ call in Write.
						xp = _input.ReadIntZ();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 20)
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
				_output.Write(20, this);
				this._wbase = false;
			}
			else
			{
				if (!string.IsNullOrEmpty(troopUpgradePath_id))
				{
					_output.Write(1, troopUpgradePath_id);
				}
				// xp is written on every call, including zero, while the id is left out when
				// empty.
				_output.WriteZ(2, xp);
			}
		}
	}
}
