/*
 * Shows or hides its own GameObject depending on whether any ChannelHider holds its channel in
 * ChannelHider.Hiders. It listens to ChannelHider.Changed between Awake and OnDestroy, reacts only
 * to its own channel, and sets the first state in Start without animation.
 */
using UnityEngine;

public class ChannelHidden : MonoBehaviour
{
    [SerializeField] string channel;
    [SerializeField] float alphaTweenTime;

    /// <summary>
    /// Starts true, so if the first check says visible, nothing changes; only a change of state
    /// flips the object.
    /// </summary>
    bool wasActive = true;

    public void SetChannel(string chan)
    {
        channel = chan;
    }

    void Awake()
    {
        ChannelHider.Changed += HandleChanged;
    }

    void OnDestroy()
    {
        ChannelHider.Changed -= HandleChanged;
    }

    void Start()
    {
        UpdateSwitch(false);
    }

    void HandleChanged(string changedChannel)
    {
        if (changedChannel == channel) {
            UpdateSwitch(true);
        }
    }

    void UpdateSwitch(bool animate)
    {
        SetSwitch(!ChannelHider.Hiders.ContainsKey(channel), animate);
    }


    public void SetSwitch(bool shouldBeActive, bool animate)
    {
        if (wasActive != shouldBeActive) {
            wasActive = shouldBeActive;

            if (alphaTweenTime > 0 && animate) {
                if (!gameObject.GetComponent<UIWidget>()) {
                    gameObject.AddComponent<UIWidget>();
                }

                if (shouldBeActive) {
                    gameObject.SetActive(true);
                    TweenAlpha ta = TweenAlpha.Begin(gameObject, alphaTweenTime, 1);
                    // TweenAlpha.Begin can reuse a tween left on this object by an earlier
                    // fade-out, so its callbacks are cleared to stop that pending deactivation.
                    ta.onFinished.Clear();
                } else {
                    TweenAlpha ta = TweenAlpha.Begin(gameObject, alphaTweenTime, 0);
                    ta.SetOnFinished(() => {
                        gameObject.SetActive(false);
                    });
                }
            } else {
                gameObject.SetActive(shouldBeActive);
            }
        }
    }
}
