/*
 * Holds the battle settings as one config item and converts them to and from the protocol stream,
 * using keys 1 to 15. Unlike most config items here, it has no id and no extensions field, so key
 * 100 is skipped on read like any other unknown key. Integers go through ReadIntZ and WriteZ, and
 * floats through the plain calls. difficulties is the only nested list.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Battle and world settings shared by every battle.
	/// </summary>
	public class BattleConfig : ValvivexItem
	{
		[DefaultValue(0)]
		public int battleConfigVersion = 0;

		[DefaultValue(0)]
		public int battleSecondsGiven = 0;

		[DefaultValue(null)]
		public Resource battleCost = null;

		public float[] collidableRadiusRanges = new float[0];

		public float[] collidableRadiusRangesCanvas = new float[0];

		[DefaultValue(0f)]
		public float stagedDestructionInterval = 0f;

		[DefaultValue(0f)]
		public float reinforcementAtkDmgCoef = 0f;

		[DefaultValue(0f)]
		public float reinforcementDefDmgCoef = 0f;

		[DefaultValue(0f)]
		public float reinforcementDestructionRequired = 0f;

		[DefaultValue(0f)]
		public float strongholdDamageRatio = 0f;

		[DefaultValue(0f)]
		public float strongholdDamageMinThreshold = 0f;

		[DefaultValue(0)]
		public int lowLodViewFilterMaxScore = 0;

		[DefaultValue(0)]
		public int highLodViewFilterMaxScore = 0;

		public BattleDifficultyTemplate[] difficulties = new BattleDifficultyTemplate[0];

		[DefaultValue(0)]
		public int destructionXp = 0;

		public BattleConfig() : base(null)
		{
		}

		public BattleConfig(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Each key overwrites its field, so a key repeated in the stream keeps only its last
		/// value.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			// Every int key is read with ReadIntZ, matching WriteZ in Write; any new int field
			// should use the same pair.
			case 1: battleConfigVersion = _input.ReadIntZ(); break;
			case 2: battleSecondsGiven = _input.ReadIntZ(); break;
			case 3: battleCost = (Resource)_input.ReadObject(typeof(Resource)); break;
			case 4: collidableRadiusRanges = _input.ReadFloats(); break;
			case 5: collidableRadiusRangesCanvas = _input.ReadFloats(); break;
			case 6: stagedDestructionInterval = _input.ReadFloat(); break;
			case 7: reinforcementAtkDmgCoef = _input.ReadFloat(); break;
			case 8: reinforcementDefDmgCoef = _input.ReadFloat(); break;
			case 9: reinforcementDestructionRequired = _input.ReadFloat(); break;
			case 10: strongholdDamageRatio = _input.ReadFloat(); break;
			case 11: strongholdDamageMinThreshold = _input.ReadFloat(); break;
			case 12: lowLodViewFilterMaxScore = _input.ReadIntZ(); break;
			case 13: highLodViewFilterMaxScore = _input.ReadIntZ(); break;
			case 14: difficulties = (BattleDifficultyTemplate[])_input.ReadObjects(typeof(BattleDifficultyTemplate)); break;
			case 15: destructionXp = _input.ReadIntZ(); break;
			default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Writes a field only when it differs from its initializer: zero ints and floats and a
		/// null battleCost are left out, and the reader gets the same values from its own
		/// initializers. For example, a battleSecondsGiven of 0 produces no key 2, and a fresh
		/// BattleConfig on the other side still holds 0.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (battleConfigVersion != 0) { _output.WriteZ(1, battleConfigVersion); }
			if (battleSecondsGiven != 0) { _output.WriteZ(2, battleSecondsGiven); }
			if (battleCost != null) { _output.Write(3, battleCost); }
			if (collidableRadiusRanges != null) { _output.Write(4, collidableRadiusRanges); }
			if (collidableRadiusRangesCanvas != null) { _output.Write(5, collidableRadiusRangesCanvas); }
			if (stagedDestructionInterval != 0f) { _output.Write(6, stagedDestructionInterval); }
			if (reinforcementAtkDmgCoef != 0f) { _output.Write(7, reinforcementAtkDmgCoef); }
			if (reinforcementDefDmgCoef != 0f) { _output.Write(8, reinforcementDefDmgCoef); }
			if (reinforcementDestructionRequired != 0f) { _output.Write(9, reinforcementDestructionRequired); }
			if (strongholdDamageRatio != 0f) { _output.Write(10, strongholdDamageRatio); }
			if (strongholdDamageMinThreshold != 0f) { _output.Write(11, strongholdDamageMinThreshold); }
			if (lowLodViewFilterMaxScore != 0) { _output.WriteZ(12, lowLodViewFilterMaxScore); }
			if (highLodViewFilterMaxScore != 0) { _output.WriteZ(13, highLodViewFilterMaxScore); }
			// Arrays are checked only against null, so the empty starting arrays are still handed
			// to _output.Write.
			if (difficulties != null) { _output.Write(14, difficulties); }
			if (destructionXp != 0) { _output.WriteZ(15, destructionXp); }
		}
	}
}
