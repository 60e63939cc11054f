/*
 * Runs a scripted performance test on a MonoBehaviour created on demand. Run adds the concrete
 * subclass to a new GameObject; its Start coroutine opens a "TestSuite" timer, runs the subclass's
 * StartTestSequence, then calls End. Timers and pass markers go into one ordered list, while an
 * FPS recorder feeds each periodic FPS value and memory reading into every open timer. End closes
 * the suite timer, builds a comma-separated report split into sections at pass markers, logs it,
 * optionally opens it as a mail body, and destroys the object. Progress is also mirrored as named
 * profiler samples.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;

using UnityEngine;

using CoroutineUnit = System.Collections.IEnumerator;

/// <summary>
/// Counts frames over Period seconds of unscaled real time, then publishes Fps. For example, 62
/// frames over 1.02 s gives about 60.8, after which a new window starts.
/// </summary>
public class SwitchableFpsRecorder : MonoBehaviour
{
    public Action<float> OnFpsUpdated;
    private float start;
    private int frames;

    public float Period = 1f;
    public float Fps { get; private set; }
    void Start()
    {
        this.Reset ();
    }
    void OnEnable()
    {
        this.Reset ();
    }
    void OnDisable()
    {
    }
    /// <summary>
    /// Also runs on enable, so frames from before a disable are not counted in the next window.
    /// </summary>
    private void Reset()
    {
        this.start = Time.realtimeSinceStartup;
        this.frames = 0;
    }
    void Update()
    {
        var now = Time.realtimeSinceStartup;
        this.frames++;
        if (now >= this.start + Period)
        {
            this.Fps = frames / (now - start);
            if (this.OnFpsUpdated != null) {
                this.OnFpsUpdated (this.Fps);
            }
            this.Reset ();
        }
    }
}

namespace com.torvinex.profiler
{
    using System.Diagnostics;

    public abstract class SAAppPerformanceTester : MonoBehaviour
    {
        private const string testSuite = "TestSuite";

        /// <summary>
        /// Represents one timer or pass marker. FPS and memory figures accumulate only until
        /// EndRecord, and MaxMem is in whole megabytes.
        /// </summary>
        private class PerformancePoint
        {
            public string Name { get; private set; }
            public DateTime StartTime;
            public DateTime EndTime;
            public bool TimingUsed;
            /// <summary>
            /// Starts high so the first recorded value replaces it. A point with no recordings
            /// keeps 100000 and 0, and its average is 0/0, which is NaN.
            /// </summary>
            public float minFps = 100000;
            public float maxFps = 0;
            public float accFps = 0;
            public int numFpsRecordings = 0;
            public int MaxMem;
            public int UIDraws;
            public bool IsPassMarker;
            private bool ended;

            public PerformancePoint (String name)
            {
                this.Name = name;
                this.StartTime = DateTime.UtcNow;
            }
            public void EndRecord ()
            {
                if (!ended) {
                    this.UpdateMem ();
                    this.ended = true;
                    this.EndTime = DateTime.UtcNow;
                }
            }
            public void RecordFps (float fps)
            {
                if (ended)
                    return;

                if (fps < minFps)
                    minFps = fps;
                if (fps > maxFps)
                    maxFps = fps;
                accFps += fps;
                numFpsRecordings++;

                this.UpdateMem ();
            }
            private void UpdateMem ()
            {
                this.MaxMem = Mathf.Max (this.MaxMem, GetMem ());
            }
            public float AverageFps {
                get {
                    return accFps / numFpsRecordings;
                }
            }
            /// <summary>
            /// Meaningful only after EndRecord; before that, EndTime is still the default DateTime.
            /// </summary>
            public int TimeTakenMs {
                get {
                    return (int)Math.Round ((EndTime - StartTime).TotalMilliseconds);
                }
            }
        }

        public interface IConfigurationProvider
        {
            System.Collections.Generic.ICollection<string> GetConfigurations ();
        }

        private const string SEPARATOR = ",";

        /// <summary>
        /// Read by the configuration-listing command, which treats null as an empty list of
        /// configurations.
        /// </summary>
        public static IConfigurationProvider ConfigurationProvider;
        protected abstract CoroutineUnit StartTestSequence();

        public bool SendEmailReport = true;
        public bool ShowGUI = true;
        public string Configuration = null;
        public string Username = null;
        public string Environment = null;

        private static SAAppPerformanceTester instance;
        private static Type concreteType;

        public static Type ConcreteType {
            get {
                return concreteType;
            }
            set {
                concreteType = value;
            }
        }

        private List<PerformancePoint> performanceNodes = new List<PerformancePoint>();
        private List<PerformancePoint> activeNodes = new List<PerformancePoint>();

        /// <summary>
        /// Unity's overloaded null test also treats a destroyed tester as absent, so a new one can
        /// be created after an earlier test ended. ConcreteType has to name a subclass of this
        /// class before the first call.
        /// </summary>
        public static SAAppPerformanceTester Run ()
        {
            if (!instance) {
                GameObject go = new GameObject ();
                instance = go.AddComponent (ConcreteType) as SAAppPerformanceTester;
                return instance;
            } else {
                UnityEngine.Debug.LogWarning ("Already running.");
                return instance;
            }
        }

        public static void Stop ()
        {
            if (instance != null) {
                instance.End ();
            } else {
                UnityEngine.Debug.LogWarning ("Not running.");
            }
        }

        /// <summary>
        /// Unity runs this as a coroutine some time after AddComponent and before the component's
        /// first Update, so fields set right after Run are already in place here.
        /// </summary>
        protected virtual CoroutineUnit Start ()
        {
            ProfilerMessageDispatcher.Dispatch ("PerformanceTestStarted");

            SetText ("Performance testing suite. Starting...");

            // Keeps the tester, its FPS recorder and its open timers alive across scene loads made
            // by the test sequence.
            DontDestroyOnLoad (this.gameObject);

            this.fpsRecorder = this.gameObject.AddComponent<SwitchableFpsRecorder> ();
            this.fpsRecorder.OnFpsUpdated += HandleFpsUpdated;

            this.StartTimer (testSuite);

            // Waits until the subclass's whole sequence has finished.
            yield return StartCoroutine( StartTestSequence());

            SetText ("Test concluded... Have a great day!");

            yield return new WaitForSeconds (2f);

            this.End ();
        }

        /// <summary>
        /// Reached from the end of Start, from the STOP button, or through Stop; the object is
        /// destroyed only after the report has been sent.
        /// </summary>
        protected virtual void End ()
        {
            EndTimer (testSuite);
            SendReport (GenerateReportString ());
            UnityEngine.Debug.Log ("Performance test ended.");
            Destroy (this.gameObject);

            ProfilerMessageDispatcher.Dispatch ("PerformanceTestEnded");
        }

        /// <summary>
        /// A hook for subclasses to add key/value lines to the report header before it is written.
        /// </summary>
        protected virtual void PopulateEmailReport (Dictionary<string, string> report)
        {
        }

        protected virtual void OnGUI ()
        {
            if (ShowGUI && !String.IsNullOrEmpty (text)) {
                GUI.Label(new Rect(0, 0, Screen.width, 52), "", "box");
                // Lists the open timers other than the suite timer only when more than one timer
                // is open, then shows the recorder's FPS and the allocated MB.
                GUILayout.Label (text + "\n" +
                    (activeNodes.Count > 1 ? String.Join (", ", activeNodes.Where(n=>n.Name!=testSuite).Select(a => a.Name).ToArray ()) + " | " : "") +
                    fpsRecorder.Fps.ToString ("0") + "fps | " + GetMem () + "mb"
                    , new GUIStyle (GUI.skin.box){ fontSize = 20, fontStyle = FontStyle.Bold }, new GUILayoutOption[] {
                        GUILayout.Width (Screen.width)
                    });
                if (GUI.Button (new Rect (Screen.width - 120, 0, 120, 48), "STOP")) {
                    this.End ();
                }

            }
        }

        public virtual void StartTimer (string name)
        {
            var p = new PerformancePoint (name);
            this.performanceNodes.Add (p);
            this.activeNodes.Add (p);

            // Update samples only the most recently started timer.
            this.currentTimer = name;
        }

        public virtual void EndTimer (string name, bool timingUsed = true)
        {
            // Cleared whichever timer ends, so after a nested timer ends no per-frame sample is
            // emitted until the next StartTimer.
            this.currentTimer = null;

            // If several open timers share a name, the earliest one is ended. An unknown name
            // changes nothing except clearing the current timer.
            PerformancePoint node = this.activeNodes.Find (p => p.Name == name);
            if (node != null) {
                node.TimingUsed = timingUsed;
                node.EndRecord ();
                this.activeNodes.Remove (node);

                string val = node.MaxMem + "mb.";
                if (timingUsed) {
                    val = node.TimeTakenMs + "ms, " + val;
                } else {
                    // Shown as min/average/max, for example "48/59/61fps, 120mb.".
                    val = node.minFps.ToString ("0") + "/" + (node.AverageFps).ToString ("0") + "/" + node.maxFps.ToString ("0") + "fps, " + val;
                }

                this.SetText (name + ": " + val);
            }
        }

        private SwitchableFpsRecorder fpsRecorder;

        private string text;
        public virtual void SetText (String t)
        {
            text = t;
        }

        private string currentTimer;
        private string currentMarker;

        /// <summary>
        /// Pass markers are never started or ended and have no timing flag; they only split the
        /// report into sections. An empty name skips the profiler sample but still adds the marker.
        /// </summary>
        protected virtual void AddPassMarker (String t)
        {
            if (!String.IsNullOrEmpty (t)) {
                Profiler.BeginSample ("@PerformanceTester." + t);
                Profiler.EndSample ();
            }

            var node = new PerformancePoint (t){ IsPassMarker = true };
            this.performanceNodes.Add (node);

            this.SetText (t);
        }
        public virtual Coroutine MeasureFps (String name, float time = 5)
        {
            return this.StartCoroutine( this.MeasureFpsCoroutine (name, time));
        }
        /// <summary>
        /// Opens a timer for the given seconds of scaled game time, then closes it with timingUsed
        /// false, so the report lists its FPS figures instead of its duration.
        /// </summary>
        private CoroutineUnit MeasureFpsCoroutine (String name, float time = 5)
        {
            this.StartTimer (name);
            yield return new WaitForSeconds (time);
            this.EndTimer (name, false);
        }
        void HandleFpsUpdated (float fps)
        {
            for (int i = 0, n = activeNodes.Count; i < n; i++) {
                activeNodes [i].RecordFps (fps);
            }
        }

        /// <summary>
        /// Truncated to whole megabytes.
        /// </summary>
        private static int GetMem ()
        {
            return (int)(Profiler.GetTotalAllocatedMemory () / 1024 / 1024);
        }

        protected string GenerateReportString ()
        {
            StringBuilder builder = new StringBuilder ();

            var extra = new Dictionary<string, string> {
                { "Date", DateTime.Now.ToString () },
                { "deviceModel", SystemInfo.deviceModel },
                { "deviceName", SystemInfo.deviceName },
                { "systemMemorySize", SystemInfo.systemMemorySize.ToString () },
                { "graphicsMemorySize", SystemInfo.graphicsMemorySize.ToString () },
                { "graphicsDeviceVersion", SystemInfo.graphicsDeviceVersion },
            };
            this.PopulateEmailReport (extra);

            builder.AppendLine ();
            foreach (KeyValuePair<string, string> kvp in extra) {
                builder.AppendFormat ("{0}{1}{2}\n", kvp.Key, SEPARATOR, kvp.Value);
            }
            builder.AppendLine ();

            // Make forms.
            var sections = new List<List<PerformancePoint>> ();

            // Splits the node list at each pass marker after the current start. With [TestSuite,
            // A, M1, B] where M1 is a marker, the sections are [TestSuite, A] and [M1, B].
            // FindIndex returns -1 when no marker follows, which ends the loop.
            int index = 0;
            while (index < this.performanceNodes.Count) {
                int next = this.performanceNodes.FindIndex (index + 1, p => p.IsPassMarker);
                if (next > index) {
                    sections.Add (this.performanceNodes.GetRange (index, next - index));
                    index = next;
                } else {
                    sections.Add (this.performanceNodes.GetRange (index, this.performanceNodes.Count - index));
                    break;
                }
            }
            foreach (var section in sections) {
                // A leading marker becomes the section heading and is removed, so the per-node
                // lines below skip it.
                if (section.Count > 0 && section[0].IsPassMarker) {
                    builder.AppendLine (section[0].Name);
                    section.RemoveAt (0);
                }

                // Each section is written in four groups: durations of timing nodes, FPS triples
                // of FPS nodes, then memory and UI-draw counts for every node.
                foreach (var n in section) {
                    if (n.TimingUsed) {
                        builder.AppendLine (n.Name + ":ms" + SEPARATOR + n.TimeTakenMs);
                    }
                }
                foreach (var n in section) {
                    if (!n.TimingUsed) {
                        builder.AppendLine (n.Name + ":minfps" + SEPARATOR + n.minFps.ToString ("0.0"));
                        builder.AppendLine (n.Name + ":fps" + SEPARATOR + n.AverageFps.ToString ("0.0"));
                        builder.AppendLine (n.Name + ":maxfps" + SEPARATOR + n.maxFps.ToString ("0.0"));
                    }
                }
                foreach (var n in section) {
                    builder.AppendLine (n.Name + ":mb" + SEPARATOR + n.MaxMem.ToString ());
                }
                foreach (var n in section) {
                    builder.AppendLine (n.Name + ":ui" + SEPARATOR + n.UIDraws.ToString ());
                }
            }

            builder.AppendLine ();
            builder.AppendLine (LoadTimeProfiler.GetLoadTimesReport (true));
            builder.AppendLine ("END OF REPORT. Have a good day!");
            return builder.ToString ();
        }

        protected virtual void SendReport (string report)
        {
            UnityEngine.Debug.Log (report);
            if (SendEmailReport) {
                // EscapeURL encodes spaces as '+', which a mailto body would show literally, so
                // each '+' is replaced with %20.
                Application.OpenURL ("mailto:?&body=" + WWW.EscapeURL (report).Replace ("+", "%20"));
            }
        }

        /// <summary>
        /// Emits a zero-length profiler sample named after the current timer every frame, so the
        /// timer shows up in captures.
        /// </summary>
        private void Update()
        {
            if (this.currentTimer != null)
            {
                Profiler.BeginSample ("$PerformanceTester." + currentTimer);
                Profiler.EndSample ();
            }
        }
    }
}
