using System.ComponentModel;
using com.torvinex.wolf.config;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.newsconfig
{
	/// <summary>
	/// One version of a news story: its texts, its thumbnail and its call to action. A story shows
	/// the first version that is enabled.
	/// </summary>
	public class NewsFeedStoryItem : ValvivexItem
	{
		[DefaultValue(false)]
		public bool enabled;

		[DefaultValue("")]
		public string headerText = string.Empty;

		[DefaultValue("")]
		public string bodyText = string.Empty;

		[DefaultValue("")]
		public string callToActionButtonText = string.Empty;

		[DefaultValue("")]
		public string thumbnailImageUrl = string.Empty;

		[DefaultValue("")]
		public string thumbnailText = string.Empty;

		/// <summary>
		/// Done when the call to action is pressed; without any, the story's own are done.
		/// </summary>
		public BaseAction[] ctaActions = new BaseAction[0];

		public NewsFeedStoryItem() : base(null)
		{
		}

		public NewsFeedStoryItem(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1: enabled = _input.ReadBool(); break;
				case 2: headerText = _input.ReadString(); break;
				case 3: bodyText = _input.ReadString(); break;
				case 4: callToActionButtonText = _input.ReadString(); break;
				case 5: thumbnailImageUrl = _input.ReadString(); break;
				case 6: thumbnailText = _input.ReadString(); break;
				case 7: ctaActions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (enabled) { _output.Write(1, enabled); }
			if (!string.IsNullOrEmpty(headerText)) { _output.Write(2, headerText); }
			if (!string.IsNullOrEmpty(bodyText)) { _output.Write(3, bodyText); }
			if (!string.IsNullOrEmpty(callToActionButtonText)) { _output.Write(4, callToActionButtonText); }
			if (!string.IsNullOrEmpty(thumbnailImageUrl)) { _output.Write(5, thumbnailImageUrl); }
			if (!string.IsNullOrEmpty(thumbnailText)) { _output.Write(6, thumbnailText); }
			if (ctaActions != null && ctaActions.Length > 0) { _output.Write(7, ctaActions); }
		}
	}
}
