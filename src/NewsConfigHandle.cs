using System.Collections.Generic;
using com.torvinex.wolf.newsconfig;

/// <summary>
/// The news feed config as the sync last sent it, with the stories that are to be shown.
/// </summary>
public class NewsConfigHandle : ConfigHandle<NewsConfig>
{
	public NewsConfigHandle() : base("newsconfig")
	{
	}

	/// <summary>
	/// The live stories that have a version to show, in the config's order.
	/// </summary>
	public List<com.torvinex.wolf.newsconfig.NewsFeedStory> GetStories()
	{
		var stories = new List<com.torvinex.wolf.newsconfig.NewsFeedStory>();
		if (!HasData) {
			return stories;
		}
		foreach (var story in Data.stories) {
			if (story != null && story.status == NewsFeedStoryStatus.Live && HasEnabledItem(story)) {
				stories.Add(story);
			}
		}
		return stories;
	}

	/// <summary>
	/// The first of the stories, or null when there are none.
	/// </summary>
	public com.torvinex.wolf.newsconfig.NewsFeedStory GetFirstStory(List<com.torvinex.wolf.newsconfig.NewsFeedStory> stories)
	{
		return stories == null || stories.Count == 0 ? null : stories[0];
	}

	static bool HasEnabledItem(com.torvinex.wolf.newsconfig.NewsFeedStory story)
	{
		foreach (var item in story.items) {
			if (item != null && item.enabled) {
				return true;
			}
		}
		return false;
	}
}
