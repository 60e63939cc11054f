using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// One level of a troop. The troop's upgrade path ties its levels together; the entity fields of
	/// EntityTemplate use the same key space.
	/// </summary>
	public class TroopTemplate : EntityTemplate
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string troopUpgradePath_id = string.Empty;

		[DefaultValue(0)]
		public int xpRequired = 0;

		[DefaultValue(0)]
		public int offensivePower = 0;

		[DefaultValue(0)]
		public int returnTimeSeconds = 0;

		public BaseReward[] upgradeRewards = new BaseReward[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public TroopTemplate()
		{
		}

		public TroopTemplate(ValvivexRoot root) : base(root)
		{
		}

		private TroopUpgradePath _troopUpgradePath;

		[JsonIgnore]
		public TroopUpgradePath troopUpgradePath
		{
			get
			{
				if (_IsPropertyDirty(_troopUpgradePath, troopUpgradePath_id)) { _troopUpgradePath = GetDb<GameConfig>().GetTroopUpgradePathById(troopUpgradePath_id); }
				return _troopUpgradePath;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 2: id = _input.ReadString(); break;
			case 3: troopUpgradePath_id = _input.ReadString(); break;
			case 4: xpRequired = _input.ReadIntZ(); break;
			case 7: offensivePower = _input.ReadIntZ(); break;
			case 8: returnTimeSeconds = _input.ReadIntZ(); break;
			case 9: upgradeRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: base.ReadKey(_key, _input); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(id)) { _output.Write(2, id); }
			if (!string.IsNullOrEmpty(troopUpgradePath_id)) { _output.Write(3, troopUpgradePath_id); }
			if (xpRequired != 0) { _output.WriteZ(4, xpRequired); }
			if (offensivePower != 0) { _output.WriteZ(7, offensivePower); }
			if (returnTimeSeconds != 0) { _output.WriteZ(8, returnTimeSeconds); }
			if (upgradeRewards != null) { _output.Write(9, upgradeRewards); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
