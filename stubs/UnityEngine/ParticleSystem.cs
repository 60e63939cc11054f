// Stand-in for UnityEngine (outside code): a particle emitter; it keeps whether it plays and
// emits, and draws nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        internal bool playing;

        public void Play(bool withChildren = true) { SetPlaying(true, withChildren); }

        public void Stop(bool withChildren = true) { SetPlaying(false, withChildren); }

        void SetPlaying(bool value, bool withChildren)
        {
            playing = value;
            if (!withChildren) { return; }
            foreach (var child in GetComponentsInChildren<ParticleSystem>(true)) { child.playing = value; }
        }
    }
}
