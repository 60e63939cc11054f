// Stand-in for UnityEngine (outside code): a Java object through Android's Java bridge. There is
// no Java VM off a device, so creating one fails, as the engine's does on other platforms.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw NoBridge(className);
        }

        protected AndroidJavaObject()
        {
        }

        internal static Exception NoBridge(string className)
        {
            return new Exception("Java class " + className + " is only reachable on an Android device.");
        }

        public T Call<T>(string methodName, params object[] args) { throw NoBridge(GetType().Name); }

        public void Call(string methodName, params object[] args) { throw NoBridge(GetType().Name); }

        public void Dispose()
        {
        }
    }
}
