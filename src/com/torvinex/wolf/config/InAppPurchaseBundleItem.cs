/*
 * Wraps a single reward and stores it under key 1, omitting it when null.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// One reward inside an in-app purchase bundle.
	/// </summary>
	public class InAppPurchaseBundleItem : ValvivexItem
	{
		[DefaultValue(null)]
		public BaseReward reward = null;

		public InAppPurchaseBundleItem() : base(null)
		{
		}

		public InAppPurchaseBundleItem(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			// BaseReward.ReadAndCreate builds the reward from the stream instead of ReadObject
			// with a fixed type.
			case 1: reward = BaseReward.ReadAndCreate(_input); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (reward != null) { _output.Write(1, reward); }
		}
	}
}
