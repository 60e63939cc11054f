/*
 * Holds the news stories and the version string of that set, read and written by field number.
 * GetVersion and SetVersion give the base database access to the version, and GetStoryById looks a
 * story up in the loaded array.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.newsconfig
{
	/// <summary>
	/// The news feed database that the sync sends: its stories, and the version of the set.
	/// </summary>
	public class NewsConfig : ValvivexDatabase
	{
		[DefaultValue("")]
		public string version = string.Empty;

		public NewsFeedStory[] stories = new NewsFeedStory[0];

		public override string GetVersion() { return version; }

		public override void SetVersion(string ver) { version = ver; }

		/// <summary>
		/// Scans the stories in order and returns the first non-null one whose id equals the given
		/// id, or null when none does.
		/// </summary>
		public NewsFeedStory GetStoryById(string id)
		{
			foreach (var story in stories) {
				if (story != null && story.id == id) {
					return story;
				}
			}
			return null;
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1: version = _input.ReadString(); break;
				case 2: stories = (NewsFeedStory[])_input.ReadObjects(typeof(NewsFeedStory)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(version)) { _output.Write(1, version); }
			if (stories != null && stories.Length > 0) { _output.Write(2, stories); }
		}
	}
}
