// Stand-in for UnityEngine (outside code): the legacy animation player. It keeps a state per
// clip and plays them over game time; nothing is posed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public AnimationCullingType cullingType = AnimationCullingType.BasedOnRenderers;
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name] { get { return Find(name); } }

        AnimationState Find(string name)
        {
            if (clip != null && clip.name == name && states.Find(s => s.name == name) == null) { AddClip(clip, name); }
            return states.Find(s => s.name == name);
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(newName, clip));
        }

        public AnimationClip GetClip(string name)
        {
            if (clip != null && clip.name == name) { return clip; }
            var state = states.Find(s => s.name == name);
            return state == null ? null : state.clip;
        }

        public bool isPlaying { get { return states.Exists(s => s.isPlaying); } }

        public bool IsPlaying(string name)
        {
            var state = Find(name);
            return state != null && state.isPlaying;
        }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            var state = Find(animation);
            if (state == null) { return false; }
            // Every other state stops whatever the mode and the layers, while Unity's
            // PlayMode.StopSameLayer stops only the clips on the same layer.
            foreach (var other in states)
            {
                if (other != state) { other.Stop(); }
            }
            state.Play();
            return true;
        }

        /// <summary>No blending here: the new clip plays at once.</summary>
        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            Play(animation);
        }

        public void Rewind()
        {
            foreach (var state in states) { state.time = 0f; }
        }

        public void Stop()
        {
            foreach (var state in states) { state.Stop(); }
        }

        public void Stop(string name)
        {
            var state = Find(name);
            if (state != null) { state.Stop(); }
        }

        public IEnumerator GetEnumerator()
        {
            if (clip != null) { Find(clip.name); }
            return states.ToArray().GetEnumerator();
        }
    }
}
