using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.langconfig
{
	/// <summary>
	/// The language config database that the sync sends: every language of the game with its
	/// texts, and the version of the set.
	/// </summary>
	public class LangConfig : ValvivexDatabase
	{
		[DefaultValue("")]
		public string version = string.Empty;

		public LanguageConfig[] languages = new LanguageConfig[0];

		public override string GetVersion() { return version; }

		public override void SetVersion(string ver) { version = ver; }

		/// <summary>
		/// The language with that id, compared without regard to case; null when there is none.
		/// </summary>
		public LanguageConfig GetLanguageById(string id)
		{
			if (string.IsNullOrEmpty(id)) {
				return null;
			}
			foreach (var language in languages) {
				if (language != null && string.Equals(language.id, id, System.StringComparison.OrdinalIgnoreCase)) {
					return language;
				}
			}
			return null;
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1: version = _input.ReadString(); break;
				case 2: languages = (LanguageConfig[])_input.ReadObjects(typeof(LanguageConfig)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(version)) { _output.Write(1, version); }
			if (languages != null && languages.Length > 0) { _output.Write(2, languages); }
		}
	}
}
