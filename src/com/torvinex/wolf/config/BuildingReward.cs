/*
 * A reward that names a BuildingTemplate by building_id, stored as key 2 of a nested block under
 * tag 14. Any other key inside that block falls through to BaseReward.ReadKey.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class BuildingReward : BaseReward
	{
		private BuildingTemplate _building;
		[System.ComponentModel.DefaultValue("")]
		public string building_id = string.Empty;

		private bool _wbase;

		public BuildingReward()
		{
		}

		public BuildingReward(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Not serialized to JSON; looked up with GetBuildingById when _IsPropertyDirty reports
		/// true, otherwise the cached template is returned.
		/// </summary>
		[JsonIgnore]
		public BuildingTemplate building
		{
			get
			{
				if (_IsPropertyDirty(_building, building_id))
				{
					_building = GetDb<GameConfig>().GetBuildingById(building_id);
				}
				return _building;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 2:
						building_id = _input.ReadString();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 14)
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
				_output.Write(14, this);
				this._wbase = false;
			}
			else
			{
				if (!string.IsNullOrEmpty(building_id))
				{
					_output.Write(2, building_id);
				}
			}
		}
	}
}
