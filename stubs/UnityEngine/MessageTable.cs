// Stand-in for UnityEngine (outside code): finds a MonoBehaviour's message methods by name
// (private, protected or public, declared on the type or a base), once per type, and calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class MessageTable
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly int messageCount = Enum.GetValues(typeof(Message)).Length;
        static readonly Dictionary<Type, MethodInfo[]> byType = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo> byName = new Dictionary<(Type, string), MethodInfo>();

        static readonly Type[][] parameterTypes = BuildParameterTypes();

        static Type[][] BuildParameterTypes()
        {
            var types = new Type[Enum.GetValues(typeof(Message)).Length][];
            for (int i = 0; i < types.Length; i++) { types[i] = Type.EmptyTypes; }
            types[(int)Message.OnApplicationPause] = new[] { typeof(bool) };
            types[(int)Message.OnLevelWasLoaded] = new[] { typeof(int) };
            return types;
        }

        static MethodInfo[] Methods(Type type)
        {
            MethodInfo[] methods;
            if (!byType.TryGetValue(type, out methods))
            {
                methods = new MethodInfo[messageCount];
                for (int i = 0; i < messageCount; i++)
                {
                    methods[i] = FindDeclared(type, ((Message)i).ToString(), parameterTypes[i]);
                }
                byType[type] = methods;
            }
            return methods;
        }

        /// <summary>The most derived method of that name, walking up to MonoBehaviour.</summary>
        static MethodInfo FindDeclared(Type type, string name, Type[] parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = parameters == null
                    ? FindByNameOnly(t, name)
                    : t.GetMethod(name, Declared, null, parameters, null);
                if (m != null && !m.IsStatic) { return m; }
            }
            return null;
        }

        static MethodInfo FindByNameOnly(Type t, string name)
        {
            MethodInfo found = null;
            foreach (var m in t.GetMethods(Declared))
            {
                if (m.Name != name) { continue; }
                if (found == null || m.GetParameters().Length < found.GetParameters().Length) { found = m; }
            }
            return found;
        }

        public static bool Has(MonoBehaviour target, Message message)
        {
            return Methods(target.GetType())[(int)message] != null;
        }

        /// <summary>Any method of that name, with the fewest parameters (for StartCoroutine(string)).</summary>
        public static MethodInfo Find(Type type, string name)
        {
            MethodInfo method;
            if (!byName.TryGetValue((type, name), out method))
            {
                method = FindDeclared(type, name, null);
                byName[(type, name)] = method;
            }
            return method;
        }

        /// <summary>SendMessage: calls the method of that name (with the value if it takes one) on
        /// each MonoBehaviour of the object; says whether any had it.</summary>
        public static bool SendByName(GameObject go, string name, object value)
        {
            bool found = false;
            foreach (var component in go.components.ToArray())
            {
                var behaviour = component as MonoBehaviour;
                if (behaviour == null || behaviour.isDestroyed) { continue; }
                MethodInfo method = Find(behaviour.GetType(), name);
                if (method == null) { continue; }
                found = true;
                var parameters = method.GetParameters();
                try
                {
                    method.Invoke(behaviour, parameters.Length == 0 ? null : new[] { value });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
            return found;
        }

        /// <summary>Calls the message if the type has it; an exception is logged, as Unity does,
        /// and the loop goes on. A Start that returns IEnumerator runs as a coroutine.</summary>
        public static void Send(MonoBehaviour target, Message message, object argument = null)
        {
            // OnEnable and OnDisable alternate, as in the engine: a behaviour already enabled (a
            // child that an Awake added inside an object still being activated) gets no second one.
            if (message == Message.OnEnable || message == Message.OnDisable)
            {
                bool enabling = message == Message.OnEnable;
                if (target.enableSent == enabling) { return; }
                target.enableSent = enabling;
            }
            MethodInfo method = Methods(target.GetType())[(int)message];
            if (method == null) { return; }
            object result;
            try
            {
                result = method.Invoke(target, parameterTypes[(int)message].Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return;
            }
            var routine = result as IEnumerator;
            if (routine != null && target.gameObject != null && target.gameObject.activeInHierarchy)
            {
                target.StartCoroutine(routine);
            }
        }
    }
}
