// Stand-in for UnityEngine (outside code): a named object in the in-memory scene, holding a
// Transform and the components added to it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] readonly Transform ownTransform;
        [NonSerialized] internal bool activeSelfFlag = true;
        /// <summary>Set by DontDestroyOnLoad on a root: kept through Application.LoadLevel.</summary>
        [NonSerialized] internal bool keptOnLoad;
        /// <summary>Part of a prefab loaded by Resources.Load: out of the scene and never active
        /// in it (Instantiate makes the live copy).</summary>
        [NonSerialized] internal bool isPrefabAsset;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.owner = this;
            components.Add(ownTransform);
            SceneRegistry.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var type in components) { AddComponent(type); }
        }

        public Transform transform { get { return ownTransform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfFlag; } }

        /// <summary>Active itself and under active parents.</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (isDestroyed || !activeSelfFlag || isPrefabAsset) { return false; }
                Transform parent = ownTransform.parentTransform;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            SceneRegistry.SetActive(this, value);
        }

        /// <summary>
        /// This is a plain string comparison, so a tag that was never defined just gives false in
        /// this stub, whereas Unity reports an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string otherTag) { return tag == otherTag; }

        public T AddComponent<T>() where T : Component
        {
            return (T)SceneRegistry.AddComponent(this, typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return SceneRegistry.AddComponent(this, componentType);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (!c.isDestroyed && type.IsInstanceOfType(c)) { return c; }
            }
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(string type)
        {
            foreach (var c in components)
            {
                if (!c.isDestroyed && c.GetType().Name == type) { return c; }
            }
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            AppendComponents(type, list);
            return list.ToArray();
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in GetComponents(typeof(T))) { list.Add((T)(object)c); }
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        internal void AppendComponents(Type type, List<Component> list)
        {
            foreach (var c in components)
            {
                if (!c.isDestroyed && type.IsInstanceOfType(c)) { list.Add(c); }
            }
        }

        /// <summary>This object's component, else the first in its children, depth first; only
        /// active objects unless includeInactive.</summary>
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (includeInactive || activeInHierarchy)
            {
                var c = GetComponent(type);
                if (c != null) { return c; }
            }
            foreach (var child in ownTransform.children)
            {
                var c = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) { return c; }
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            AppendComponentsInChildren(type, includeInactive, list);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var c in GetComponentsInChildren(typeof(T), includeInactive)) { list.Add((T)(object)c); }
            return list.ToArray();
        }

        void AppendComponentsInChildren(Type type, bool includeInactive, List<Component> list)
        {
            if (includeInactive || activeInHierarchy) { AppendComponents(type, list); }
            foreach (var child in ownTransform.children)
            {
                child.gameObject.AppendComponentsInChildren(type, includeInactive, list);
            }
        }

        /// <summary>This object's component, else the nearest parent's.</summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = ownTransform; t != null; t = t.parentTransform)
            {
                if (!t.gameObject.activeInHierarchy) { continue; }
                var c = t.gameObject.GetComponent(type);
                if (c != null) { return c; }
            }
            return null;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            for (Transform t = ownTransform; t != null; t = t.parentTransform)
            {
                if (includeInactive || t.gameObject.activeInHierarchy) { t.gameObject.AppendComponents(type, list); }
            }
            return list.ToArray();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var c in GetComponentsInParent(typeof(T), includeInactive)) { list.Add((T)(object)c); }
            return list.ToArray();
        }

        /// <summary>Calls the named method (with the parameter if it takes one) on every
        /// MonoBehaviour of this object and its active children that has it.</summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var go in SubtreeOf(this))
            {
                if (go.activeInHierarchy) { received |= MessageTable.SendByName(go, methodName, parameter); }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        static List<GameObject> SubtreeOf(GameObject root)
        {
            var all = new List<GameObject> { root };
            for (int i = 0; i < all.Count; i++)
            {
                foreach (var child in all[i].ownTransform.children) { all.Add(child.gameObject); }
            }
            return all;
        }

        /// <summary>An active object by name, or by a path of names ("a/b"; a leading "/" means a
        /// root object).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) { return null; }
            bool fromRoot = name.StartsWith("/");
            string path = fromRoot ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (var go in SceneRegistry.Live())
            {
                if (go.name != first || !go.activeInHierarchy) { continue; }
                if (fromRoot && go.transform.parentTransform != null) { continue; }
                if (slash < 0) { return go; }
                var found = go.transform.Find(path.Substring(slash + 1));
                if (found != null && found.gameObject.activeInHierarchy) { return found.gameObject; }
            }
            return null;
        }
    }
}
