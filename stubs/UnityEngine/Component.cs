// Stand-in for UnityEngine (outside code): something attached to a GameObject; the look-ups
// forward to the GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner == null ? null : owner.transform; } }

        public override string name
        {
            get { return owner == null ? base.name : owner.name; }
            set { if (owner == null) { base.name = value; } else { owner.name = value; } }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        /// <summary>
        /// Any string is compared here, even a tag that is not defined, which Unity reports as an
        /// error.
        /// </summary>
        public bool CompareTag(string otherTag) { return owner.tag == otherTag; }

        public Component GetComponent(Type type) { return owner.GetComponent(type); }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public Component GetComponent(string type) { return owner.GetComponent(type); }

        public Component[] GetComponents(Type type) { return owner.GetComponents(type); }

        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

        public void GetComponents<T>(List<T> results) { owner.GetComponents(results); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return owner.GetComponentInChildren(type, includeInactive); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return owner.GetComponentsInChildren(type, includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

        public Component GetComponentInParent(Type type) { return owner.GetComponentInParent(type); }

        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) { return owner.GetComponentsInParent(type, includeInactive); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return owner.GetComponentsInParent<T>(includeInactive); }
    }
}
