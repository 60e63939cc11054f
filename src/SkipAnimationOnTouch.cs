/*
 * On the first touch or held left mouse button, multiplies every animation state's speed by 10000,
 * once only, so playback ends almost at once.
 */
using UnityEngine;

public class SkipAnimationOnTouch : MonoBehaviour
{
  private bool hasSpedUp;
  
  private void Update ()
  {
    if (!this.hasSpedUp && ((Input.touchCount > 0) || Input.GetMouseButton(0))) {
      foreach (AnimationState state in GetComponent<Animation>()) {
        state.speed *= 10000f;
      }
      this.hasSpedUp = true;
    }
  }
}
