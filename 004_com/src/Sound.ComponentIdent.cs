using UnityEngine;

public partial class Sound
{
    /// <summary>
    /// The path, below the sound engine's root, of the first component of type T whose object has
    /// the given name (e.g. "Audio/VOSwitch"), which is how Fabric names the place to load sounds
    /// into. Empty when the sound engine has no such component.
    /// </summary>
    static string BuildComponentIdent<T>(string name) where T : Fabric.Component
    {
        if (FabricRoot == null)
        {
            return string.Empty;
        }
        Transform root = FabricRoot.transform;
        foreach (T component in root.GetComponentsInChildren<T>(true))
        {
            if (component.gameObject.name != name)
            {
                continue;
            }
            string path = component.gameObject.name;
            for (Transform t = component.transform.parent; t != null && t != root; t = t.parent)
            {
                path = t.gameObject.name + "/" + path;
            }
            return path;
        }
        return string.Empty;
    }
}
