/*
 * Pairs a troop id with a count, resolves the troop through GameConfig on demand, and stores both
 * values under keys 1 and 2.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A troop that alliance members may donate through a portal, with how many the portal takes.
	/// </summary>
	public class TroopDonationTemplate : ValvivexItem
	{
		[DefaultValue("")]
		public string troop_id = string.Empty;

		[DefaultValue(0)]
		public int count = 0;

		public TroopDonationTemplate() : base(null)
		{
		}

		public TroopDonationTemplate(ValvivexRoot root) : base(root)
		{
		}

		private TroopTemplate _troop;

		[JsonIgnore]
		public TroopTemplate troop
		{
			get
			{
				if (_IsPropertyDirty(_troop, troop_id)) { _troop = GetDb<GameConfig>().GetTroopById(troop_id); }
				return _troop;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: troop_id = _input.ReadString(); break;
			// count uses ReadIntZ here and WriteZ in Write, so both sides must change together.
			case 2: count = _input.ReadIntZ(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(troop_id)) { _output.Write(1, troop_id); }
			// A count of 0 is not written and reads back as the 0 default.
			if (count != 0) { _output.WriteZ(2, count); }
		}
	}
}
