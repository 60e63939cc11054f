using System.Collections;
using com.torvinex.profiler;

/// <summary>
/// The performance test that the host's console runs: one pass that measures the frame rate for
/// a few seconds under the chosen configuration.
/// </summary>
public class HostPerformanceTester : SAAppPerformanceTester
{
    protected override IEnumerator StartTestSequence()
    {
        AddPassMarker(Configuration ?? HostTestConfigurations.Idle);
        yield return MeasureFps("Idle", 5f);
    }
}
