/*
 * A reward that names a battle boost by boost_id, stored as key 1 of a nested block under tag 6,
 * after the BaseReward fields. The boost property resolves the id through GameConfig.GetBoostById.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class BattleBoosterReward : BaseReward
	{
		private BattleBoost _boost;
		[System.ComponentModel.DefaultValue("")]
		public string boost_id = string.Empty;

		private bool _wbase;

		public BattleBoosterReward()
		{
		}

		public BattleBoosterReward(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Excluded from JSON; fetched again when _IsPropertyDirty(_boost, boost_id) is true,
		/// otherwise the cached _boost is returned.
		/// </summary>
		[JsonIgnore]
		public BattleBoost boost
		{
			get
			{
				if (_IsPropertyDirty(_boost, boost_id))
				{
					_boost = GetDb<GameConfig>().GetBoostById(boost_id);
				}
				return _boost;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 1:
						boost_id = _input.ReadString();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 6)
			{
				// While _wbase is set, ReadObject calls back into ReadKey and key 1 is taken as
				// boost_id. Clearing the flag afterwards sends later outer keys to the base.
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
				_output.Write(6, this);
				this._wbase = false;
			}
			else
			{
				if (!string.IsNullOrEmpty(boost_id))
				{
					_output.Write(1, boost_id);
				}
			}
		}
	}
}
