// Stand-in for UnityEngine (outside code): a downloaded bundle of engine assets. Bundles hold
// engine data this stand-in cannot read, so a bundle holds no assets.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        bool unloaded;

        public T LoadAsset<T>(string name) where T : Object
        {
            if (unloaded) { Debug.LogError("The AssetBundle '" + this.name + "' has been unloaded."); }
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
        }
    }
}
