/*
 * Holds a form change id, a speed and extensions, and resolves the id into a FormChangeTemplate
 * through GameConfig when _IsPropertyDirty flags the cached value. Fields use keys 1, 2 and 100,
 * unknown keys are skipped, and Write omits the id when empty and the speed when exactly 0f.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// How a troop travels the home base in its vehicle form: the form change into the vehicle and
	/// its speed in tiles per second.
	/// </summary>
	public class CanvasVehicleFormTemplate : ValvivexItem
	{
		[DefaultValue("")]
		public string changeForm_id = string.Empty;

		/// <summary>
		/// A missing key 2 reads back as 0f, the same as a saved zero, since Write never emits 0f.
		/// </summary>
		[DefaultValue(0f)]
		public float speed = 0f;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public CanvasVehicleFormTemplate() : base(null)
		{
		}

		public CanvasVehicleFormTemplate(ValvivexRoot root) : base(root)
		{
		}

		private FormChangeTemplate _changeForm;

		[JsonIgnore]
		public FormChangeTemplate changeForm
		{
			get
			{
				if (_IsPropertyDirty(_changeForm, changeForm_id)) { _changeForm = GetDb<GameConfig>().GetFormChangeById(changeForm_id); }
				return _changeForm;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: changeForm_id = _input.ReadString(); break;
			case 2: speed = _input.ReadFloat(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(changeForm_id)) { _output.Write(1, changeForm_id); }
			if (speed != 0f) { _output.Write(2, speed); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
