/*
 * A command that flips LoadTimeProfiler's persisted deep-profiling flag and replies "Enabled" or
 * "Disabled", reading the flag back after the write.
 */
using System;
using com.torvinex.apelink;

namespace com.torvinex.profiler
{
    public class ToggleLoadTimeProfilingCommand : ApeLinkCommandNoInput<string>
    {
        public override string GetID()
        {
            return "LoadTimes/Toggle";
        }
        protected override void Execute (Action<string> onResponse)
        {
            LoadTimeProfiler.DeepProfilingEnabled = !LoadTimeProfiler.DeepProfilingEnabled;
            onResponse (LoadTimeProfiler.DeepProfilingEnabled ? "Enabled" : "Disabled");
        }
    }
}
