// Stand-in for UnityEngine (outside code): Android's Java native interface. Off a device no Java
// call is ever made, so no Java exception is ever pending.
using System;

namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static IntPtr ExceptionOccurred() { return IntPtr.Zero; }

        public static void ExceptionDescribe()
        {
        }

        public static void ExceptionClear()
        {
        }
    }
}
