// Stand-in for UnityEngine (outside code): a Java class through Android's Java bridge. There is
// no Java VM off a device, so creating one fails, as the engine's does on other platforms.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            throw NoBridge(className);
        }

        public T GetStatic<T>(string fieldName) { throw NoBridge(fieldName); }

        public T CallStatic<T>(string methodName, params object[] args) { throw NoBridge(methodName); }

        public void CallStatic(string methodName, params object[] args) { throw NoBridge(methodName); }
    }
}
