// Stand-in for UnityEngine (outside code): the profiler's named samples (kept on a stack, no
// capture) and the allocated-memory figure, read from the .NET heap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Profiler
    {
        [ThreadStatic] static Stack<string> openSamples;

        public static bool enabled { get; set; }

        public static void BeginSample(string name)
        {
            if (openSamples == null) { openSamples = new Stack<string>(); }
            openSamples.Push(name);
        }

        public static void BeginSample(string name, Object targetObject) { BeginSample(name); }

        public static void EndSample()
        {
            if (openSamples != null && openSamples.Count > 0) { openSamples.Pop(); }
        }

        /// <summary>Bytes in use on the managed heap.</summary>
        public static uint GetTotalAllocatedMemory()
        {
            long bytes = GC.GetTotalMemory(false);
            return bytes > uint.MaxValue ? uint.MaxValue : (uint)bytes;
        }
    }
}
