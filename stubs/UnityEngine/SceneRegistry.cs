// Stand-in for UnityEngine (outside code): the in-memory scene. It keeps every live GameObject
// and MonoBehaviour, adds components, and sends the messages that activation, deactivation and
// destruction bring.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class SceneRegistry
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        public static void Register(GameObject go) { gameObjects.Add(go); }

        /// <summary>Takes a prefab asset's object out of the scene.</summary>
        public static void Unregister(GameObject go) { gameObjects.Remove(go); }

        public static IEnumerable<GameObject> Live()
        {
            foreach (var go in gameObjects.ToArray())
            {
                if (!go.isDestroyed) { yield return go; }
            }
        }

        /// <summary>A copy of the live behaviours, in the order they were added.</summary>
        public static MonoBehaviour[] Behaviours()
        {
            behaviours.RemoveAll(b => b.isDestroyed);
            return behaviours.ToArray();
        }

        public static Component AddComponent(GameObject go, Type type)
        {
            if (go.isDestroyed) { throw new MissingReferenceException("The GameObject has been destroyed."); }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + type + " is not a component type that can be added.");
                return null;
            }
            if (type == typeof(Transform)) { return go.transform; }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && go.GetComponent(needed) == null) { AddComponent(go, needed); }
                }
            }
            var component = Create(go, type);
            Activate(component);
            return component;
        }

        /// <summary>Makes the component and attaches it, with no message sent yet.</summary>
        public static Component Create(GameObject go, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = go;
            go.components.Add(component);
            var behaviour = component as MonoBehaviour;
            if (behaviour != null) { behaviours.Add(behaviour); }
            return component;
        }

        /// <summary>Awake and OnEnable, if the GameObject is active.</summary>
        public static void Activate(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour == null || behaviour.isDestroyed || !component.owner.activeInHierarchy) { return; }
            if (!behaviour.awakened)
            {
                behaviour.awakened = true;
                MessageTable.Send(behaviour, Message.Awake);
            }
            if (behaviour.enabled && !behaviour.isDestroyed && component.owner.activeInHierarchy)
            {
                MessageTable.Send(behaviour, Message.OnEnable);
            }
        }

        public static void SetActive(GameObject go, bool value)
        {
            if (go.isDestroyed) { return; }
            bool before = go.activeInHierarchy;
            go.activeSelfFlag = value;
            if (go.activeInHierarchy != before) { ActivationChanged(go, !before); }
        }

        /// <summary>Sends the messages for a subtree whose activeInHierarchy just became nowActive;
        /// children inactive by themselves are skipped.</summary>
        public static void ActivationChanged(GameObject go, bool nowActive)
        {
            // Children given to the object by its own messages (an Awake that adds one) had theirs
            // when they were made, so only the children it had already are visited.
            var children = go.transform.children.ToArray();
            foreach (var component in go.components.ToArray())
            {
                if (go.activeInHierarchy != nowActive) { return; }
                if (nowActive)
                {
                    Activate(component);
                }
                else
                {
                    var behaviour = component as MonoBehaviour;
                    if (behaviour == null || behaviour.isDestroyed) { continue; }
                    EngineLoop.StopCoroutines(behaviour, c => true);
                    if (behaviour.awakened && behaviour.enabled) { MessageTable.Send(behaviour, Message.OnDisable); }
                }
            }
            foreach (var child in children)
            {
                if (child.gameObject.activeSelf && !child.gameObject.isDestroyed) { ActivationChanged(child.gameObject, nowActive); }
            }
        }

        /// <summary>Destroys now: OnDisable then OnDestroy through the subtree, then unlinks it.</summary>
        public static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed) { return; }
            var go = obj as GameObject;
            if (go != null)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                var wasActive = all.FindAll(g => g.activeInHierarchy);
                foreach (var g in wasActive)
                {
                    foreach (var c in g.components.ToArray())
                    {
                        var behaviour = c as MonoBehaviour;
                        if (behaviour == null || behaviour.isDestroyed) { continue; }
                        EngineLoop.StopCoroutines(behaviour, x => true);
                        if (behaviour.awakened && behaviour.enabled) { MessageTable.Send(behaviour, Message.OnDisable); }
                    }
                }
                foreach (var g in all)
                {
                    foreach (var c in g.components.ToArray()) { SendDestroy(c); }
                }
                foreach (var g in all)
                {
                    foreach (var c in g.components) { c.isDestroyed = true; }
                    g.isDestroyed = true;
                }
                go.transform.Unlink();
                gameObjects.RemoveAll(g => g.isDestroyed);
                return;
            }
            var component = obj as Component;
            if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the Transform component of a GameObject is not permitted; destroy the GameObject.");
                    return;
                }
                var behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    EngineLoop.StopCoroutines(behaviour, c => true);
                    if (behaviour.awakened && behaviour.enabled && component.owner.activeInHierarchy)
                    {
                        MessageTable.Send(behaviour, Message.OnDisable);
                    }
                }
                SendDestroy(component);
                component.isDestroyed = true;
                // Nothing here protects a component that another component on the GameObject needs
                // through RequireComponent. Unity refuses to destroy such a component and logs an
                // error.
                component.owner.components.Remove(component);
                return;
            }
            obj.isDestroyed = true;
        }

        static void SendDestroy(Component c)
        {
            var behaviour = c as MonoBehaviour;
            if (behaviour == null || behaviour.isDestroyed) { return; }
            EngineLoop.StopCoroutines(behaviour, x => true);
            if (behaviour.awakened) { MessageTable.Send(behaviour, Message.OnDestroy); }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go.transform.children) { Collect(child.gameObject, all); }
        }

        /// <summary>Active scene objects (not DontSave) of the type, or holding a component of it.</summary>
        public static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in Live())
            {
                if (!go.activeInHierarchy || (go.hideFlags & HideFlags.DontSave) != 0) { continue; }
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.components.ToArray())
                {
                    if (!c.isDestroyed && type.IsInstanceOfType(c)) { yield return c; }
                }
            }
        }

        /// <summary>The level change: every root not kept is destroyed.</summary>
        public static void UnloadLevel()
        {
            foreach (var go in Live())
            {
                if (go.transform.parentTransform != null || go.keptOnLoad || (go.hideFlags & HideFlags.DontSave) != 0) { continue; }
                DestroyNow(go);
            }
        }

        public static void DestroyAll()
        {
            foreach (var go in Live())
            {
                if (go.transform.parentTransform == null) { DestroyNow(go); }
            }
            gameObjects.Clear();
            behaviours.Clear();
        }
    }
}
