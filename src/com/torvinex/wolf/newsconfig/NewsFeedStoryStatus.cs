/*
 * Lists a news story's statuses, numbered 1 to 6; 0 has no name.
 */
using JsonFx.Json;

namespace com.torvinex.wolf.newsconfig
{
	public enum NewsFeedStoryStatus : int 
	{
		Draft = 1, 
		Preview = 2, 
		Live = 3, 
		Stopped = 4, 
		Trashed = 5, 
		Hidden = 6, 
	}
} // namespace com.torvinex.wolf.newsconfig
