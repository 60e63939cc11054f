/*
 * Collects named timing and memory samples in a static table keyed by name. A start call creates
 * or reuses the record for a name and stamps the current time and allocated memory. The matching
 * end call folds the elapsed milliseconds and memory into running first, max, total and count
 * figures. Each completed sample is also sent to the Unity profiler as a "LoadTimeSample" message,
 * and, if the record was started through the analytics entry point, to an optional delegate.
 * GetLoadTimesReport renders every record as text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace com.torvinex.profiler
{
    public class LoadTimeProfiler
    {
        private const string SEPARATOR = "\t";

        /// <summary>
        /// Null until the first read. The getter then loads the persisted preference once and
        /// serves the cached value afterwards, while the setter updates both the cache and the
        /// preference.
        /// </summary>
        private static bool? deepProfilingEnabled;
        public static bool DeepProfilingEnabled
        {
            get
            {
                if (!deepProfilingEnabled.HasValue) {
                    deepProfilingEnabled = PlayerPrefs.GetInt ("com.torvinex.profiler.LoadTimeProfiler.DeepProfilingEnabled", 0) == 1;
                }
                return deepProfilingEnabled.Value;
            }
            set {
                deepProfilingEnabled = value;
                PlayerPrefs.SetInt ("com.torvinex.profiler.LoadTimeProfiler.DeepProfilingEnabled", value ? 1 : 0);
            }
        }

        /// <summary>
        /// Aggregates one name across all its start/end pairs. A Start while a sample is already in
        /// progress, and an End without a Start, are both ignored, so only non-overlapping pairs
        /// are counted.
        /// </summary>
        private class PerformanceRecord
        {
            public string Name;
            public DateTime StartTime;

            public float FirstTimeTaken;
            public float MaxTimeTaken;
            /// <summary>
            /// Holds the absolute number of allocated bytes at the end of the first completed
            /// sample, not a difference; the report prints it in MB.
            /// </summary>
            public float FirstTimeMem;
            public float TotalTimeTaken;
            public float MaxMem;
            public float MaxMemIncrease;

            public int Count;

            public StackTrace StackTrace;

            public bool SendToAnalytics;

            private float startMem;
            private bool inprogress = false;
            public PerformanceRecord (string name)
            {
                this.Name = name;
                // Skips three frames: with the call chain shown (this constructor, StartRecord,
                // then a Start*Record method), the trace begins at the code that asked for the
                // record. It is captured only once, when the name is first seen.
                this.StackTrace = new StackTrace (3);
            }
            public void Start ()
            {
                if (inprogress)
                    return;

                inprogress = true;
                this.StartTime = DateTime.Now;
                this.startMem = UnityEngine.Profiler.GetTotalAllocatedMemory ();
            }
            public void End ()
            {
                if (!inprogress)
                    return;

                inprogress = false;

                float duration = (float)(DateTime.Now - StartTime).TotalMilliseconds;
                uint memory = UnityEngine.Profiler.GetTotalAllocatedMemory ();

                // Count is still zero only on the first completed sample, so the First* fields are
                // written once per record until the table is cleared.
                if (Count == 0) {
                    this.FirstTimeTaken = duration;
                    this.FirstTimeMem = memory;
                }
                // Can be negative if memory was freed during the sample; Mathf.Max then leaves
                // MaxMemIncrease at its earlier value, which starts at 0.
                float memDif = memory - startMem;
                this.MaxMem = Mathf.Max (this.MaxMem, memory);
                this.MaxTimeTaken = Mathf.Max (this.MaxTimeTaken, duration);
                this.MaxMemIncrease = Mathf.Max (this.MaxMemIncrease, memDif);
                this.TotalTimeTaken += duration;
                this.Count++;

                // Dispatch to Native Profiler
                var type = "LoadTimeSample";
                var data = new Dictionary<string, object> ();
                data.Add ("name", Name);
                data.Add ("duration", duration);
                ProfilerMessageDispatcher.Dispatch (type, data);

                // The flag is never reset on a record, so once it is set, every later end of that
                // name reports to the delegate, including ends reached through EndDebugRecord.
                if (SendToAnalytics && AnalyticsDelegate != null)
                {
                    AnalyticsDelegate (Name, duration);
                }
            }
        }

        /// <summary>
        /// Shared by all entry points; a name keeps one record until ClearRecords drops every
        /// record.
        /// </summary>
        private static Dictionary<string, PerformanceRecord> NameToRecord = new Dictionary<string, PerformanceRecord>();

        public static Action<string, float> AnalyticsDelegate;

        private static Thread mainThread;

        /// <summary>
        /// Whichever thread first touches the class is treated as the main thread by the debug
        /// entry points.
        /// </summary>
        static LoadTimeProfiler() 
        {
            mainThread = Thread.CurrentThread;
        }

        /// <summary>
        /// When firstTimeOnly is set and a record already exists, StartRecord returns null, so
        /// nothing is started and the flag is left as it was.
        /// </summary>
        public static void StartAnalyticRecord (string name, bool firstTimeOnly = false)
        {
            var record = StartRecord (name, firstTimeOnly);
            if (record != null)
            {
                record.SendToAnalytics = true;
            }
        }
        public static void EndAnalyticRecord (string name)
        {
            if (NameToRecord.ContainsKey (name)) {
                NameToRecord [name].End ();
            }
        }

        public static void StartDebugRecord (string name, bool firstTimeOnly = false)
        {
            // Only record times on main thread.
            if (Thread.CurrentThread != mainThread)
                return;
            
            StartRecord (name, firstTimeOnly);
        }

        public static void EndDebugRecord (string name, bool firstTimeOnly = false)
        {
            // Only record times on main thread
            if (Thread.CurrentThread != mainThread)
                return;

            PerformanceRecord p;
            if (NameToRecord.TryGetValue (name, out p)) {
                p.End ();
            }
        }

        /// <summary>
        /// Returns the started record, or null only when firstTimeOnly is set and the name already
        /// has a record, even one that never completed.
        /// </summary>
        private static PerformanceRecord StartRecord (string name, bool firstTimeOnly)
        {
            PerformanceRecord p = null;
            if (NameToRecord.ContainsKey (name)) {
                if (firstTimeOnly)
                    return null;
                p = NameToRecord [name];
            } else {
                p = new PerformanceRecord (name);
                NameToRecord [name] = p;
            }

            p.Start ();

            return p;
        }

        public static void ClearRecords ()
        {
            NameToRecord.Clear ();
        }

        /// <summary>
        /// The footer's total is the sum of every record's TotalTimeTaken. Its memory figure is the
        /// largest MaxMem across all records, converted from bytes to MB.
        /// </summary>
        public static string GetLoadTimesReport (bool tabbed = false)
        {
            StringBuilder sb = new StringBuilder ();

            float totalLoadTime = 0;
            float maxMem = 0;

            if (tabbed)
            {
                sb.AppendLine ("GetLoadTimesReport\tmax\ttotal\taverage\tcount\tmem\tstack");
            }
            else
            {
                sb.AppendLine ("GetLoadTimesReport START");
            }
            foreach (var kvp in NameToRecord)
            {
                var val = kvp.Value;
                var key = val.Name;
                // Keeps only the part after the last slash, so "Scenes/Main/Load" becomes "Load".
                // A slash at index 0 is kept, because the test is > 0.
                int lastIndexOf = key.LastIndexOf ("/");
                if (lastIndexOf > 0)
                {
                    key = key.Substring(lastIndexOf + 1);
                }

                // A record that was started but never ended has Count 0 and a total of 0, so this
                // is 0/0 in float arithmetic and gives NaN rather than an exception.
                float average = val.TotalTimeTaken / val.Count;
                string callstack = "";
                if (val.StackTrace != null)
                {
                // Each frame is rendered as DeclaringType:Method followed by a pipe.
                for (int i = 0; i < val.StackTrace.FrameCount; i++)
                    {
                        var methodInfo = val.StackTrace.GetFrame (i).GetMethod ();
                        callstack += methodInfo.DeclaringType.Name + ":" + methodInfo.Name + "|";
                    }
                }
                // Converts bytes to megabytes with one decimal: 52428800 bytes gives 50.0.
                var mem = (val.FirstTimeMem / 1024 / 1024).ToString ("0.0");
                if (tabbed)
                {
                    sb.AppendLine (key + SEPARATOR +
                        Mathf.Round(val.MaxTimeTaken) + SEPARATOR +
                        Mathf.Round(val.TotalTimeTaken) + SEPARATOR +
                        Mathf.Round(average) + SEPARATOR +
                        val.Count + SEPARATOR +
                        mem + SEPARATOR +
                        callstack);
                }
                else
                {
                    sb.AppendLine (key + " -> " +
                        Mathf.Round(val.MaxTimeTaken) + "ms  |  total:" +
                        Mathf.Round(val.TotalTimeTaken) + " | " +
                        Mathf.Round(average) + val.Count +
                        " | mem:" + mem + "MB | " +
                        callstack);
                }

                totalLoadTime += val.TotalTimeTaken;
                maxMem = Mathf.Max (maxMem, val.MaxMem);
            }
            string maxMemString = (maxMem / 1024 / 1024).ToString ("0.0");
            if (tabbed)
            {
                sb.AppendLine ("Total load time" + SEPARATOR + (totalLoadTime).ToString ("0"));
                sb.AppendLine ("Max mem" + SEPARATOR + maxMemString);
            }
            else
            {
                sb.AppendLine ("GetLoadTimesReport ENDED. total load time: " + (totalLoadTime).ToString ("0") + "ms. maxMem: " + maxMemString + "MB.");
            }
            return sb.ToString ();
        }
    }
}
