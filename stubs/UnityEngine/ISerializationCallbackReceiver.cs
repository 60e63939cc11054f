// Stand-in for UnityEngine (outside code): told before an object's fields are copied and after a
// copy's fields are filled (Instantiate).
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
