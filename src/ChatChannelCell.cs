/*
 * Shows one chat channel row: its name, whether it is the session's active channel, and a color
 * for how recently it was active. Clicks are forwarded through the Clicked action.
 */
using UnityEngine;

public class ChatChannelCell : MonoBehaviour {
	[SerializeField]
	private UILabel label;
	[SerializeField]
	private UISprite selectedSprite;
	[SerializeField]
	private UISprite unselectedSprite;
	[SerializeField]
	private UISprite activitySprite;
	[SerializeField]
	private Color activeColor;
	[SerializeField]
	private Color awayColor;
	[SerializeField]
	private Color inactiveColor;


	public System.Action Clicked;

	ButtonSymbol btn;

	void Awake() {
		btn = GetComponent<ButtonSymbol>();
	}
	public void Populate(ChatChannel channel) {
		PopulateUtil.Populate(label, channel.GetChannelName());
		// Selection and activity are only updated when a ButtonSymbol is on the same object;
		// otherwise only the label is set.
		if (btn) {
			bool selected = Session.Instance.Chat.ActiveChannel == channel;
			GameObjectUtils.SetActiveIfExists(selectedSprite, selected);
			GameObjectUtils.SetActiveIfExists(unselectedSprite, !selected);

			if (activitySprite) {
				float activity = channel.SecondsSinceActivity();
				// For example, 100 s gives activeColor, 600 s gives awayColor, and 3600 s or more
				// gives inactiveColor.
				if (activity < 180) { // 3 min
					activitySprite.color = activeColor;
				} else if (activity < 3600) { // 1 hour
					activitySprite.color = awayColor;
				} else {
					activitySprite.color = inactiveColor;
				}
			}
		}
	}

	public void OnClicked() {
		if(Clicked != null)
			Clicked();
	}
}
