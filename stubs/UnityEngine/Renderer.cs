// Stand-in for UnityEngine (outside code): what draws a GameObject. It keeps its materials and
// draws nothing. As in Unity, reading material gives this renderer its own copy of the shared one.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>
        /// A plain flag in this stub: in Unity, turning a renderer off stops it being drawn, but
        /// here nothing is drawn either way.
        /// </summary>
        public bool enabled = true;
        Material[] shared = new Material[0];
        bool[] owned = new bool[0];

        public Material sharedMaterial
        {
            get { return shared.Length == 0 ? null : shared[0]; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set
            {
                shared = value == null ? new Material[0] : (Material[])value.Clone();
                owned = new bool[shared.Length];
            }
        }

        public Material material
        {
            get { return shared.Length == 0 ? null : Own(0); }
            set { sharedMaterial = value; if (owned.Length > 0) { owned[0] = true; } }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++) { Own(i); }
                return (Material[])shared.Clone();
            }
            set
            {
                sharedMaterials = value;
                for (int i = 0; i < owned.Length; i++) { owned[i] = true; }
            }
        }

        Material Own(int index)
        {
            if (!owned[index] && shared[index] != null)
            {
                var copy = new Material(shared[index]);
                copy.name = shared[index].name + " (Instance)";
                shared[index] = copy;
            }
            owned[index] = true;
            return shared[index];
        }
    }
}
