using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A stage of a contest, with the rewards granted when it ends successfully.
	/// </summary>
	public class ContestStage : ValvivexItem
	{
		[DefaultValue(ContestStageType.ContestStageUnknown)]
		public ContestStageType type = ContestStageType.ContestStageUnknown;

		public BaseReward[] stageSuccessfulRewards = new BaseReward[0];

		/// <summary>
		/// Names the stage, e.g. in the language keys of its titles.
		/// </summary>
		[DefaultValue("")]
		public string id = string.Empty;

		/// <summary>
		/// Elite mode: the honour a player must gain in this day of service.
		/// </summary>
		[DefaultValue(0)]
		public int postHonourAdjust = 0;

		public ContestStage() : base(null)
		{
		}

		public ContestStage(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: type = (ContestStageType)_input.ReadUint(); break;
			case 2: stageSuccessfulRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate); break;
			case 3: id = _input.ReadString(); break;
			case 4: postHonourAdjust = _input.ReadIntZ(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (type != ContestStageType.ContestStageUnknown) { _output.Write(1, (uint)type); }
			if (stageSuccessfulRewards != null) { _output.Write(2, stageSuccessfulRewards); }
			if (!string.IsNullOrEmpty(id)) { _output.Write(3, id); }
			if (postHonourAdjust != 0) { _output.WriteZ(4, postHonourAdjust); }
		}
	}
}
