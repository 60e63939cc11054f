/*
 * Plays a sound for its object's lifetime: on Start it posts its Fabric event on its own object,
 * or plays its AudioSource when no event name is set, and OnDestroy stops the event. Sound calls
 * SfxSettingChanged on every instance when effects are toggled, so each one starts or stops its
 * own sound.
 */
using UnityEngine;

public class Wolf3DSound : MonoBehaviour
{
    public string EventName;

    // Use this for initialization
    void Start()
    {
        if (Sound.SfxEnabled)
        {
            if (!string.IsNullOrEmpty(EventName))
            {
                Sound.PostEvent(EventName, this.gameObject, false);
            }
            else
            {
                AudioSource audioSource = GetComponent<AudioSource>();
                // Sources with playOnAwake already start by themselves, so only the others are
                // played here; SfxSettingChanged likewise toggles only those.
                if (audioSource && !audioSource.playOnAwake)
                {
                    audioSource.Play();
                }
            }
        }
    }

    void OnDestroy()
    {
        if (!string.IsNullOrEmpty(EventName))
        {
            Sound.PostStopEvent(EventName, this.gameObject);
        }
    }

    public void SfxSettingChanged(bool value)
    {
        if (!string.IsNullOrEmpty(EventName))
        {
            if (value)
            {
                Sound.PostEvent(EventName, this.gameObject, false);
            }
            else
            {
                Sound.PostStopEvent(EventName, this.gameObject);
            }
        }
        else
        {
            AudioSource audioSource = GetComponent<AudioSource>();
            if (audioSource && !audioSource.playOnAwake)
            {
                if (value)
                {
                    audioSource.Play();
                }
                else
                {
                    audioSource.Stop();
                }
            }
        }
    }
}
