// Stand-in for UnityEngine (outside code): the profiler under its newer namespace; the same
// samples as UnityEngine.Profiler.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name) { UnityEngine.Profiler.BeginSample(name); }

        public static void EndSample() { UnityEngine.Profiler.EndSample(); }
    }
}
