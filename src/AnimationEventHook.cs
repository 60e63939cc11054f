/*
 * Relays animation start and stop notifications to subscribers. The Trigger methods do nothing
 * when no handler is attached, and GetOrCreate reuses an existing hook on a GameObject before
 * adding a new one.
 */
using System;
using UnityEngine;

public class AnimationEventHook : MonoBehaviour
{
    public event Action<string> OnAnimationStarted;
    public event Action OnAnimationStopped;

    public void TriggerAnimationStarted(string name)
    {
        if (OnAnimationStarted != null)
        {
            OnAnimationStarted(name);
        }
    }

    public void TriggerAnimationStopped()
    {
        if (OnAnimationStopped != null)
        {
            OnAnimationStopped();
        }
    }

    public static AnimationEventHook GetOrCreate(GameObject go)
    {
        AnimationEventHook hook = go.GetComponent<AnimationEventHook>();
        return hook != null ? hook : go.AddComponent<AnimationEventHook>();
    }
}
