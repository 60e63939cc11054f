/*
 * Holds a form change's two pause times, the ids of its effects and extension pairs, read and
 * written under keys 1 to 4 and 100. The effects property turns effects_id into EffectTemplate
 * objects through the owning GameConfig's GetEffectsList.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A troop's change between its main and alternative forms: the pauses before each change and
	/// the effects applied while it changes.
	/// </summary>
	public class FormChangeTemplate : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue(0f)]
		public float ChangeToAltPauseTime = 0f;

		[DefaultValue(0f)]
		public float ChangeToMainPauseTime = 0f;

		public string[] effects_id = new string[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public FormChangeTemplate() : base(null)
		{
		}

		public FormChangeTemplate(ValvivexRoot root) : base(root)
		{
		}

		private EffectTemplate[] _effects;

		[JsonIgnore]
		public EffectTemplate[] effects
		{
			get
			{
				// Resolved on the first read only and kept in _effects; ids with no matching
				// effect are dropped, so the array can be shorter than effects_id.
				if (_effects == null) { _effects = GetDb<GameConfig>().GetEffectsList(effects_id); }
				return _effects;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: ChangeToAltPauseTime = _input.ReadFloat(); break;
			case 3: ChangeToMainPauseTime = _input.ReadFloat(); break;
			case 4: effects_id = _input.ReadStrings(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (ChangeToAltPauseTime != 0f) { _output.Write(2, ChangeToAltPauseTime); }
			if (ChangeToMainPauseTime != 0f) { _output.Write(3, ChangeToMainPauseTime); }
			// Arrays are written whenever non-null, even when empty, unlike the scalar fields,
			// which are skipped at zero or empty.
			if (effects_id != null) { _output.Write(4, effects_id); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
