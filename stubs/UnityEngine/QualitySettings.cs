// Stand-in for UnityEngine (outside code): render quality settings, kept; nothing is rendered.
namespace UnityEngine
{
    public static class QualitySettings
    {
        static int level;

        public static float shadowDistance { get; set; } = 150f;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }
    }
}
