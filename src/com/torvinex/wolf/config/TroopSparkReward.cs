/*
 * A reward with spark and sparkChunkCount amounts and a troop upgrade path id, written as keys 2,
 * 3 and 4 of a nested block under tag 17. troopUpgradePath resolves the id through
 * GameConfig.GetTroopUpgradePathById. Any other key inside the block goes to BaseReward.ReadKey.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class TroopSparkReward : BaseReward
	{
		private TroopUpgradePath _troopUpgradePath;
		[System.ComponentModel.DefaultValue("")]
		public string troopUpgradePath_id = string.Empty;
		[System.ComponentModel.DefaultValue(0)]
		public int spark;
		[System.ComponentModel.DefaultValue(0)]
		public int sparkChunkCount;

		private bool _wbase;

		public TroopSparkReward()
		{
		}

		public TroopSparkReward(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Not serialized to JSON; fetched again only when _IsPropertyDirty(_troopUpgradePath,
		/// troopUpgradePath_id) is true.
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
					case 2:
						// Both amounts use ReadIntZ, matching the WriteZ calls in Write.
						spark = _input.ReadIntZ();
						break;
					case 3:
						sparkChunkCount = _input.ReadIntZ();
						break;
					case 4:
						troopUpgradePath_id = _input.ReadString();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 17)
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
				_output.Write(17, this);
				this._wbase = false;
			}
			else
			{
				// Zero amounts and an empty id are left out. The reader keeps them at 0 and
				// string.Empty, so they round-trip unchanged.
				if (spark != 0)
				{
					_output.WriteZ(2, spark);
				}
				if (sparkChunkCount != 0)
				{
					_output.WriteZ(3, sparkChunkCount);
				}
				if (!string.IsNullOrEmpty(troopUpgradePath_id))
				{
					_output.Write(4, troopUpgradePath_id);
				}
			}
		}
	}
}
