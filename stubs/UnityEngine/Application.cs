// Stand-in for UnityEngine (outside code): the running application: its log callback, level
// loading, platform and data folders.
using System;
using System.Collections.Concurrent;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static readonly object logLock = new object();

        public static bool isPlaying { get { return true; } }

        public static bool isEditor { get { return false; } }

        /// <summary>The platform the game is told it runs on; a setting, Linux by default.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        /// <summary>The player build's version string (Player Settings).</summary>
        public static string version { get; set; } = "1.0";

        public static string persistentDataPath
        {
            get { return EngineLoop.DataFolder("persistent"); }
        }

        public static string temporaryCachePath
        {
            get { return EngineLoop.DataFolder("cache"); }
        }

        public static string loadedLevelName { get; internal set; } = "";

        /// <summary>The network as the game sees it; a setting (the loopback network by default).</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>Kept; the host paces its own frames.</summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Unloads the current level at the end of this frame: every object not kept by
        /// DontDestroyOnLoad (or a DontSave flag) is destroyed, then the level is built.</summary>
        public static void LoadLevel(string name)
        {
            EngineLoop.pendingLevel = name;
        }

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }

        /// <summary>No browser or mail client here: the address is logged and kept.</summary>
        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>The last URL the game opened (nothing is opened here).</summary>
        public static string LastOpenedURL { get; private set; }

        internal static void Report(string text, string stackTrace, LogType type)
        {
            lock (logLock)
            {
                Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
                if (type == LogType.Exception) { Console.WriteLine(stackTrace); }
            }
            if (EngineLoop.IsOffMainThread())
            {
                offMainThread.Enqueue(new LogEntry { text = text, stackTrace = stackTrace, type = type });
                return;
            }
            var handlers = logMessageReceived;
            if (handlers != null) { handlers(text, stackTrace, type); }
        }

        struct LogEntry
        {
            public string text;
            public string stackTrace;
            public LogType type;
        }

        static readonly ConcurrentQueue<LogEntry> offMainThread = new ConcurrentQueue<LogEntry>();

        /// <summary>As in Unity, logMessageReceived hears only on the main thread: messages logged
        /// on other threads are passed on at the start of the next frame.</summary>
        internal static void DeliverQueuedLogs()
        {
            LogEntry entry;
            while (offMainThread.TryDequeue(out entry))
            {
                var handlers = logMessageReceived;
                if (handlers != null) { handlers(entry.text, entry.stackTrace, entry.type); }
            }
        }
    }
}
