/*
 * Adds charge settings to TechniqueTemplate, stored after the base fields as a nested block under
 * key 20. As in TechniqueAir, _wbase marks when ReadKey and Write are inside that block, which
 * keeps keys 1 to 7 here apart from the base class's keys.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A technique in which the troop charges through the enemy lines: it runs at moveSpeed (or at
	/// speedByDistance, keyed by distance to the target), hits what it runs through and ends after
	/// numHits hits and finalWait seconds.
	/// </summary>
	public class TechniqueWarrior : TechniqueTemplate
	{
		[DefaultValue(0)]
		public int numHits = 0;

		[DefaultValue(0f)]
		public float finalWait = 0f;

		[DefaultValue(0f)]
		public float moveSpeed = 0f;

		public FloatPair[] speedByDistance = new FloatPair[0];

		[DefaultValue(false)]
		public bool distancesArePercentages = false;

		[DefaultValue(0f)]
		public float pierceWallMultiplier = 0f;

		[DefaultValue(0f)]
		public float pierceBuildingMultiplier = 0f;

		private bool _wbase;

		public TechniqueWarrior()
		{
		}

		public TechniqueWarrior(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
				case 1: numHits = _input.ReadIntZ(); break;
				case 2: finalWait = _input.ReadFloat(); break;
				case 3: moveSpeed = _input.ReadFloat(); break;
				case 4: speedByDistance = (FloatPair[])_input.ReadObjects(typeof(FloatPair)); break;
				case 5: distancesArePercentages = _input.ReadBool(); break;
				case 6: pierceWallMultiplier = _input.ReadFloat(); break;
				case 7: pierceBuildingMultiplier = _input.ReadFloat(); break;
				default: _input.Skip(); break;
				}
			}
			else if (_key == 20)
			{
				_wbase = true;
				_input.ReadObject(this);
				_wbase = false;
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
				// Base fields go first; then Write calls itself through _output.Write(20, this)
				// with _wbase set, and that inner call writes only the fields below before the
				// flag is cleared.
				base.Write(_output);
				_wbase = true;
				_output.Write(20, this);
				_wbase = false;
				return;
			}
			if (numHits != 0) { _output.WriteZ(1, numHits); }
			if (finalWait != 0f) { _output.Write(2, finalWait); }
			if (moveSpeed != 0f) { _output.Write(3, moveSpeed); }
			// An empty speedByDistance is still written, because only null is skipped.
			if (speedByDistance != null) { _output.Write(4, speedByDistance); }
			if (distancesArePercentages != false) { _output.Write(5, distancesArePercentages); }
			if (pierceWallMultiplier != 0f) { _output.Write(6, pierceWallMultiplier); }
			if (pierceBuildingMultiplier != 0f) { _output.Write(7, pierceBuildingMultiplier); }
		}
	}
}
