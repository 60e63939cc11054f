// Stand-in for UnityEngine (outside code): the cache of downloaded asset bundles, by URL and
// version, kept for the run.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        static readonly HashSet<string> kept = new HashSet<string>();

        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;

        public static bool IsVersionCached(string url, Hash128 hash)
        {
            lock (kept) { return kept.Contains(url + "#" + hash); }
        }

        internal static void Keep(string url, Hash128 hash)
        {
            lock (kept) { kept.Add(url + "#" + hash); }
        }
    }
}
