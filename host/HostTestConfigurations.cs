using System.Collections.Generic;
using com.torvinex.profiler;

/// <summary>The test configurations the host offers: the idle frame-rate pass.</summary>
public class HostTestConfigurations : SAAppPerformanceTester.IConfigurationProvider
{
    public const string Idle = "Idle";

    public ICollection<string> GetConfigurations()
    {
        return new List<string> { Idle };
    }
}
