/*
 * Limits how many speech bubbles are shown, both overall and per trigger. Each call prunes
 * destroyed bubbles and empty triggers, then checks the global and per-trigger caps. Finally it
 * picks a template by weighted chance and shows it.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;
using UnityEngine;

public class SpeechBubbleManager
{
  private List<TriggerInfo> activeTriggers = new List<TriggerInfo>();
  
  public SpeechBubble TryShow (SpeechBubbleGroupTemplate speechGroup, Transform trackee)
  {
    var activeBubbles = 0;
    this.RefreshState(out activeBubbles);
    if (activeBubbles == Config.UIConfig.speechBubbleMax) {
      return null;
    }
    // Triggers are matched by reference, so equal but distinct trigger templates are tracked
    // separately.
    var triggerInfo = this.activeTriggers.Find((TriggerInfo a) => (object)a.Trigger == (object)speechGroup.trigger);
    List<SpeechBubble> bubbles;
    if (triggerInfo != null) {
      // A trigger max of 0 or less sets no per-trigger limit.
      if (triggerInfo.Trigger.max > 0 && triggerInfo.Bubbles.Count == triggerInfo.Trigger.max) {
        return null;
      }
    } else {
      triggerInfo = new TriggerInfo();
      triggerInfo.Trigger = speechGroup.trigger;
      this.activeTriggers.Add(triggerInfo);
    }
    bubbles = triggerInfo.Bubbles;
    SpeechBubble bubble = null;
    // Weights are chance times 100, truncated; a chance of 0.255 gives weight 25.
    DropTable<SpeechBubbleTemplate> dropTable = new DropTable<SpeechBubbleTemplate>(speechGroup.speechBubbles, (SpeechBubbleTemplate a) => (int)(a.chance * 100f));
    SpeechBubbleTemplate template = dropTable.Evaluate();
    if (template != null && !string.IsNullOrEmpty(template.text)) {
      bubble = SpeechBubble.Show(template, trackee);
      // A null result from Show is still added, and the next refresh prunes it.
      bubbles.Add(bubble);
    }
    return bubble;
  }
  
  private void RefreshState (out int activeBubbles)
  {
    var tempActiveCount = 0;
    this.activeTriggers.RemoveAll(delegate(TriggerInfo a) {
      // Bubbles destroy themselves after their duration, and Unity's null comparison lets this
      // line drop them.
      a.Bubbles.RemoveAll((SpeechBubble b) => b == null);
      tempActiveCount += a.Bubbles.Count;
      return a.Bubbles.Count == 0;
    });
    activeBubbles = tempActiveCount;
  }
  
  private class TriggerInfo
  {
    public SpeechBubbleTriggerTemplate Trigger;
    public List<SpeechBubble> Bubbles = new List<SpeechBubble>();
  }
}
