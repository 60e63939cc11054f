/*
 * Shows a story's first enabled item as header and body text and wires a call-to-action button;
 * nothing changes when no item is enabled.
 */
using System.Linq;
using UnityEngine;

public class NewsFeedStory : MonoBehaviour
{
    public LabelSymbol Labels;
    public ButtonSymbol ActionButton;

    public void Setup(com.torvinex.wolf.newsconfig.NewsFeedStory story)
    {
        // find the active version of the story item
        var item = story.items.FirstOrDefault(i => i.enabled);
        if (item != null)
        {
            Labels.SetText(item.headerText);
            Labels.SetText2(item.bodyText);

            if (ActionButton)
            {
                // The item's actions win when it has any. Example: an item with 0 actions in a
                // story with 2 runs the story's 2.
                var actionTos = item.ctaActions.Length > 0 ? item.ctaActions : story.ctaActions;
                // The button is hidden when both lists are empty.
                var buttonVisible = actionTos.Length > 0;

                if (buttonVisible)
                {
                    // Empty text leaves the button's current label in place.
                    if (!string.IsNullOrEmpty(item.callToActionButtonText))
                    {
                        ActionButton.SetText(item.callToActionButtonText);
                    }

                    ActionButton.ClickFunctionName = null;
                    ActionButton.ResetOnClick(sym => { Session.Instance.Actions.Run(actionTos); });
                }

                ActionButton.gameObject.SetActive(buttonVisible);
            }
        }
    }

    public void OnActionClick()
    {
    }
}
