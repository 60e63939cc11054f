// Stand-in for UnityEngine (outside code): the frame clock, advanced by EngineLoop.Frame.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch sinceStartup = Stopwatch.StartNew();
        static float scale = 1f;

        /// <summary>Game time in seconds at the start of this frame; runs at timeScale.</summary>
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float unscaledTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

        internal static float levelLoadTime;

        public static int frameCount { get; internal set; }

        /// <summary>The fixed step, in game time: FixedUpdate runs once each time game time passes
        /// it. It starts at the project's setting, 1/15 s.</summary>
        public static float fixedDeltaTime { get; set; } = ProjectFixedDeltaTime;

        const float ProjectFixedDeltaTime = 1f / 15f;

        /// <summary>Game time at the last fixed step.</summary>
        public static float fixedTime { get; internal set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        /// <summary>Real (wall-clock) seconds since the engine started.</summary>
        public static float realtimeSinceStartup { get { return (float)sinceStartup.Elapsed.TotalSeconds; } }

        internal static void Advance(float unscaledDelta)
        {
            frameCount++;
            unscaledDeltaTime = unscaledDelta;
            unscaledTime += unscaledDelta;
            deltaTime = unscaledDelta * scale;
            time += deltaTime;
        }

        /// <summary>A fresh engine: the clock and frame count run on, as through a process's
        /// scenes, since the game's statics keep times read from them (its last battle search's).</summary>
        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = 0f;
            levelLoadTime = time;
            scale = 1f;
            fixedDeltaTime = ProjectFixedDeltaTime;
        }
    }
}
