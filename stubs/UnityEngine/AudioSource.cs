// Stand-in for UnityEngine (outside code): a sound player; it keeps whether it plays and makes
// no sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool playOnAwake = true;
        internal bool playing;

        public void Play() { playing = true; }

        public void Stop() { playing = false; }
    }
}
