/*
 * Keeps a static registry of enabled hiders for each channel and raises Changed when a channel
 * gains its first hider or loses its last. A channel counts as hidden while at least one enabled
 * hider holds it. Set adds or removes hider components on an object to start or release hiding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChannelHider : MonoBehaviour
{
    [SerializeField] string channel;

    internal static Dictionary<string, HashSet<ChannelHider>> Hiders =
        new Dictionary<string, HashSet<ChannelHider>>();

    public static event Action<string> Changed;

    public static void Set(GameObject go, string channel, bool shouldHide)
    {
        var hiders = go.GetComponents<ChannelHider>();
        bool foundMatch = false;
        if (hiders != null) {
            foreach (var hider in hiders) {
                if (hider.channel == channel) {
                    // When hiding, the first matching hider is kept and every later duplicate is
                    // destroyed; when not hiding, all matches are destroyed.
                    if (!shouldHide || foundMatch) {
                        Destroy(hider);
                    }
                    foundMatch = true;
                }
            }
        }

        if (!foundMatch) {
            if (shouldHide) {
                // On an active object the new hider is enabled with an empty channel, which
                // OnEnable ignores; SetChannel then registers it because it is already active.
                var hider = go.AddComponent<ChannelHider>();
                hider.SetChannel(channel);
            }
        }
    }

    public void SetChannel(string newChannel)
    {
        if (newChannel != channel) {
            // Moves the registration from the old channel to the new one only while active, so the
            // registry matches what Unity's own enable callbacks would have recorded.
            if (isActiveAndEnabled) {
                OnDisable();
            }
            channel = newChannel;
            if (isActiveAndEnabled) {
                OnEnable();
            }
        }
    }

    void OnEnable()
    {
        if (!string.IsNullOrEmpty(channel)) {
            HashSet<ChannelHider> hiders;
            if (!Hiders.TryGetValue(channel, out hiders)) {
                hiders = new HashSet<ChannelHider>();
                Hiders.Add(channel, hiders);
                if (Changed != null) {
                    Changed(channel);
                }
            }
            hiders.Add(this);
        }
    }

    void OnDisable()
    {
        if (!string.IsNullOrEmpty(channel)) {
            HashSet<ChannelHider> hiders;
            if (Hiders.TryGetValue(channel, out hiders)) {
                hiders.Remove(this);
                if (!hiders.Any()) {
                    Hiders.Remove(channel);
                    if (Changed != null) {
                        Changed(channel);
                    }
                }
            } else {
                Logger.Warn("No hider channel found " + channel, this);
            }
        }
    }
}
