// Stand-in for UnityEngine (outside code): a component that can be enabled and disabled.
using System;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [NonSerialized] bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) { return; }
                isEnabled = value;
                OnEnabledChanged();
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && owner != null && owner.activeInHierarchy; } }

        /// <summary>Sets enabled without the OnEnable/OnDisable messages (for Instantiate).</summary>
        internal void SetEnabledQuietly(bool value) { isEnabled = value; }

        internal virtual void OnEnabledChanged() { }
    }
}
