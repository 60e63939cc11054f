/*
 * A command that answers its response callback with LoadTimeProfiler's report, passing true to
 * select the tab-separated layout.
 */
using com.torvinex.apelink;
using System;

namespace com.torvinex.profiler
{
    public class GetLoadTimeReportCommand : ApeLinkCommandNoInput<string>
    {
        public override string GetID()
        {
            return "LoadTimes/GetReport";
        }
        protected override void Execute (Action<string> onResponse)
        {
            onResponse (LoadTimeProfiler.GetLoadTimesReport (true));
        }
    }
}
