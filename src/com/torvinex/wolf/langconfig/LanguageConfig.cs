using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.langconfig
{
	/// <summary>
	/// One language of the game: its id (the code DeviceSettings.Language holds, e.g. "en"), the
	/// culture its numbers and dates are shown in, and its texts by key.
	/// </summary>
	public class LanguageConfig : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string defaultCulture = string.Empty;

		public StringKeyStringValuePair[] strings = new StringKeyStringValuePair[0];

		public LanguageConfig() : base(null)
		{
		}

		public LanguageConfig(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// The texts as a table; a key given twice keeps its last text.
		/// </summary>
		public Dictionary<string, string> ToDictionary()
		{
			var table = new Dictionary<string, string>();
			foreach (var pair in strings) {
				if (pair != null && !string.IsNullOrEmpty(pair.key)) {
					table[pair.key] = pair.value;
				}
			}
			return table;
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: defaultCulture = _input.ReadString(); break;
				case 3: strings = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(defaultCulture)) { _output.Write(2, defaultCulture); }
			if (strings != null && strings.Length > 0) { _output.Write(3, strings); }
		}
	}
}
