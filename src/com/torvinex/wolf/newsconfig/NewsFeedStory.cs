using System.ComponentModel;
using com.torvinex.wolf.config;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.newsconfig
{
	/// <summary>
	/// A story of the news feed: where it is in its life (draft, live ...), whether it pops up by
	/// itself on load, its versions and its call to action.
	/// </summary>
	public class NewsFeedStory : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue((NewsFeedStoryStatus)0)]
		public NewsFeedStoryStatus status;

		[DefaultValue(false)]
		public bool popup;

		public NewsFeedStoryItem[] items = new NewsFeedStoryItem[0];

		public BaseAction[] ctaActions = new BaseAction[0];

		public NewsFeedStory() : base(null)
		{
		}

		public NewsFeedStory(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: status = (NewsFeedStoryStatus)_input.ReadUint(); break;
				case 3: popup = _input.ReadBool(); break;
				case 4: items = (NewsFeedStoryItem[])_input.ReadObjects(typeof(NewsFeedStoryItem)); break;
				case 5: ctaActions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (status != 0) { _output.Write(2, (uint)status); }
			if (popup) { _output.Write(3, popup); }
			if (items != null && items.Length > 0) { _output.Write(4, items); }
			if (ctaActions != null && ctaActions.Length > 0) { _output.Write(5, ctaActions); }
		}
	}
}
