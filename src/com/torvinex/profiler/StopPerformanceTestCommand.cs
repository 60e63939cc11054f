/*
 * A command that asks SAAppPerformanceTester to end the current test. It replies true even when no
 * test was running, in which case Stop only logs a warning.
 */
using System;
using com.torvinex.apelink;

namespace com.torvinex.profiler
{
    public class StopPerformanceTestCommand : ApeLinkCommandNoInput<bool>
    {
        public override string GetID()
        {
            return "StopPerformanceTest";
        }
        protected override void Execute(Action<bool> callback)
        {
            SAAppPerformanceTester.Stop ();
            callback (true);
        }
    }
}
