/*
 * Spawns a speech bubble prefab into the current world view's overlay and makes it follow a
 * transform. It fills the bubble's label with translated text and destroys it after a set time.
 */
using com.torvinex.wolf.config;
using System;
using UnityEngine;

public class SpeechBubble : MonoBehaviour
{
  [SerializeField]
  private UILabel bodyLabel;
  
  public static SpeechBubble Show (SpeechBubbleTemplate template, Transform trackee)
  {
    if (WorldView.Current == null) {
      // Returns null when there is no world view, no configured prefab, or the prefab does not
      // load as a GameObject.
      return null;
    }
    var bubble = (SpeechBubble)null;
    if (Config.SharedBaked.uiConfig.speechBubblePrefab != null) {
      GameObject interest = ResourceLoader.Instance.Load(Config.SharedBaked.uiConfig.speechBubblePrefab) as GameObject;
      if (interest != null) {
        bubble = WorldView.Current.AddOverlayUiPrefab<SpeechBubble>(interest);
        bubble.Init(template, trackee);
      }
    }
    return bubble;
  }
  
  private void Init (SpeechBubbleTemplate template, Transform trackee)
  {
    TransformTrackingUI tracker = (!gameObject.GetComponent<TransformTrackingUI>()) ? gameObject.AddComponent<TransformTrackingUI>() : gameObject.GetComponent<TransformTrackingUI>();
    tracker.Track(trackee);
    if (this.bodyLabel != null) {
      this.bodyLabel.text = Lang.Tran(template.text, null);
    }
    // A template duration of 0 or less falls back to the UI config default.
    float duration = (template.duration > 0f) ? template.duration : Config.UIConfig.speechBubbleDuration;
    UnityEngine.Object.Destroy(gameObject, duration);
  }
}
