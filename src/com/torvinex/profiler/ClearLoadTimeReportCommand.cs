/*
 * A command with no input or output that discards every accumulated record in LoadTimeProfiler
 * when it runs.
 */
using com.torvinex.apelink;

namespace com.torvinex.profiler
{
    public class ClearLoadTimeReportCommand : ApeLinkCommandNoInputOutput
    {
        public override string GetID()
        {
            return "LoadTimes/ClearReport";
        }
        protected override void Execute()
        {
            LoadTimeProfiler.ClearRecords ();
        }
    }
}
