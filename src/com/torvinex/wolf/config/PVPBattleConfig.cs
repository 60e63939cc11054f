/*
 * Serializes castle level, battle stage, chest id and attackLossHonor under keys 1 to 4, as zigzag
 * ints and a string, omitting zeros and an empty id. The chest property turns chest_id into a
 * ClientChestTemplate through GetClientChestById and caches it until _IsPropertyDirty reports it
 * stale.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// The chest won for a PvP battle streak stage at one castle level.
	/// </summary>
	public class PVPBattleConfig : ValvivexItem
	{
		[DefaultValue(0)]
		public int castleLevel = 0;

		[DefaultValue(0)]
		public int battleStage = 0;

		[DefaultValue("")]
		public string chest_id = string.Empty;

		[DefaultValue(0)]
		public int attackLossHonor = 0;

		public PVPBattleConfig() : base(null)
		{
		}

		public PVPBattleConfig(ValvivexRoot root) : base(root)
		{
		}

		private ClientChestTemplate _chest;

		[JsonIgnore]
		public ClientChestTemplate chest
		{
			get
			{
				// Resolved lazily on read; the cached chest is never serialized.
				if (_IsPropertyDirty(_chest, chest_id)) { _chest = GetDb<GameConfig>().GetClientChestById(chest_id); }
				return _chest;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: castleLevel = _input.ReadIntZ(); break;
			case 2: battleStage = _input.ReadIntZ(); break;
			case 3: chest_id = _input.ReadString(); break;
			case 4: attackLossHonor = _input.ReadIntZ(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (castleLevel != 0) { _output.WriteZ(1, castleLevel); }
			if (battleStage != 0) { _output.WriteZ(2, battleStage); }
			if (!string.IsNullOrEmpty(chest_id)) { _output.Write(3, chest_id); }
			if (attackLossHonor != 0) { _output.WriteZ(4, attackLossHonor); }
		}
	}
}
