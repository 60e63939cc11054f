// Stand-in for UnityEngine (outside code): the playback of one clip in an Animation: its time,
// speed and wrap mode. Time runs with game time while the state plays; nothing is posed.
using System;

namespace UnityEngine
{
    public class AnimationState
    {
        internal readonly AnimationClip clip;
        float startTime;
        float timeAtStart;
        bool playing;
        float playSpeed = 1f;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
            wrapMode = clip.wrapMode;
        }

        public string name { get; private set; }

        public float length { get { return clip.length; } }

        public WrapMode wrapMode { get; set; }

        public float speed
        {
            get { return playSpeed; }
            set
            {
                timeAtStart = time;
                startTime = Time.time;
                playSpeed = value;
            }
        }

        public float normalizedSpeed
        {
            get { return length > 0f ? speed / length : speed; }
            set { speed = value * length; }
        }

        public float time
        {
            get { return playing ? timeAtStart + (Time.time - startTime) * playSpeed : timeAtStart; }
            set
            {
                timeAtStart = value;
                startTime = Time.time;
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        /// <summary>Playing until the clip's end, or for good when it loops.</summary>
        internal bool isPlaying
        {
            get
            {
                if (!playing) { return false; }
                if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever) { return true; }
                return playSpeed >= 0f ? time < length : time > 0f;
            }
        }

        internal void Play()
        {
            timeAtStart = time;
            startTime = Time.time;
            playing = true;
        }

        internal void Stop()
        {
            playing = false;
            timeAtStart = 0f;
        }
    }
}
