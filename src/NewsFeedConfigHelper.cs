/*
 * An extension that returns a story's first enabled item, logging a newsfeed warning and returning
 * null when no item is enabled.
 */
using System.Linq;
using TorviNex.Stats;

public static class NewsFeedConfigHelper
{
    public static com.torvinex.wolf.newsconfig.NewsFeedStoryItem GetItem(this com.torvinex.wolf.newsconfig.NewsFeedStory story)
    {
        var item = story.items.FirstOrDefault(i => i.enabled);
        if (item == null)
        {
            Logger.WarnCh("newsfeed", "Missing story item for " + story.id);
        }

        return item;
    }
}
