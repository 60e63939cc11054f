using UnityEngine;

/// <summary>
/// The HUD button that opens the news feed, showing the thumbnail of the first story.
/// </summary>
public class NewsFeedButton : MonoBehaviour
{
	public UITexture Thumbnail;
}
