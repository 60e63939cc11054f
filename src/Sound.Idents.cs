using UnityEngine;

public partial class Sound
{
    /// <summary>
    /// The path of node names from the Fabric root down to the named component of type T, as
    /// Fabric's LoadAsset takes it (e.g. "Audio/Dynamic"). Empty when the sound engine has no such
    /// component, which makes AddAudioPrefab refuse that kind of prefab.
    /// </summary>
    static string BuildComponentIdent<T>(string name)
        where T : Fabric.Component
    {
        T component = FindGeneric<T>(name);
        if (component == null || FabricRoot == null)
        {
            return string.Empty;
        }
        string ident = component.name;
        for (Transform t = component.transform.parent; t != null && t != FabricRoot.transform; t = t.parent)
        {
            ident = t.name + "/" + ident;
        }
        return ident;
    }
}
