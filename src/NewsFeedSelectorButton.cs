/*
 * Fills one news feed selector entry with a story's thumbnail and text, and makes clicking it
 * switch the feed to that story.
 */
using UnityEngine;

public class NewsFeedSelectorButton : MonoBehaviour
{
    public string StoryId;
    public UITexture Image;
    public ButtonSymbol Button;
    public UILabel Label;
    public UIWidget SelectedHighlight;

    public void Setup(NewsFeed main, com.torvinex.wolf.newsconfig.NewsFeedStory story)
    {
        StoryId = story.id;

        var item = story.GetItem();
        if (Image && item != null && !string.IsNullOrEmpty(item.thumbnailImageUrl))
        {
            CachedURLImageLoader.Instance.Load(item.thumbnailImageUrl, url =>
            {
                // The load finishes later, so the texture is assigned only if this button still
                // exists by then.
                if (this)
                {
                    Image.mainTexture = CachedURLImageLoader.Instance.GetTexture(url);
                }
            });
            // The label is filled only when there is a thumbnail to load.
            PopulateUtil.Activate(Label, item.thumbnailText);
        }
        else if (Image)
        {
            // This branch clears the image when there is no thumbnail to load.
            Image.mainTexture = null;
        }

        if (Button)
        {
            // Captures the story, so the click hands this story to the given NewsFeed.
            Button.ResetOnClick(sym => main.SetStory(story));
        }
    }
}
