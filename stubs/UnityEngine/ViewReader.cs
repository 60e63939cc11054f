// Stand-in for UnityEngine (outside code): reads a view, the plain text form that a prefab or a
// script's data asset takes here, for Resources.Load.
//
// A view is a JSON file under a Resources folder, named with ".prefab" (a GameObject tree) or
// ".asset" (a ScriptableObject, or an engine asset such as an animator controller). As for any asset the last extension is dropped, so
// "UI/dialogs/BattleResult.prefab" is loaded by Resources.Load("UI/dialogs/BattleResult").
//
//   {
//     "name": "BattleResult",
//     "components": [
//       { "type": "BattleResultScreen",
//         "fields": {
//           "title": { "ref": "Panel/Title", "type": "UILabel" },
//           "icon": { "asset": "UI/icons/star", "type": "Texture2D" },
//           "stars": 3, "won": true, "mode": "Attack",
//           "offset": [0, 10, 0], "tint": [1, 0.5, 0.5, 1],
//           "rewards": [ { "id": "gold", "amount": 10 } ] } } ],
//     "children": [
//       { "name": "Panel", "active": true, "position": [0, 40, 0], "children": [
//         { "name": "Title", "components": [ { "type": "UILabel", "fields": { "mText": "Victory" } } ] } ] } ]
//   }
//
// A GameObject: "name" (the root's defaults to the file's name), "active" (default true), "tag",
// "layer" (a number, or a layer's name), "position", "rotation" (Euler angles) and "scale" (local, [x, y, z]), "components",
// "children". A component: "type" (a Component type's full name, or its short name if only one
// has it; game and stand-in types alike), "enabled" (default true), "fields". A component's
// [RequireComponent] types are added if the view leaves them out.
// Fields are those Instantiate copies: public or [SerializeField] ones (any field of a stand-in
// type). Values: strings, numbers, bools, enums by name; vectors, quaternions, colours, rects as
// an array of their fields in order (or an object by field name); arrays and lists as arrays;
// [Serializable] classes as objects by field name. A field of an engine-object type takes a
// reference: { "ref": path } to an object of this view, its path of names from the root ("" is
// the root), or { "asset": path } to another Resources asset; "type" is optional in both (default
// the field's type; for a component, the one of that type on the object). A field the view leaves
// unset is what Unity's deserialiser leaves: an empty string, array or list (but null where its
// items are of a class Unity does not serialise), or a new [Serializable] object.
//
// A data asset, e.g. "Managed/abc.asset":
//   { "type": "ResourceLink", "fields": { "Resource": { "asset": "UI/dialogs/BattleResult" } } }
// Its Awake and OnEnable run once the fields are set.
//
// Each file is read once. A prefab loads as a template kept out of the scene and never active in
// it (no Awake); Instantiate makes the live copy, references inside the tree pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class ViewReader
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly standIns = typeof(ViewReader).Assembly;
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Type> types = new Dictionary<(string, Type), Type>();

        public static bool IsView(string file)
        {
            string extension = Path.GetExtension(file);
            return extension.Equals(".prefab", StringComparison.OrdinalIgnoreCase) || extension.Equals(".asset", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The file's asset as the type asked for: the prefab's root GameObject, a
        /// component on that root, or the data object; null if it is none of these.</summary>
        public static Object Load(string file, Type type)
        {
            Object asset;
            if (!loaded.TryGetValue(file, out asset) || asset == null) { asset = Read(file); }
            if (type.IsInstanceOfType(asset)) { return asset; }
            var go = asset as GameObject;
            return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        static Object Read(string file)
        {
            JObject view = JObject.Parse(File.ReadAllText(file));
            string name = Path.GetFileNameWithoutExtension(file);
            if (Path.GetExtension(file).Equals(".asset", StringComparison.OrdinalIgnoreCase))
            {
                Type type = FindType((string)view["type"], typeof(Object), file);
                if (type == null) { return null; }
                var data = (Object)Activator.CreateInstance(type, true);
                data.name = name;
                loaded[file] = data;
                SetFields(data, view["fields"] as JObject, null, file);
                FillUnset(data, 0);
                if (data is ScriptableObject script)
                {
                    Send(script, "Awake");
                    Send(script, "OnEnable");
                }
                return data;
            }
            var pending = new List<KeyValuePair<Component, JObject>>();
            GameObject root = Build(view, null, pending, file);
            if (view["name"] == null) { root.name = name; }
            loaded[file] = root;
            foreach (var p in pending) { SetFields(p.Key, p.Value, root, file); }
            foreach (var component in root.GetComponentsInChildren<Component>(true)) { FillUnset(component, 0); }
            return root;
        }

        /// <summary>Whether Unity serialises items of the type in an array or list: not those of a
        /// class that is neither an engine object nor [Serializable] (such a field stays null).</summary>
        static bool Serialised(Type item)
        {
            return !item.IsClass || item == typeof(string) || typeof(Object).IsAssignableFrom(item) || item.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>As Unity's deserialiser leaves them: a serialised field that the view leaves
        /// unset holds an empty string, an empty array or list (of items Unity serialises), or a
        /// new [Serializable] object (itself filled, to Unity's depth of 7).</summary>
        static void FillUnset(object target, int depth)
        {
            if (depth > 7) { return; }
            for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == standIns) { continue; }
                foreach (var field in t.GetFields(Declared))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsLiteral || field.IsInitOnly) { continue; }
                    if (!(field.IsPublic || field.IsDefined(typeof(SerializeField), false)) || field.GetValue(target) != null) { continue; }
                    Type type = field.FieldType;
                    if (type == typeof(string)) { field.SetValue(target, ""); }
                    else if (type.IsArray && type.GetArrayRank() == 1) { if (Serialised(type.GetElementType())) { field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0)); } }
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) { if (Serialised(type.GetGenericArguments()[0])) { field.SetValue(target, Activator.CreateInstance(type)); } }
                    else if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type)
                        && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Declared, null, Type.EmptyTypes, null) != null)
                    {
                        object value = Activator.CreateInstance(type, true);
                        FillUnset(value, depth + 1);
                        field.SetValue(target, value);
                    }
                }
            }
        }

        /// <summary>The object and its subtree; component fields are set later, once every object
        /// they may point at is there.</summary>
        static GameObject Build(JObject node, Transform parent, List<KeyValuePair<Component, JObject>> pending, string file)
        {
            var go = new GameObject((string)node["name"] ?? "");
            SceneRegistry.Unregister(go);
            go.isPrefabAsset = true;
            go.activeSelfFlag = (bool?)node["active"] ?? true;
            go.tag = (string)node["tag"] ?? go.tag;
            go.layer = node["layer"] != null && node["layer"].Type == JTokenType.String ? LayerMask.NameToLayer((string)node["layer"]) : (int?)node["layer"] ?? 0;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            if (node["position"] != null) { go.transform.localPosition = (Vector3)Convert(node["position"], typeof(Vector3), null, file); }
            if (node["rotation"] != null) { go.transform.localEulerAngles = (Vector3)Convert(node["rotation"], typeof(Vector3), null, file); }
            if (node["scale"] != null) { go.transform.localScale = (Vector3)Convert(node["scale"], typeof(Vector3), null, file); }

            foreach (JObject entry in node["components"] ?? new JArray())
            {
                Type type = FindType((string)entry["type"], typeof(Component), file);
                if (type == null) { continue; }
                Component component = Attach(go, type);
                if (entry["enabled"] != null && component is Behaviour) { ((Behaviour)component).SetEnabledQuietly((bool)entry["enabled"]); }
                if (entry["fields"] is JObject) { pending.Add(new KeyValuePair<Component, JObject>(component, (JObject)entry["fields"])); }
            }
            foreach (var component in go.components.ToArray()) { AddRequired(go, component.GetType()); }
            foreach (JObject child in node["children"] ?? new JArray()) { Build(child, go.transform, pending, file); }
            return go;
        }

        /// <summary>Attaches a new component with no message sent (a template is never awake).</summary>
        static Component Attach(GameObject go, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = go;
            go.components.Add(component);
            return component;
        }

        static void AddRequired(GameObject go, Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && go.GetComponent(needed) == null) { AddRequired(go, Attach(go, needed).GetType()); }
                }
            }
        }

        static void SetFields(object target, JObject fields, GameObject root, string file)
        {
            if (fields == null) { return; }
            foreach (var property in fields.Properties())
            {
                FieldInfo field = FindField(target.GetType(), property.Name);
                if (field == null)
                {
                    Debug.LogError(file + ": " + target.GetType().FullName + " has no serialised field " + property.Name);
                    continue;
                }
                field.SetValue(target, Convert(property.Value, field.FieldType, root, file));
            }
        }

        /// <summary>The field of that name that Instantiate copies, on the type or a base.</summary>
        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, Declared);
                if (field == null) { continue; }
                if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsLiteral) { return null; }
                bool standIn = t.Assembly == standIns;
                if (!standIn && (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))) { return null; }
                return field;
            }
            return null;
        }

        static object Convert(JToken token, Type type, GameObject root, string file)
        {
            if (token == null || token.Type == JTokenType.Null) { return type.IsValueType ? Activator.CreateInstance(type) : null; }
            if (typeof(Object).IsAssignableFrom(type)) { return Reference(token as JObject, type, root, file); }
            var items = token as JArray;
            if (items != null && type.IsArray)
            {
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) { array.SetValue(Convert(items[i], type.GetElementType(), root, file), i); }
                return array;
            }
            if (items != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) { list.Add(Convert(item, type.GetGenericArguments()[0], root, file)); }
                return list;
            }
            if (items != null && type.IsValueType && !type.IsPrimitive && !type.IsEnum)
            {
                object value = Activator.CreateInstance(type);
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                for (int i = 0; i < items.Count && i < fields.Length; i++) { fields[i].SetValue(value, Convert(items[i], fields[i].FieldType, root, file)); }
                return value;
            }
            if (token is JObject && !typeof(IDictionary).IsAssignableFrom(type))
            {
                object value = type.IsValueType || type.GetConstructor(Declared, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                SetFields(value, (JObject)token, root, file);
                if (!type.IsValueType) { FillUnset(value, 1); }
                return value;
            }
            return token.ToObject(type);
        }

        /// <summary>{ "ref": path } to an object of this view, or { "asset": path } to another
        /// Resources asset; "type" picks the component or asset type.</summary>
        static Object Reference(JObject reference, Type fieldType, GameObject root, string file)
        {
            if (reference == null)
            {
                Debug.LogError(file + ": a reference is written { \"ref\": path } or { \"asset\": path }");
                return null;
            }
            Type type = reference["type"] == null ? fieldType : FindType((string)reference["type"], typeof(Object), file);
            if (type == null) { return null; }
            string asset = (string)reference["asset"];
            string path = (string)reference["ref"];
            Object found;
            if (asset != null)
            {
                found = Resources.Load(asset, type);
            }
            else
            {
                Transform target = root == null || path == null ? null : root.transform.Find(path);
                found = target == null ? null
                    : type == typeof(Object) || type == typeof(GameObject) ? target.gameObject : (Object)target.gameObject.GetComponent(type);
            }
            if (!fieldType.IsInstanceOfType(found))
            {
                Debug.LogError(file + ": no " + type.Name + " for the " + fieldType.Name + " field at " + (asset != null ? "asset " + asset : "\"" + path + "\""));
                return null;
            }
            return found;
        }

        /// <summary>The type of that full name, else the only one of that short name, among the
        /// loaded assemblies' types derived from baseType.</summary>
        static Type FindType(string name, Type baseType, string file)
        {
            if (name == null)
            {
                Debug.LogError(file + ": an entry without a \"type\"");
                return null;
            }
            Type found;
            if (types.TryGetValue((name, baseType), out found)) { return found; }
            var matches = new List<Type>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = assembly.GetType(name);
                if (found != null && baseType.IsAssignableFrom(found)) { break; }
                found = null;
                foreach (var t in TypesOf(assembly))
                {
                    if (t != null && t.Name == name && baseType.IsAssignableFrom(t)) { matches.Add(t); }
                }
            }
            if (found == null && matches.Count == 1) { found = matches[0]; }
            if (found == null)
            {
                Debug.LogError(file + ": " + (matches.Count == 0 ? "no " : "more than one ") + baseType.Name + " type " + name);
                return null;
            }
            types[(name, baseType)] = found;
            return found;
        }

        static Type[] TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types;
            }
        }

        /// <summary>Calls a data asset's message method (Awake, OnEnable) if it has one.</summary>
        static void Send(ScriptableObject target, string message)
        {
            for (Type t = target.GetType(); t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(message, Declared, null, Type.EmptyTypes, null);
                if (method == null) { continue; }
                try
                {
                    method.Invoke(target, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                return;
            }
        }
    }
}
