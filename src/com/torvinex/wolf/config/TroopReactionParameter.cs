/*
 * Pairs an attack type with an animator parameter name, storing the enum as a uint under key 1 and
 * the name under key 2.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// An animator parameter a troop sets when hit by one attack type.
	/// </summary>
	public class TroopReactionParameter : ValvivexItem
	{
		[DefaultValue(TroopAttackType.NotApplicable)]
		public TroopAttackType attackType = TroopAttackType.NotApplicable;

		[DefaultValue("")]
		public string animatorParameter = string.Empty;

		public TroopReactionParameter() : base(null)
		{
		}

		public TroopReactionParameter(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			// The uint is cast straight to TroopAttackType, so a number with no named value still
			// loads.
			case 1: attackType = (TroopAttackType)_input.ReadUint(); break;
			case 2: animatorParameter = _input.ReadString(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// NotApplicable is the default and is never written; a missing key reads back as
			// NotApplicable.
			if (attackType != TroopAttackType.NotApplicable) { _output.Write(1, (uint)attackType); }
			if (!string.IsNullOrEmpty(animatorParameter)) { _output.Write(2, animatorParameter); }
		}
	}
}
