// Stand-in for UnityEngine (outside code): the frame loop that the host and the tests drive,
// in place of the engine's player loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static string pendingLevel;
        static Thread mainThread;

        /// <summary>Whether this thread is not the one that last ran a frame.</summary>
        internal static bool IsOffMainThread()
        {
            return mainThread != null && Thread.CurrentThread != mainThread;
        }

        /// <summary>Set by Application.Quit; the host stops running frames.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Builds a level's objects when Application.LoadLevel loads it (levels are engine
        /// content, so the host supplies them by name).</summary>
        public static event Action<string> LevelLoaded;

        /// <summary>The folder for PlayerPrefs, persistentDataPath and the cache; a setting.</summary>
        public static string DataRoot { get; set; } = Path.Combine(Path.GetTempPath(), "engine-standin");

        internal static string DataFolder(string sub)
        {
            string path = Path.Combine(DataRoot, sub);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>One frame: Start for new behaviours, FixedUpdate once for each fixed step that
        /// game time has passed (as many as are due, or none), Update, coroutines, the animators'
        /// step, LateUpdate, end-of-frame coroutines, due destroys, then a pending level load.</summary>
        public static void Frame(float deltaTime = 1f / 30f)
        {
            mainThread = Thread.CurrentThread;
            Time.Advance(deltaTime);
            Application.DeliverQueuedLogs();

            foreach (var b in SceneRegistry.Behaviours())
            {
                if (!b.started && b.awakened && Runs(b))
                {
                    b.started = true;
                    MessageTable.Send(b, Message.Start);
                }
            }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                SendToStarted(Message.FixedUpdate);
            }
            SendToStarted(Message.Update);
            foreach (var c in coroutines.ToArray())
            {
                if (!c.done && c.ReadyAfterUpdate()) { c.Step(); }
            }
            Animator.UpdateAll(deltaTime);
            SendToStarted(Message.LateUpdate);
            foreach (var c in coroutines.ToArray())
            {
                if (!c.done && c.wait == Coroutine.Wait.EndOfFrame) { c.Step(); }
            }
            coroutines.RemoveAll(c => c.done);

            var due = destroys.FindAll(d => d.Value <= Time.time);
            destroys.RemoveAll(d => d.Value <= Time.time);
            foreach (var d in due)
            {
                d.Key.destroyPending = false;
                SceneRegistry.DestroyNow(d.Key);
            }

            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadLevelNow(level);
            }
        }

        public static void RunFrames(int n, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < n; i++) { Frame(deltaTime); }
        }

        /// <summary>Runs frames of deltaTime game time, sleeping a millisecond between them so
        /// background I/O can progress, until done or timeoutSeconds have passed both in real time
        /// (for I/O) and in game time (for the game's timers, so a slow machine's slow frames cut
        /// no wait short). Returns whether done.</summary>
        public static bool RunUntil(Func<bool> done, float timeoutSeconds, float deltaTime = 1f / 30f)
        {
            var clock = Stopwatch.StartNew();
            double gameTime = 0;
            while (!done())
            {
                if (clock.Elapsed.TotalSeconds > timeoutSeconds && gameTime > timeoutSeconds) { return false; }
                Frame(deltaTime);
                gameTime += deltaTime;
                Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>Loads a level now: unloads the current one, lets the host build it, then sends
        /// OnLevelWasLoaded with the level's index (levels are numbered as first loaded).</summary>
        public static void LoadLevelNow(string name)
        {
            SceneRegistry.UnloadLevel();
            Application.loadedLevelName = name;
            Time.levelLoadTime = Time.time;
            var handlers = LevelLoaded;
            if (handlers != null) { handlers(name); }
            if (!levels.Contains(name)) { levels.Add(name); }
            foreach (var b in SceneRegistry.Behaviours())
            {
                if (b.awakened) { MessageTable.Send(b, Message.OnLevelWasLoaded, levels.IndexOf(name)); }
            }
        }

        static readonly List<string> levels = new List<string>();

        /// <summary>Calls the assembly's static [RuntimeInitializeOnLoadMethod] methods of that
        /// kind, as the engine does before and after the first scene loads.</summary>
        public static void RunInitializeOnLoadMethods(Assembly assembly, RuntimeInitializeLoadType when)
        {
            const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var type in assembly.GetTypes())
            {
                foreach (var method in type.GetMethods(statics))
                {
                    var mark = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (mark != null && mark.loadType == when && method.GetParameters().Length == 0) { method.Invoke(null, null); }
                }
            }
        }

        /// <summary>Sends OnApplicationQuit to every behaviour, as the engine does when it stops.</summary>
        public static void Quit()
        {
            foreach (var b in SceneRegistry.Behaviours())
            {
                if (b.awakened) { MessageTable.Send(b, Message.OnApplicationQuit); }
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every behaviour, as the engine does when the
        /// app goes to the background (true) and comes back (false).</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in SceneRegistry.Behaviours())
            {
                if (b.awakened) { MessageTable.Send(b, Message.OnApplicationPause, paused); }
            }
        }

        /// <summary>Destroys every object and drops all pending work (for tests).</summary>
        public static void Reset()
        {
            SceneRegistry.DestroyAll();
            coroutines.Clear();
            destroys.Clear();
            pendingLevel = null;
            mainThread = null;
            QuitRequested = false;
            Application.loadedLevelName = "";
            Time.Reset();
            Input.Reset();
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.isDestroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        static void SendToStarted(Message message)
        {
            foreach (var b in SceneRegistry.Behaviours())
            {
                if (b.started && Runs(b)) { MessageTable.Send(b, message); }
            }
        }

        internal static void AddCoroutine(Coroutine coroutine)
        {
            coroutines.Add(coroutine);
            coroutine.Step();
        }

        /// <summary>A coroutine that yielded the finished one goes on at once, as in Unity.</summary>
        internal static void ResumeWaitersOf(Coroutine finished)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (!c.done && c.wait == Coroutine.Wait.Other && c.awaited == finished) { c.Step(); }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in coroutines)
            {
                if (!c.done && ReferenceEquals(c.owner, owner) && match(c)) { c.Stop(); }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj.destroyPending && delay <= 0f)
            {
                destroys.RemoveAll(d => ReferenceEquals(d.Key, obj));
            }
            obj.destroyPending = true;
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }
    }
}
