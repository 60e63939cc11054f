// Stand-in for UnityEngine (outside code): the copy behind Object.Instantiate. A GameObject is
// copied with its components and children; component fields are copied as Unity serialises them
// (public or [SerializeField], arrays, lists and [Serializable] classes copied deep), and
// references into the copied hierarchy point at the copies. The stand-ins' own components copy
// all their fields. ISerializationCallbackReceiver hears of the copy, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly standIns = typeof(ObjectCloner).Assembly;
        static readonly object Skip = new object();

        public static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null) { throw new ArgumentException("The Object you want to instantiate is null."); }
            var sourceGo = original as GameObject;
            if (sourceGo == null && original is Component) { sourceGo = ((Component)original).gameObject; }
            if (sourceGo == null)
            {
                Object copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(sourceGo, parent, map);
            root.name = sourceGo.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
            {
                if (!(pair.Key is Component) || pair.Key is Transform) { continue; }
                var receiver = pair.Key as ISerializationCallbackReceiver;
                if (receiver != null) { receiver.OnBeforeSerialize(); }
                CopyFields(pair.Key, pair.Value, map, 0);
                receiver = pair.Value as ISerializationCallbackReceiver;
                if (receiver != null) { receiver.OnAfterDeserialize(); }
            }
            if (parent == null)
            {
                root.transform.localPosition = sourceGo.transform.position;
                root.transform.localRotation = sourceGo.transform.rotation;
            }
            if (position.HasValue) { root.transform.position = position.Value; }
            if (rotation.HasValue) { root.transform.rotation = rotation.Value; }

            if (root.activeInHierarchy) { SceneRegistry.ActivationChanged(root, true); }
            return original is Component ? (Object)map[original] : root;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            go.activeSelfFlag = source.activeSelfFlag;
            go.tag = source.tag;
            go.layer = source.layer;
            go.hideFlags = source.hideFlags;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var component in source.components.ToArray())
            {
                if (component is Transform || component.isDestroyed) { continue; }
                var copy = SceneRegistry.Create(go, component.GetType());
                if (component is Behaviour) { ((Behaviour)copy).SetEnabledQuietly(((Behaviour)component).enabled); }
                map[component] = copy;
            }
            foreach (var child in source.transform.children.ToArray())
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool standIn = t.Assembly == standIns;
                foreach (var field in t.GetFields(Declared))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsLiteral) { continue; }
                    if (!standIn && (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))) { continue; }
                    object value = CopyValue(field.GetValue(source), field.FieldType, standIn, map, depth);
                    if (value != Skip) { field.SetValue(target, value); }
                }
            }
        }

        /// <summary>The value for the copy, or Skip to keep what the copy's constructor set.</summary>
        static object CopyValue(object value, Type declared, bool standIn, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the copy. Unity's serialiser gives a null array, a null
            // List or a null field of a [Serializable] class an empty or new value instead.
            if (value == null) { return null; }
            object mapped;
            if (value is Object) { return map.TryGetValue(value, out mapped) ? mapped : value; }
            Type type = value.GetType();
            // Any struct is copied whole, private fields included, whether or not it is
            // [Serializable]. Unity copies a custom struct only when it is [Serializable], and
            // then only its serialised fields.
            if (type.IsValueType || value is string) { return value; }
            if (value is Delegate) { return standIn ? value : Skip; }
            if (depth > 10) { return standIn ? value : Skip; }
            if (value is Array)
            {
                var array = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element = CopyValue(array.GetValue(i), type.GetElementType(), standIn, map, depth + 1);
                    copy.SetValue(element == Skip ? array.GetValue(i) : element, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)value;
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    object element = CopyValue(item, null, standIn, map, depth + 1);
                    copy.Add(element == Skip ? item : element);
                }
                return copy;
            }
            if (value is IDictionary)
            {
                if (!standIn || type.GetConstructor(Type.EmptyTypes) == null) { return standIn ? value : Skip; }
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    object element = CopyValue(entry.Value, null, true, map, depth + 1);
                    copy[entry.Key] = element == Skip ? entry.Value : element;
                }
                return copy;
            }
            // The copy takes the value's runtime type, so a derived instance stays derived. Unity
            // serialises such a field by its declared type, so the copy loses the derived part.
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = type.GetConstructor(Declared, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return standIn ? value : Skip;
        }
    }
}
