/*
 * Base of the reward types. It holds the shared weight, message, rank range, source type and
 * source id as keys 1, 2, 3, 7, 11 and 13. Each subclass adds its own fields in a nested block
 * under its own tag. ReadAndCreate scans a message for a subtype tag, builds the matching
 * subclass, rewinds, and reads the whole message into it. Subclasses call Write for the shared
 * fields before writing their block.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class BaseReward : ValvivexItem, DerivedValvivexItem
	{
		[System.ComponentModel.DefaultValue(0f)]
		public float weight;
		[System.ComponentModel.DefaultValue("")]
		public string message = string.Empty;
		[System.ComponentModel.DefaultValue(0)]
		public int minRank;
		[System.ComponentModel.DefaultValue(0)]
		public int maxRank;
		[System.ComponentModel.DefaultValue(RewardSourceType.UnknownRewardSourceType)]
		public RewardSourceType sourceType;
		[System.ComponentModel.DefaultValue("")]
		public string sourceId = string.Empty;

		/// <summary>
		/// Passes a null root to ValvivexItem; ReadAndCreate uses this constructor and its subclass
		/// equivalents.
		/// </summary>
		public BaseReward() : base((ValvivexRoot)null)
		{
		}

		public BaseReward(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Keys 5, 6, 8–10, 12, 14 and 16–22 are subtype tags. Their nested block is read back into
		/// this same object, so its inner keys come through ReadKey again. Unknown keys are
		/// skipped.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
					weight = _input.ReadFloat();
					break;
				case 2:
					message = _input.ReadString();
					break;
				case 3:
					minRank = _input.ReadIntZ();
					break;
				case 5:
					_input.ReadObject(this);
					break;
				case 6:
					_input.ReadObject(this);
					break;
				case 7:
					maxRank = _input.ReadIntZ();
					break;
				case 8:
					_input.ReadObject(this);
					break;
				case 9:
					_input.ReadObject(this);
					break;
				case 10:
					_input.ReadObject(this);
					break;
				case 11:
					// The raw unsigned value is cast straight to the enum, without checking it
					// against defined members.
					sourceType = (RewardSourceType)_input.ReadUint();
					break;
				case 12:
					_input.ReadObject(this);
					break;
				case 13:
					sourceId = _input.ReadString();
					break;
				case 14:
					_input.ReadObject(this);
					break;
				case 16:
					_input.ReadObject(this);
					break;
				case 17:
					_input.ReadObject(this);
					break;
				case 18:
					_input.ReadObject(this);
					break;
				case 19:
					_input.ReadObject(this);
					break;
				case 20:
					_input.ReadObject(this);
					break;
				case 21:
					_input.ReadObject(this);
					break;
				case 22:
					_input.ReadObject(this);
					break;
				default:
					_input.Skip();
					break;
			}
		}

		/// <summary>
		/// Finds the concrete type by scanning field headers from a checkpoint. For example, a
		/// message with key 1 (weight) followed by key 5 skips the weight, stops at 5, and creates
		/// a CurrencyReward.
		/// </summary>
		public static BaseReward ReadAndCreate(ProtoInput _input)
		{
			ProtoInput.CheckpointItem _checkpoint = _input.StartCheckPoint();
			BaseReward _item = null;
			// Loops until a subtype tag is found or ReadFieldHeader returns 0 at the end of the
			// message; every non-subtype field is skipped.
			while (_item == null)
			{
				int _header = _input.ReadFieldHeader();
				if (_header == 0)
				{
					break;
				}
				switch (_header)
				{
					case 5:
						_item = new CurrencyReward();
						break;
					case 6:
						_item = new BattleBoosterReward();
						break;
					case 8:
						_item = new AllianceRoleReward();
						break;
					case 9:
						_item = new LeagueLevelReward();
						break;
					case 10:
						_item = new ChestReward();
						break;
					case 12:
						_item = new PlayerNameChangeReward();
						break;
					case 14:
						_item = new BuildingReward();
						break;
					case 16:
						_item = new SwitchReward();
						break;
					case 17:
						_item = new TroopSparkReward();
						break;
					case 18:
						_item = new PlayerXPReward();
						break;
					case 19:
						_item = new RefillStonesReward();
						break;
					case 20:
						_item = new AdminTroopXpReward();
						break;
					case 21:
						_item = new TroopUnlockReward();
						break;
					case 22:
						_item = new AllianceLeagueLevelReward();
						break;
					default:
						_input.Skip();
						break;
				}
			}
			// If no subtype tag is present, a plain BaseReward is built so the shared fields are
			// still read.
			if (_item == null)
			{
				_item = new BaseReward();
			}
			// Rewinding makes ReadObject start again from the first field, so fields skipped
			// during the scan, such as weight, are not lost.
			_input.RestoreCheckpoint(_checkpoint);
			_input.ReadObject(_item);
			return _item;
		}

		/// <summary>
		/// Fields equal to their defaults (0, empty, or enum value 0) are left out; the reader then
		/// keeps those defaults.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (weight != 0f)
			{
				_output.Write(1, weight);
			}
			if (!string.IsNullOrEmpty(message))
			{
				_output.Write(2, message);
			}
			if (minRank != 0)
			{
				_output.WriteZ(3, minRank);
			}
			if (maxRank != 0)
			{
				_output.WriteZ(7, maxRank);
			}
			if (sourceType != (RewardSourceType)0)
			{
				_output.Write(11, (uint)sourceType);
			}
			if (!string.IsNullOrEmpty(sourceId))
			{
				_output.Write(13, sourceId);
			}
		}
	}
}
