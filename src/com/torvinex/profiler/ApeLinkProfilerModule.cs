/*
 * Registers the profiler's remote commands with the link host and describes their views. Load
 * passes six command objects to the supplied registration callback. GetViews returns descriptors
 * that pair three of those command IDs with the same script path. The view IDs have to match the
 * strings the commands return from GetID. The start, stop and configuration-listing commands get
 * no view descriptor.
 */
using System.Collections.Generic;
using System;
using com.torvinex.apelink;

namespace com.torvinex.profiler
{
    public class ApeLinkProfilerModule : IApeLinkModule
    {
        public void Load (Action<IApeLinkCommand> registerCommand)
        {
            registerCommand (new GetLoadTimeReportCommand());
            registerCommand (new ToggleLoadTimeProfilingCommand());
            registerCommand (new ClearLoadTimeReportCommand());
            registerCommand (new ListTestConfigurationsCommand());
            registerCommand (new StartPerformanceTestCommand());
            registerCommand (new StopPerformanceTestCommand());
        }
        public IEnumerable<ApeLinkViewDescriptor> GetViews ()
        {
            return new ApeLinkViewDescriptor []
            {
                new ApeLinkViewDescriptor {
                    id = "LoadTimes/GetReport",
                    data = "views/noSidePanel.js"
                },
                new ApeLinkViewDescriptor {
                    id = "LoadTimes/Toggle",
                    data = "views/noSidePanel.js"
                },
                new ApeLinkViewDescriptor {
                    id = "LoadTimes/ClearReport",
                    data = "views/noSidePanel.js"
                },
            };
        }
    }
}
