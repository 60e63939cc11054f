/*
 * Returns the raw bytes of a Unity text asset stored under the web/ resources folder, looked up by
 * relative path, or null when no such asset exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class WebResourceLoader : MonoBehaviour
{
    Dictionary<string, byte[]> cachedData = new Dictionary<string, byte[]>();

    const string BASE_URL = "web/";

    public byte[] Load(string url)
    {
        byte[] data;

        if (cachedData.TryGetValue(url, out data) == false)
        {
            var asset = Resources.Load<TextAsset>(BASE_URL + url);
            if (asset != null)
            {
                // Copying the bytes lets the asset be unloaded right away while the caller keeps
                // the data.
                data = (byte[])asset.bytes.Clone();
                Resources.UnloadAsset(asset);
            }
        }

        return data;
    }
}
