/*
 * Adds flight settings to TechniqueTemplate and serializes them as a nested block under key 23,
 * after the base fields. The _wbase flag tells ReadKey and Write whether they are working inside
 * that block, so the subclass's keys 1 to 4 never mix with the base class's keys.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A technique in which the troop flies at flightHeight circling the target point at
	/// flightPathRadius, attacking numHits times, and flies back unless returnToStartPos is off.
	/// </summary>
	public class TechniqueAir : TechniqueTemplate
	{
		[DefaultValue(0)]
		public int numHits = 0;

		[DefaultValue(0f)]
		public float flightHeight = 0f;

		[DefaultValue(0f)]
		public float flightPathRadius = 0f;

		[DefaultValue(false)]
		public bool returnToStartPos = false;

		/// <summary>
		/// True only while the nested block under key 23 is being read or written.
		/// </summary>
		private bool _wbase;

		public TechniqueAir()
		{
		}

		public TechniqueAir(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
				case 1: numHits = _input.ReadIntZ(); break;
				case 2: flightHeight = _input.ReadFloat(); break;
				case 3: flightPathRadius = _input.ReadFloat(); break;
				case 4: returnToStartPos = _input.ReadBool(); break;
				default: _input.Skip(); break;
				}
			}
			else if (_key == 23)
			{
				// The flag is set before reading the nested block back into this same object, so
				// its keys reach the switch above; it is cleared afterwards so that later keys go
				// to the base class again.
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
				// Base fields are written first; then Write calls itself through _output.Write(23,
				// this) with the flag set, and that inner call writes only the fields below.
				base.Write(_output);
				_wbase = true;
				_output.Write(23, this);
				_wbase = false;
				return;
			}
			if (numHits != 0) { _output.WriteZ(1, numHits); }
			if (flightHeight != 0f) { _output.Write(2, flightHeight); }
			if (flightPathRadius != 0f) { _output.Write(3, flightPathRadius); }
			if (returnToStartPos != false) { _output.Write(4, returnToStartPos); }
		}
	}
}
