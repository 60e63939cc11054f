using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The news feed: a row of buttons, one per story of the news config, and the chosen story in
/// full. The same dialog, made from the alert prefab, shows a single story as a popup.
/// </summary>
public class NewsFeed : BaseDialog
{
	[SerializeField]
	private UIGrid selectorGrid;

	[SerializeField]
	private NewsFeedSelectorButton selectorPrefab;

	[SerializeField]
	private NewsFeedStory storyView;

	private readonly List<NewsFeedSelectorButton> selectors = new List<NewsFeedSelectorButton>();
	private Action onClosed;

	/// <summary>
	/// The story shown now; null before one is set.
	/// </summary>
	public com.torvinex.wolf.newsconfig.NewsFeedStory CurrentStory { get; private set; }

	/// <summary>
	/// Loads the feed's and the alert's prefabs ahead, one step per frame, so showing them later
	/// does not wait on their download.
	/// </summary>
	public static IEnumerable Prepare()
	{
		NewsFeedTemplate template = Config.Shared.newsFeed;
		if (template == null) {
			yield break;
		}
		foreach (UnityAsset asset in new[] { template.feedPrefab, template.alertPrefab }) {
			if (asset == null) {
				continue;
			}
			bool done = false;
			ResourceLoader.Instance.LoadAsync(asset.id, loaded => done = true, null, error => done = true);
			while (!done) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// Opens the feed; null when the config names no feed prefab.
	/// </summary>
	public static NewsFeed Show()
	{
		return AddDialog(Config.Shared.newsFeed == null ? null : Config.Shared.newsFeed.feedPrefab);
	}

	/// <summary>
	/// Shows the story as a popup and ends when the popup is closed; onAcknowledged is called when
	/// the player closes it.
	/// </summary>
	public static IEnumerator ShowAlertTask(com.torvinex.wolf.newsconfig.NewsFeedStory story, Action onAcknowledged)
	{
		NewsFeed alert = AddDialog(Config.Shared.newsFeed == null ? null : Config.Shared.newsFeed.alertPrefab);
		if (alert == null) {
			yield break;
		}
		alert.onClosed = onAcknowledged;
		alert.SetStory(story);
		while (alert && !alert.IsClosed) {
			yield return null;
		}
	}

	private static NewsFeed AddDialog(UnityAsset asset)
	{
		if (asset == null) {
			Logger.WarnCh("newsfeed", "The config has no news feed prefab");
			return null;
		}
		UnityEngine.Object prefab = ResourceLoader.Instance.Load(asset);
		return prefab == null ? null : RootUI.AddDialogPrefab<NewsFeed>(prefab);
	}

	/// <summary>
	/// Fills the row with the stories to show, and shows the first.
	/// </summary>
	public void Setup()
	{
		foreach (NewsFeedSelectorButton selector in selectors) {
			if (selector) {
				Destroy(selector.gameObject);
			}
		}
		selectors.Clear();

		List<com.torvinex.wolf.newsconfig.NewsFeedStory> stories = Config.NewsHandle.GetStories();
		if (selectorGrid && selectorPrefab) {
			foreach (com.torvinex.wolf.newsconfig.NewsFeedStory story in stories) {
				GameObject go = NGUITools.AddChild(selectorGrid.gameObject, selectorPrefab.gameObject);
				NewsFeedSelectorButton selector = go.GetComponent<NewsFeedSelectorButton>();
				selector.Setup(this, story);
				selectors.Add(selector);
			}
			selectorGrid.Reposition();
		}

		if (stories.Count > 0) {
			SetStory(stories[0]);
		}
	}

	/// <summary>
	/// Shows the story in full and marks its button as chosen.
	/// </summary>
	public void SetStory(com.torvinex.wolf.newsconfig.NewsFeedStory story)
	{
		if (story == null) {
			return;
		}
		CurrentStory = story;
		if (storyView) {
			storyView.Setup(story);
		}
		foreach (NewsFeedSelectorButton selector in selectors) {
			if (selector && selector.SelectedHighlight) {
				selector.SelectedHighlight.enabled = selector.StoryId == story.id;
			}
		}
		Analytics.TrackEvent("newsfeed.view", "ig_item", story.id);
	}

	/// <summary>
	/// The popup is acknowledged before it leaves the dialog stack: closing the last dialog shows
	/// the HUD again, whose news button at once looks for popups not yet acknowledged.
	/// </summary>
	public override void Close()
	{
		if (onClosed != null) {
			Action callback = onClosed;
			onClosed = null;
			callback();
		}
		base.Close();
	}
}
