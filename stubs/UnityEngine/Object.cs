// Stand-in for UnityEngine (outside code): the base of every engine object, with Unity's
// "== null" for destroyed objects, Instantiate, Destroy and DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId = 1;

        [NonSerialized] string objectName = "";
        [NonSerialized] internal bool isDestroyed;
        [NonSerialized] internal bool destroyPending;
        [NonSerialized] int instanceId = nextInstanceId++;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return instanceId; }

        /// <summary>A field-for-field copy with its own identity (Instantiate of an asset).</summary>
        internal Object CloneObject()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = nextInstanceId++;
            copy.isDestroyed = false;
            copy.destroyPending = false;
            return copy;
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>
        /// Equals is bare reference identity here, so a destroyed object does not Equals null.
        /// Unity's Equals compares the way its == does.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.isDestroyed; }

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) { return xNull && yNull; }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static Object Instantiate(Object original)
        {
            return ObjectCloner.Clone(original, null, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return ObjectCloner.Clone(original, position, rotation, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return ObjectCloner.Clone(original, null, null, parent);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCloner.Clone(original, null, null, null);
        }

        /// <summary>Destroys the object at the end of this frame, or after t seconds.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) { return; }
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (IsNull(obj)) { return; }
            // allowDestroyingAssets is never read here. Unity refuses to destroy an asset unless
            // it is true.
            SceneRegistry.DestroyNow(obj);
        }

        /// <summary>Keeps the object (a GameObject or a component's GameObject, by its root) through Application.LoadLevel.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) { return; }
            GameObject go = target as GameObject;
            if (go == null && target is Component) { go = ((Component)target).gameObject; }
            // A child object, or a component on one, marks its root as kept here. Unity keeps only
            // root objects this way and warns for any other.
            if (go != null) { go.transform.root.gameObject.keptOnLoad = true; }
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in SceneRegistry.FindObjects(type)) { return o; }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return new List<Object>(SceneRegistry.FindObjects(type)).ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in SceneRegistry.FindObjects(typeof(T))) { list.Add((T)o); }
            return list.ToArray();
        }
    }
}
