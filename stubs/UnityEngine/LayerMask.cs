// Stand-in for UnityEngine (outside code): layer names and masks. The layers are project
// settings: the built-in ones are known, and a new name takes the next free user layer (8-31).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> names = new List<string>(new string[32]);

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        internal static int NameToLayer(string layerName)
        {
            lock (names)
            {
                int layer = names.IndexOf(layerName);
                if (layer >= 0 || string.IsNullOrEmpty(layerName)) { return layer; }
                for (int i = 8; i < 32; i++)
                {
                    if (names[i] == null) { names[i] = layerName; return i; }
                }
                return -1;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) { mask |= 1 << layer; }
            }
            return mask;
        }
    }
}
