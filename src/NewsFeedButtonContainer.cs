/*
 * Shows a news feed button only once there is a story for it to open. The coroutine hides the
 * button, waits for any load delay, prepares the news feed, then picks the first story or the solo
 * story, loads its thumbnail and shows the button. When popups are enabled it then shows each
 * unseen popup story in turn and records it as seen in prefs once its alert calls back. A click
 * opens either the full feed or the solo story's alert.
 */
using System.Collections;
using System.Linq;
using TorviNex.Stats;
using UnityEngine;

public class NewsFeedButtonContainer : MonoBehaviour
{
    [SerializeField]
    private NewsFeedButton NewsFeedButton;

    [Tooltip(
        "If set, this button will open only this story, if found, if not found, the button will be hidden. If not set, it will be a generic news feed button.")]
    [SerializeField]
    private string soloStoryId;

    [SerializeField]
    private float loadDelay;

    [SerializeField]
    private bool automaticallyShowPopupsOnLoad = true;

    private void OnEnable()
    {
        // Runs on every enable, so re-enabling repeats the loading and can show popups that are
        // still unseen.
        if (NewsFeedButton)
        {
            StartNewsfeedButton();
        }
    }

    private void StartNewsfeedButton()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(SetupNewsfeedButtonTask());
        }
    }

    private IEnumerator SetupNewsfeedButtonTask()
    {
        // The button stays hidden when there are no stories or the solo story is not found.
        NewsFeedButton.gameObject.SetActive(false);

        if (loadDelay > 0f)
        {
            yield return new WaitForSeconds(loadDelay);
        }

        var stories = Config.NewsHandle.GetStories();
        if (stories.Count > 0)
        {
            // Yields from NewsFeed.Prepare are passed through so this coroutine waits for it.
            foreach (var yi in NewsFeed.Prepare())
            {
                yield return yi;
            }

            // GetItem can return null when no item is enabled, so the thumbnail is loaded only when it returns one.
            var thumbnailStory = string.IsNullOrEmpty(soloStoryId) ? Config.NewsHandle.GetFirstStory(stories) : Config.NewsConfig.GetStoryById(soloStoryId);
            if (thumbnailStory != null)
            {
                var thumbnailItem = thumbnailStory.GetItem();
                if (thumbnailItem != null && !string.IsNullOrEmpty(thumbnailItem.thumbnailImageUrl))
                {
                    // Waits for the download to finish before reading the texture from the cache.
                    yield return CachedURLImageLoader.Instance.LoadCoroutine(thumbnailStory.GetItem().thumbnailImageUrl);
                    NewsFeedButton.Thumbnail.mainTexture = CachedURLImageLoader.Instance.GetTexture(thumbnailStory.GetItem().thumbnailImageUrl);
                }

                NewsFeedButton.gameObject.SetActive(true);
            }

            if (automaticallyShowPopupsOnLoad)
            {
                foreach (var popupStory in stories.Where(s => s.popup))
                {
                    // The key holds the story id, so once it is saved that popup is not shown
                    // again.
                    var prefKey = "SeenStory-" + popupStory.id;
                    if (!EnvironmentPrefs.HasKey(prefKey))
                    {
                        // Yielding the started coroutine shows the popups one at a time, in story
                        // order.
                        yield return StartCoroutine(NewsFeed.ShowAlertTask(popupStory, () =>
                        {
                            EnvironmentPrefs.SetInt(prefKey, 1);
                            EnvironmentPrefs.Save();
                        }));
                    }
                }
            }
        }
    }

    public void OnNewsFeedClicked()
    {
        // An empty soloStoryId opens the full feed; otherwise only that story opens, and nothing
        // happens if it is not found.
        if (string.IsNullOrEmpty(soloStoryId))
        {
            NewsFeed.Show().Setup();
        }
        else
        {
            var story = Config.NewsConfig.GetStoryById(soloStoryId);
            if (story != null)
            {
                StartCoroutine(NewsFeed.ShowAlertTask(story, null));
            }
        }
    }
}
